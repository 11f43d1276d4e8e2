/*
 * Spawns a copy of BasePrefab under the parent's child named "Character", placed 0.72 units below
 * that object's origin, or logs an error when no such child exists.
 */
using UnityEngine;

public class CharacterBaseController : MonoBehaviour
{
    public GameObject BasePrefab;
    public void CreateBase(GameObject parent)
    {
        Transform characterTransform = parent.transform.FindChild("Character");
        if (characterTransform != null)
        {
            GameObject characterBase = Instantiate<GameObject>(BasePrefab);
            characterBase.transform.SetParent(characterTransform);
            // Set after parenting, so the offset is relative to the Character transform.
            characterBase.transform.localPosition = new Vector3(0, -0.72f, 0);
            
        }
        else
        {
            Debug.LogError("CharacterRoot -> Character object not found.");
        }
    }

}
