/*
 * Makes the object, and each direct child when flashChildren is set, blink by rewriting its
 * material alpha every frame on a two-second cycle. The alpha is forced to zero while the
 * proximity rules put the object out of range.
 */
using UnityEngine;

public class Activate : MonoBehaviour {
/// <summary>
/// Start time, added to the clock so objects created at different times blink out of phase.
/// </summary>
private float offset;
public float proximity;
public GameObject objectContainingCollider;
public GameObject proximityTrigger;
public bool softFade = true;
public bool flashChildren = true;
void Start () {
offset = Time.time;
}
void Update () {
FlashGameObject(gameObject);
	if (flashChildren)
	    for (int i = 0; i < transform.childCount; i++)
		      FlashGameObject(transform.GetChild(i).gameObject);
}

void OnDestroy()
{
  for (int i = 0; i < transform.childCount; i++)
  {
    TextMesh text = transform.GetChild( i ).gameObject.GetComponent<TextMesh>();
    text.text = "DESTROYED!";
    transform.GetChild( i ).gameObject.SetActive( false );
    transform.GetChild( i ).gameObject.renderer.enabled = false;
    Destroy( transform.GetChild( i ).gameObject );
    Destroy( transform.GetChild( i ) );
    Destroy( transform.GetChild( i ).renderer );
  }
}

void FlashGameObject(GameObject targetObject){
  if (objectContainingCollider) {
   if (proximityTrigger) {
    // Each collider's reach toward the other is the distance from its centre to its nearest bounds
    // point.
    Vector3 closestPointOnContainingCollider =    objectContainingCollider.collider.
      ClosestPointOnBounds(proximityTrigger.collider.bounds.center);
    Vector3 closestPointOnProximityTrigger =
      proximityTrigger.collider.ClosestPointOnBounds(closestPointOnContainingCollider);
    float distanceTrigger =  Vector3.Distance(proximityTrigger.collider.bounds.center,
                                              closestPointOnProximityTrigger);
    float distanceContainingCollider = Vector3.Distance(objectContainingCollider.collider.bounds.center,
                                                        closestPointOnContainingCollider);
    // If the centres are farther apart than both reaches added, the bounds don't meet and the
    // target is hidden.
    if (Vector3.Distance(objectContainingCollider.collider.bounds.center,
                         proximityTrigger.collider.bounds.center)
        > (distanceTrigger + distanceContainingCollider)) {
      Color c = targetObject.renderer.material.color;
      c.a = 0;
      targetObject.renderer.material.color = c;
      return;
    }
   }
  } else {
    if (proximity > 0 && proximityTrigger) {
      if (Mathf.Abs(Vector3.Distance(transform.position, proximityTrigger.transform.position)) > proximity) {
        Color c = targetObject.renderer.material.color;
        c.a = 0;
        targetObject.renderer.material.color = c;
        return;
      }
    }
	}
// Milliseconds into a repeating 2000 ms cycle, e.g. Time.time 3.5 with offset 0.2 gives 3700 %
// 2000 = 1700.
float timePassed = (Time.time * 1000 + offset * 1000)%2000;
// Second half: with softFade, 1700 gives alpha (2000-1700)/1000 = 0.3, falling to 0; otherwise
// hidden.
if (timePassed > 1000) {
  if (targetObject.renderer) {
    Color c = targetObject.renderer.material.color;
    if (softFade)
      c.a = (2000 - timePassed)/1000;
    else
      c.a = 0;
    targetObject.renderer.material.color = c;
  }
 }
 else {
   // First half: alpha climbs from 0 to 1, or is fully shown without softFade.
   if (targetObject.renderer) {
     Color c = targetObject.renderer.material.color;
     if (softFade)
       c.a = timePassed/1000;
     else
       c.a = 1;
     targetObject.renderer.material.color = c;
   }
 }
  }
}
