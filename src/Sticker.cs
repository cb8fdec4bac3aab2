/*
 * Saves the pooled sticker objects under a root GameObject as XML in PlayerPrefs and rebuilds them
 * later. SaveStickers walks the hierarchy and writes one flat sticker element for each child that
 * has a PooledGameObject, holding its name, local position, scale, Euler rotation and parent name.
 * LoadStickers parses that string, finds each parent by name, and takes a fresh object from a pool
 * named after the sticker. Both methods zero the root's world position and rotation and make its
 * Rigidbody kinematic, then restore them, so the root must have a Rigidbody. RemoveAllStickers and
 * GetStickerCount walk the same hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;


public static class Sticker {

	private static bool showDebug = false;

	/// <summary>
	/// The root itself is included when it has a PooledGameObject. Objects are collected first and
	/// returned to the pool only after the walk, so the returns do not change child lists while
	/// they are being enumerated.
	/// </summary>
	public static void RemoveAllStickers(GameObject gameObject) {

		List<PooledGameObject> removeList = new List<PooledGameObject>();
		RemoveStickersRecursive(gameObject, removeList);
		foreach (PooledGameObject child in removeList) {
			child.gameObject.GetComponent<PooledGameObject>().ReturnToPool();
		}

	}

	/// <summary>
	/// Post-order: children are added before their parent, so nested stickers are returned before
	/// the sticker they sit on.
	/// </summary>
	private static void RemoveStickersRecursive(GameObject gameObject, List<PooledGameObject> removeList) {

		foreach (Transform child in gameObject.transform) {
			RemoveStickersRecursive(child.gameObject, removeList);
		}

		PooledGameObject poolObject = gameObject.GetComponent<PooledGameObject>();
		if (poolObject) {
			removeList.Add(poolObject);
		}

	}

	public static void ClearStickerFile(string stickerFile) {

		if (showDebug) Debug.Log("STICKER: ClearStickerFile");
		PlayerPrefs.SetString(stickerFile, string.Empty);

	}

	/// <summary>
	/// Returns true when any descendant of transform, not transform itself, is a sticker. The
	/// recursion runs before the child's own node is written, so nested stickers come earlier in
	/// the flat list than the sticker they sit on.
	/// </summary>
	private static bool SaveStickersRecursive(XmlDocument xmlDoc, XmlNode stickerListNode, Transform transform) {

		bool hasStickers = false;

		foreach (Transform childTransform in transform) {

			if (SaveStickersRecursive(xmlDoc, stickerListNode, childTransform)) {
				hasStickers = true;
			}

			if (childTransform.gameObject.GetComponent<PooledGameObject>()) {

				hasStickers = true;
				
				XmlNode stickerNode = xmlDoc.CreateNode(XmlNodeType.Element, "sticker", string.Empty);

				// The parent's raw name is stored, including any (Clone) suffix, and FindTransform
				// matches it exactly on load.
				string parentName = childTransform.parent.name;

				XmlNode nameNode = xmlDoc.CreateNode(XmlNodeType.Element, "name", string.Empty);
				// Pool instances carry Unity's (Clone) suffix. Stripping it leaves the base name
				// that LoadStickers uses: Star(Clone) is saved as Star and reloaded from StarPool.
				nameNode.InnerText = childTransform.gameObject.name.Replace("(Clone)", string.Empty);
				stickerNode.AppendChild(nameNode);

				XmlNode posNode = XmlFileManager.GetNodeFromVector3(xmlDoc, "position", childTransform.localPosition);
				stickerNode.AppendChild(posNode);

				XmlNode scaleNode = XmlFileManager.GetNodeFromVector3(xmlDoc, "scale", childTransform.localScale);
				stickerNode.AppendChild(scaleNode);

				XmlNode rotNode = XmlFileManager.GetNodeFromVector3(xmlDoc, "rotation", childTransform.localEulerAngles);
				stickerNode.AppendChild(rotNode);

				XmlNode parentNode = xmlDoc.CreateNode(XmlNodeType.Element, "parent", string.Empty);
				parentNode.InnerText = parentName;
				stickerNode.AppendChild(parentNode);

				stickerListNode.AppendChild(stickerNode);
			}
		}

		return hasStickers;

	}

	public static void SaveStickers(GameObject gameObject, string stickerFile) {

		if (showDebug) Debug.Log("STICKER: SaveStickers BEGIN");

		XmlDocument stickerDoc = new XmlDocument();
		XmlNode stickerListNode = stickerDoc.CreateNode(XmlNodeType.Element, "stickerlist", string.Empty);

		// The root's world rotation and position are stored here and put back at the end.
		// Meanwhile its Rigidbody is kinematic.
		Vector3 tempRotation = gameObject.transform.eulerAngles;
		Vector3 tempPosition = gameObject.transform.position;
		gameObject.rigidbody.isKinematic = true;
		gameObject.transform.eulerAngles = Vector3.zero;
		gameObject.transform.position = Vector3.zero;

		bool hasStickers = SaveStickersRecursive(stickerDoc, stickerListNode, gameObject.transform);

		stickerDoc.AppendChild(stickerListNode);

		// With no stickers an empty string is stored, and LoadStickers treats that as nothing to
		// load.
		if (hasStickers) {
			if (showDebug) Debug.Log("STICKER Save - writing file");
			PlayerPrefs.SetString(stickerFile, stickerDoc.OuterXml);
		} else {
			if (showDebug) Debug.Log("STICKER Save - no stickers - writing empty file");
			PlayerPrefs.SetString(stickerFile, string.Empty);
		}

		// Any rotation left on the root at this point is logged as an error before the stored
		// values are put back.
		if (gameObject.transform.eulerAngles.magnitude != 0) {
			Debug.LogError("SaveStickers ERROR: gameobject has rotated while loading! " + gameObject.name + ":" + gameObject.transform.eulerAngles.ToString());
		}
		gameObject.transform.eulerAngles = tempRotation;
		gameObject.transform.position = tempPosition;

		gameObject.rigidbody.isKinematic = false;

		if (showDebug) Debug.Log("STICKER: SaveStickers END");
	}

	/// <summary>
	/// Depth-first search with children checked before the node itself. It returns the first
	/// transform whose name matches exactly, or null. When names repeat, the deepest match in the
	/// first matching branch wins.
	/// </summary>
	private static Transform FindTransform(GameObject gameObject, string parentName) {
		Transform transform = null;
		foreach(Transform childTransform in gameObject.transform) {
			transform = FindTransform(childTransform.gameObject, parentName);
			if (transform != null) {
				return transform;
			}
		}
		if (transform == null && gameObject.name == parentName) {
			transform = gameObject.transform;
		}

		return transform;
	}

	public static void LoadStickers(GameObject gameObject, string stickerFile) {

		if (showDebug) Debug.Log("STICKER: LoadStickers BEGIN");

		// GetString returns an empty string for a missing key, so a file that was never saved also
		// takes this early return.
		string stickerXmlString = PlayerPrefs.GetString(stickerFile);
		if (stickerXmlString == string.Empty) {
			if (showDebug) Debug.Log("\nSTICKER: LoadStickers END - empty file");
			return;
		}

		if (showDebug) Debug.Log(
			"\n-----BEGIN STICKER FILE -----\n" +
			"stickerXmlString" + 
			"\n-----END STICKER FILE -----");

		using (var reader = new System.IO.StringReader(stickerXmlString)) {

			XDocument xml = XDocument.Load(reader);
			// Descendants matches sticker elements at any depth.
			var nodeList = xml.Descendants("sticker");

			if (null == nodeList) {
				Debug.Log("Sticker file contains no stickers");
				return;
			}
			
			gameObject.rigidbody.isKinematic = true;

			var startPosition = gameObject.transform.position;
			var startEulerAngles = gameObject.transform.eulerAngles;
			gameObject.transform.position = Vector3.zero;
			gameObject.transform.eulerAngles = Vector3.zero;

			foreach (XElement stickerNode in nodeList) {

				if (showDebug) Debug.Log("\tNODE: " + stickerNode.Name + ":" + stickerNode.Value);

				string stickerName = string.Empty;
				Vector3 stickerPosition = Vector3.zero;
				Vector3 stickerScale = Vector3.zero;
				Vector3 stickerRotation = Vector3.zero;
				// Defaults for missing elements are the root as parent and zero vectors, so a
				// sticker with no scale element loads at zero scale.
				Transform stickerParent = gameObject.transform;

				foreach (XElement childNode in stickerNode.Descendants()) {

					if (showDebug) Debug.Log("\t\tCHILDNODE: " + childNode.Name + ":" + childNode.Value);

					if (childNode.Name == "name") {

						stickerName = childNode.Value;

					} else if (childNode.Name == "position") {

						stickerPosition = XmlFileManager.GetVector3FromNode(childNode);

					} else if (childNode.Name == "scale") {

						stickerScale = XmlFileManager.GetVector3FromNode(childNode);

					} else if (childNode.Name == "rotation") {

						stickerRotation = XmlFileManager.GetVector3FromNode(childNode);

					} else if (childNode.Name == "parent") {

						string parentName = childNode.Value;
						// A parent name that matches nothing falls back to the root.
						stickerParent = FindTransform(gameObject, parentName);
						if (stickerParent == null) {
							stickerParent = gameObject.transform;
						}

					} else if (childNode.Name == "sticker") {

						// sub-stickers are valid child nodes to skip

					} else {
						Debug.Log("Unrecognized sticker child: " + childNode.Name + " - " + childNode.Value);
					}
				}

				// A sticker with no name element is skipped.
				if (stickerName != string.Empty) {
					
					// The pool is found by naming convention, sticker name plus Pool, so Star
					// looks up StarPool. A missing pool logs an error and skips only this sticker.
					GameObject poolGameObject = GameObject.Find(stickerName + "Pool");
					GameObjectPool stickerPool = null;

					if (poolGameObject) {
						stickerPool = poolGameObject.GetComponent<GameObjectPool>();
					}

					if (stickerPool == null) {
						Debug.LogError("Vehicle: unable to find sticker pool '" + stickerName + "Pool'");
						continue;
					}

					GameObject stickerObject = stickerPool.GetNextObject();
					// Parenting comes first so the local values set next are relative to the found
					// parent, the same way SaveStickers recorded them.
					stickerObject.transform.parent = stickerParent;
					stickerObject.transform.localPosition = stickerPosition;
					stickerObject.transform.localEulerAngles = stickerRotation;
					stickerObject.transform.localScale = stickerScale; // resets static batching
				}

			} // for each sticker

			gameObject.transform.position = startPosition;
			if (gameObject.transform.eulerAngles.magnitude != 0) {
				Debug.LogError("LoadStickers ERROR: gameobject has rotated while loading! " + gameObject.name + ":" + gameObject.transform.eulerAngles.ToString());
			}
			gameObject.transform.eulerAngles = startEulerAngles;

			gameObject.rigidbody.isKinematic = false;

		} // is not empty

		if (showDebug) Debug.Log("STICKER: LoadStickers END");

	} // LoadStickers

	/// <summary>
	/// Counts every object in the subtree that has a PooledGameObject, the root included. This is
	/// the same test RemoveAllStickers uses.
	/// </summary>
	public static int GetStickerCount(GameObject gameObject) {
		int stickerCount = 0;

		foreach (Transform child in gameObject.transform) {
			stickerCount += GetStickerCount(child.gameObject);
		}

		if (gameObject.GetComponent<PooledGameObject>()) {
			stickerCount++;
		}

		return stickerCount;
	}

}
