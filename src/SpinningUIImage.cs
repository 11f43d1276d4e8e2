/*
 * Rotates the object about its Z axis at DegreesPerSecond; the default -20 turns clockwise on
 * screen.
 */
using UnityEngine;

public class SpinningUIImage : MonoBehaviour
{
  public float DegreesPerSecond = -20f;

  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    this.gameObject.transform.Rotate( new Vector3( 0.0f, 0.0f, Time.deltaTime * DegreesPerSecond ) );
  }
}
