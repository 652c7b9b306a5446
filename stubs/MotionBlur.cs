// Stand-in for the engine's standard MotionBlur image effect, a renderer: it only holds blurAmount.
using UnityEngine;

public class MotionBlur : MonoBehaviour {
	public float blurAmount = .8f;
}
