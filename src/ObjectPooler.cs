using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem {
	public GameObject objectToPool;
	public int amountToPool;
	public bool shouldExpand;
}

/// <summary>
/// Keeps inactive copies of pooled prefabs; callers position a pooled object and activate it.
/// </summary>
public class ObjectPooler : MonoBehaviour {
	public static ObjectPooler SharedInstance;

	[SerializeField]
	private List<ObjectPoolItem> itemsToPool;

	private List<GameObject> pooledObjects = new List<GameObject> ();

	void Awake () {
		SharedInstance = this;

		foreach (ObjectPoolItem item in itemsToPool) {
			for (int i = 0; i < item.amountToPool; i++) {
				CreatePooledObject (item.objectToPool);
			}
		}
	}

	/// <summary>
	/// Returns an inactive object with the tag, growing the pool when its item allows it; null
	/// otherwise.
	/// </summary>
	public GameObject GetPooledObject (string tag) {
		foreach (GameObject pooledObject in pooledObjects) {
			if (pooledObject != null && !pooledObject.activeSelf && pooledObject.CompareTag (tag)) {
				return pooledObject;
			}
		}

		foreach (ObjectPoolItem item in itemsToPool) {
			if (item.shouldExpand && item.objectToPool.CompareTag (tag)) {
				return CreatePooledObject (item.objectToPool);
			}
		}

		return null;
	}

	private GameObject CreatePooledObject (GameObject original) {
		GameObject pooledObject = Instantiate (original);
		pooledObject.SetActive (false);
		pooledObjects.Add (pooledObject);
		return pooledObject;
	}
}
