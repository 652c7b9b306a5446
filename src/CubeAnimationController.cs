using UnityEngine;

public class CubeAnimationController : MonoBehaviour {
	
	private CubeModelController _parentController;
	
	// Use this for initialization
	void Start () {
		// Needs a parent carrying CubeModelController; Start throws if the object has no parent.
		_parentController = transform.parent.gameObject.GetComponent<CubeModelController>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void EndMorph() {
		_parentController.EndMorph();
	}
}
