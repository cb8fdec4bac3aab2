using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves this object along the chain of DoctorWaypoints that starts at firstWaypoint. A waypoint's
/// index is its place in the chain, firstWaypoint being 0.
/// </summary>
public class FollowWaypoints : MonoBehaviour {

	/// <summary>
	/// Index of the waypoint the last move ends at.
	/// </summary>
	public static int endTargetIndex = 0;

	public DoctorWaypoint firstWaypoint;
	public float speed = 5.0f;

	private List<Transform> path = new List<Transform>();

	public void Reset() {
		path.Clear();
		transform.position = firstWaypoint.transform.position;
	}

	public void MoveForward(int targetIndex) {
		endTargetIndex = targetIndex;
		path = GetWaypoints(targetIndex);
	}

	public void MoveBackwards(int targetIndex) {
		endTargetIndex = 0;
		path = GetWaypoints(targetIndex);
		path.Reverse();
		transform.position = path[0].position;
	}

	List<Transform> GetWaypoints(int lastIndex) {
		List<Transform> waypoints = new List<Transform>();
		GameObject waypoint = firstWaypoint.gameObject;
		for (int i = 0; i <= lastIndex && waypoint; i++) {
			waypoints.Add(waypoint.transform);
			waypoint = waypoint.GetComponent<DoctorWaypoint>().nextWaypoint;
		}
		return waypoints;
	}

	void Update() {
		if (path.Count == 0) {
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, path[0].position, speed * Time.deltaTime);
		if (transform.position == path[0].position) {
			path.RemoveAt(0);
		}
	}
}
