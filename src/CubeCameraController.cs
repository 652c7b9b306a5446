/*
 * Gives one camera its own fog color and scripts its motion: a vertical shake on demand and a slow
 * end-game tilt, dolly and blur ramp. Fog is switched on just before this camera renders and
 * switched back after, so other cameras keep the global setting.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
[AddComponentMenu ("Rendering/Fog Layer")]
public class CubeCameraController : MonoBehaviour {
	public Color fogColor;
	
	private Vector3 _startPosition;
	private bool _revertFogState;
	
	public float pingpongDelta = 0.01f;
	public float pingpongLength = 0.6f;
	
	// Use this for initialization
	void Start () {
		_startPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnPreRender() {
		// Only the on/off flag is restored in OnPostRender; the fog color written here stays in
		// RenderSettings.
		_revertFogState = RenderSettings.fog;
		RenderSettings.fog = enabled;
		RenderSettings.fogColor = fogColor;
	}
	
	void OnPostRender()	{
		RenderSettings.fog = _revertFogState;
	}
	
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the default color
	/// comes from the scene's fog.
	/// </summary>
	public void Reset() {
		fogColor = RenderSettings.fogColor;	
	}
	
	public void MoveShake() {
		StartCoroutine(CoroutineMoveShake());	
	}
	
	IEnumerator CoroutineMoveShake() {
		
		float t = 0;
		
		// Progress is per frame, not per second: with a delta of 0.01 the shake lasts 120 frames,
		// rises to 0.6 and comes back to the start.
		while (t < 2 * pingpongLength) {
			t += pingpongDelta;
			transform.localPosition = _startPosition + new Vector3(0, Mathf.PingPong(t, pingpongLength), 0);
			yield return null;
		}
		transform.localPosition = _startPosition;
	}
	
	public void EndGame() {
		// The effects start staggered: blur after 1.5 s, tilt after 2.5 s, dolly after 3.2 s. Each
		// then steps per frame, so the tilt takes about 1470 frames.
		StartCoroutine(CoroutineEndGame());
		StartCoroutine(CoroutineZoomCamera());
		StartCoroutine(CoroutineIncreaseBlurGame());
	}
	
	IEnumerator CoroutineEndGame() {
		
		yield return new WaitForSeconds(2.5f);
		
		float t = 0;
		while (t < 1) {
			t += .00068f;
			transform.eulerAngles = new Vector3(Mathf.Lerp(33.86072f, 3, t), 0, 0);
			yield return null;
		}
	}
	
	IEnumerator CoroutineZoomCamera() {
		
		yield return new WaitForSeconds(3.2f);
		
		float t = 0;
		while (t < 1) {
			t += .00085f;
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, Mathf.Lerp(-3.492849f, -2.3f, t));
			yield return null;
		}
	}
	
	IEnumerator CoroutineIncreaseBlurGame() {
		
		yield return new WaitForSeconds(1.5f);
		
		// Expects a MotionBlur component on this same camera object.
		MotionBlur motionBlur = GetComponent<MotionBlur>();
		float t = 0;
		
		while (t < 1) {
			t += .00055f;
			motionBlur.blurAmount = Mathf.Lerp(.4f, .83f, t);
			yield return null;	
		}	
	}
}
