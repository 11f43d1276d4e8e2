/*
 * Keeps clones of Prefab for reuse: SpawnObject activates a free clone (making one when none is
 * free) at a position, and UnSpawnObject deactivates it and returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
    public GameObject Prefab;

    private readonly Stack<GameObject> m_Free = new Stack<GameObject>();

    public GameObject SpawnObject(Vector3 position)
    {
        GameObject obj = m_Free.Count > 0 ? m_Free.Pop() : Instantiate(Prefab);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    public void UnSpawnObject(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        m_Free.Push(obj);
    }
}
