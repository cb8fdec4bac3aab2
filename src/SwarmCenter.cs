/*
 * Spins the object about its vertical axis at speed degrees per second, starting from a random
 * heading.
 */
using UnityEngine;

public class SwarmCenter : MonoBehaviour
{
  public float speed;

  // Use this for initialization
  void Start ()
  {
    transform.Rotate( new Vector3( 0, Random.Range( 0f, 360f ), 0 ) );
  }
  
  // Update is called once per frame
  void Update ()
  {
    transform.Rotate( new Vector3( 0, speed * Time.deltaTime, 0 ) );
  }
}
