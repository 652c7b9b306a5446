/*
 * Drives a menu box that rotates a little every frame and, after random pauses, plays a morph out,
 * swaps in a random material and plays the morph back. Start sets the first material and runs one
 * endless coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxMenuController : MonoBehaviour {
	
	public List<Material> boxMaterials;
	public GameObject boxModel;
	
	// Use this for initialization
	void Start () {
		
		//Set Initial Material
		SetMaterialRecursively(boxModel, boxMaterials[Random.Range(0, 4)]);
		// The negative speed makes the reverse clip run backward, which is why PlayMorph starts it
		// at normalizedTime 1.
		boxModel.transform.animation["box_morph_reverse"].speed = -1;
		StartCoroutine(PlayMorph());
	}
	
	IEnumerator PlayMorph() {
		
		bool morph = true;
		
		while (morph)
		{
			// Random.Range with ints excludes the top value, so each pause is a whole number of
			// seconds from 7 to 15.
			yield return new WaitForSeconds(Random.Range(7, 16));
			
	    	boxModel.transform.animation["box_morph"].normalizedTime = 0;
	    	boxModel.transform.animation.Play("box_morph");
			
			yield return new WaitForSeconds(1.75f);
			
			// The index is 0 to 3, so only the first four materials are ever used.
			SetMaterialRecursively(boxModel, boxMaterials[Random.Range(0, 4)]);
			boxModel.transform.animation["box_morph_reverse"].normalizedTime = 1;
			boxModel.transform.animation.Play("box_morph_reverse");	
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		// These are fixed steps per frame, so the spin speed follows the frame rate.
		transform.Rotate(Vector3.up * .1777f);
		transform.Rotate(Vector3.left * .1222f);
	}
	
	private void SetMaterialRecursively(GameObject model, Material newMaterial) {
		if (model.renderer != null) {
			model.renderer.material = newMaterial;
		}
		
		// GetComponentsInChildren also returns renderers on the model itself, so every renderer in
		// the hierarchy gets the material.
		Renderer[] rendererGroup = model.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer item in rendererGroup) {
			item.material = newMaterial;
		}
	}
	
}
