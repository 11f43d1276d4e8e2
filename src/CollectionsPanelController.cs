/*
 * Empty component: its Start and Update methods do nothing.
 */
using UnityEngine;

public class CollectionsPanelController : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
