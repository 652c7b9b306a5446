using UnityEngine;

/// <summary>
/// Draws over the split screen: a player's 256-pixel slot flashes white when its camera moves.
/// </summary>
public class GUIController : MonoBehaviour {
	
	public float flashLength = .5f;
	
	private float[] _flashAlpha = new float[5];
	
	public void CameraFlash(int screenPosition) {
		_flashAlpha[screenPosition] = 1;
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < _flashAlpha.Length; i++) {
			_flashAlpha[i] -= Time.deltaTime / flashLength;
		}
	}
	
	void OnGUI() {
		for (int i = 0; i < _flashAlpha.Length; i++) {
			if (_flashAlpha[i] > 0) {
				GUI.color = new Color(1, 1, 1, _flashAlpha[i]);
				GUI.DrawTexture(new Rect(i * 256, 0, 256, Screen.height), Texture2D.whiteTexture);
			}
		}
	}
}
