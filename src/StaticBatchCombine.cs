/*
 * Combines this object's static child meshes into batches at start.
 */
using UnityEngine;

public class StaticBatchCombine : MonoBehaviour {

	void Start () {
		StaticBatchingUtility.Combine(this.gameObject);
	}
	
	void Update () {
	
	}
}
