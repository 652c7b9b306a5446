/*
 * Relays trigger events from this child collider to the CubeController on its parent. It passes on
 * enters and exits only for colliders whose parent is tagged Player, and turns an enter by a
 * parentless Teleport-tagged object into Teleport.
 */
using UnityEngine;

public class CubeCollisionController : MonoBehaviour {
	
	private CubeController _parentController;
	
	// Use this for initialization
	void Start () {
		_parentController = transform.parent.gameObject.GetComponent<CubeController>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.transform.parent != null) {
			if (other.transform.parent.tag == "Player") {
				_parentController.OnTriggerEnter(other);
			}
		} else if (other.transform.tag == "Teleport") {
			_parentController.Teleport();
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.transform.parent != null) {
			if (other.transform.parent.tag == "Player") {
				_parentController.OnTriggerExit(other);
			}
		}
	}

}
