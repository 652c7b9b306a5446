using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the round: the countdown to the end game once player 1 has five in its space, the music
/// tracks that follow the links, and a new round after a spell without input.
/// </summary>
public class MainController : MonoBehaviour {
	
	public List<CubeController> cubeControllers;
	public List<AudioSource> audioTracks;
	
	public float countdownLength = 10;
	public float noInputLength = 60;
	
	private bool _countingDown;
	private float _noInputTime;
	
	// Use this for initialization
	void Start () {
		foreach (AudioSource track in audioTracks) {
			track.Play();
		}
		CheckAudioTracks();
	}
	
	// Update is called once per frame
	void Update () {
		_noInputTime += Time.deltaTime;
		
		if (_noInputTime > noInputLength) {
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	public void ResetNoInputTimer() {
		_noInputTime = 0;
	}
	
	/// <summary>
	/// Runs one countdown at a time; a call while it runs starts no other.
	/// </summary>
	public void StartCountdown() {
		if (_countingDown)
			return;
		
		_countingDown = true;
		StartCoroutine(CoroutineCountdown());
	}
	
	public void InterruptCountdown() {
		_countingDown = false;
	}
	
	IEnumerator CoroutineCountdown() {
		
		float t = 0;
		
		while (_countingDown) {
			
			t += Time.deltaTime;
			
			if (t < countdownLength) {
				yield return null;
			} else {
				foreach (CubeController cube in cubeControllers) {
					cube.EndGame();
				}
				cubeControllers[0].SetMainCamera();
				yield break;
			}
		}
	}
	
	/// <summary>
	/// The tracks up to the largest numInSpace play unmuted; the rest are muted.
	/// </summary>
	public void CheckAudioTracks() {
		
		int largest = 1;
		foreach (CubeController cube in cubeControllers) {
			largest = Mathf.Max(largest, cube.numInSpace);
		}
		
		for (int i = 0; i < audioTracks.Count; i++) {
			audioTracks[i].mute = i >= largest;
		}
	}
}
