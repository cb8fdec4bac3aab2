/*
 * Relays this object's collision and trigger callbacks to objectToNotify as OnRemote messages,
 * each carrying a ColliderNotifyData with this object as source and the other collider. Each of
 * the six events has its own flag; by default only collision enter is relayed, and nothing is sent
 * while objectToNotify is unset.
 */
using UnityEngine;

public class ColliderNotify : MonoBehaviour {

	/// <summary>
	/// Payload of every relayed message; source lets one receiver tell apart several notifiers that
	/// point at it.
	/// </summary>
	public struct ColliderNotifyData{
		public GameObject source;

		public Collider  incomingCollider;
	};

	//Note, code sits in collider to start with. objectToNotify is a reference to the game Object that will be sent the data.
	public GameObject objectToNotify;

	/// <summary>
	/// Per-event switches; a callback does nothing unless its flag is on.
	/// </summary>
	public bool notifyOnCollisionStay = false;
	public bool notifyOnCollisionEnter = true;
	public bool notifyOnCollisionExit = false;

	public bool notifyOnTriggerEnter = false;
	public bool notifyOnTriggerStay = false;
	public bool notifyOnTriggerExit = false;

	void OnCollisionEnter(Collision other){
		if(objectToNotify && notifyOnCollisionEnter){
			ColliderNotifyData colliderData = new ColliderNotifyData();
			colliderData.source = this.gameObject;
			// Collision callbacks hand over a Collision, so the other side's collider is read from
			// it, while trigger callbacks receive the collider directly.
			colliderData.incomingCollider = other.collider;
			
			// The receiver needs an OnRemoteCollisionEnter method taking ColliderNotifyData;
			// without one the message is dropped without error because of DontRequireReceiver.
			objectToNotify.SendMessage("OnRemoteCollisionEnter", colliderData, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnCollisionStay(Collision other){
		if(objectToNotify && notifyOnCollisionStay){
			ColliderNotifyData colliderData = new ColliderNotifyData();
			colliderData.source = this.gameObject;
			colliderData.incomingCollider = other.collider;
			
			objectToNotify.SendMessage("OnRemoteCollisionStay", colliderData, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnCollisionExit(Collision other){
		if(objectToNotify && notifyOnCollisionExit){
			ColliderNotifyData colliderData = new ColliderNotifyData();
			colliderData.source = this.gameObject;
			colliderData.incomingCollider = other.collider;
			objectToNotify.SendMessage("OnRemoteCollisionExit", colliderData, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerEnter(Collider other){
		if(objectToNotify && notifyOnTriggerEnter){
			ColliderNotifyData colliderData = new ColliderNotifyData();
			colliderData.source = this.gameObject;
			colliderData.incomingCollider = other;
			objectToNotify.SendMessage("OnRemoteTriggerEnter", colliderData, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnTriggerStay(Collider other){
		if(objectToNotify && notifyOnTriggerStay){
			ColliderNotifyData colliderData = new ColliderNotifyData();
			colliderData.source = this.gameObject;
			colliderData.incomingCollider = other;
			objectToNotify.SendMessage("OnRemoteTriggerStay", colliderData, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnTriggerExit(Collider other){
		if(objectToNotify && notifyOnTriggerExit){
			ColliderNotifyData colliderData = new ColliderNotifyData();
			colliderData.source = this.gameObject;
			colliderData.incomingCollider = other;
			objectToNotify.SendMessage("OnRemoteTriggerExit", colliderData, SendMessageOptions.DontRequireReceiver);
		}
	}
}
