/*
 * An empty component: its Start and Update bodies do nothing.
 */
using UnityEngine;

public class Vector3Converter : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
