using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of spawned copies of prefabs: Spawn reuses an inactive copy of the same prefab before
/// instantiating a new one; Destroy puts a copy back, inactive.
/// </summary>
public class Spawner : MonoBehaviour
{
	public static Spawner instance;

	/// <summary>
	/// The prefab each spawned copy was made from.
	/// </summary>
	private Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	/// <summary>
	/// Inactive copies ready for reuse, by prefab.
	/// </summary>
	private Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	public GameObject Spawn(GameObject Prefab) {
		List<GameObject> free;
		if (pool.TryGetValue(Prefab, out free)) {
			while (free.Count > 0) {
				GameObject reused = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				// Skips copies destroyed by other means.
				if (reused != null) {
					return reused;
				}
			}
		}
		GameObject copy = Instantiate(Prefab) as GameObject;
		prefabOf[copy] = Prefab;
		return copy;
	}

	/// <summary>
	/// Deactivates the object; a copy made by Spawn goes back to its prefab's pool.
	/// </summary>
	public void Destroy(GameObject Target) {
		Target.SetActive(false);
		GameObject prefab;
		if (!prefabOf.TryGetValue(Target, out prefab)) {
			return;
		}
		List<GameObject> free;
		if (!pool.TryGetValue(prefab, out free)) {
			free = new List<GameObject>();
			pool[prefab] = free;
		}
		if (!free.Contains(Target)) {
			free.Add(Target);
		}
	}

	public void ReturnObjectsToPool() {
		foreach (GameObject copy in new List<GameObject>(prefabOf.Keys)) {
			if (copy != null) {
				Destroy(copy);
			}
		}
	}
}
