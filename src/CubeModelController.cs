using UnityEngine;
using System.Collections;

/// <summary>
/// One player's model: five child forms (box, wheel, ball, wolf, bird) for numInSpace 1 to 5, each
/// holding its own Animation, Renderer and CubeAnimationController. Only the shown form is drawn.
/// </summary>
public class CubeModelController : MonoBehaviour {
	
	public enum States { Cube, Wheel, Ball, Wolf, Bird }
	
	public int playerNumber;
	
	public GameObject cubeObject;
	public GameObject wheelObject;
	public GameObject ballObject;
	public GameObject wolfObject;
	public GameObject birdObject;
	
	public float desyncAlpha = .5f;
	
	// A clip's name starts with the prefix of the form that holds it.
	private static readonly string[] _prefixes = { "box", "wheel", "ball", "wolf", "bird" };
	private static readonly string[] _moveAnimations = { "box_move", "wheel_move", "ball_move", "wolf_run", "bird_move" };
	
	private States _state = States.Cube;
	private States _newState = States.Cube;
	
	// Use this for initialization
	void Start () {
		ShowForm(_state);
	}
	
	private GameObject FormObject(States state) {
		return new GameObject[] { cubeObject, wheelObject, ballObject, wolfObject, birdObject }[(int)state];
	}
	
	private States FormOf(string name) {
		return (States)System.Array.IndexOf(_prefixes, name.Split('_')[0]);
	}
	
	private Animation FindAnimation(string name) {
		return FormObject(FormOf(name)).animation;
	}
	
	private void PlayFrom(string name, float normalizedTime) {
		FindAnimation(name)[name].normalizedTime = normalizedTime;
		FindAnimation(name).Play(name);
	}
	
	private void ShowForm(States state) {
		for (int i = 0; i < _prefixes.Length; i++) {
			foreach (Renderer item in FormObject((States)i).GetComponentsInChildren<Renderer>()) {
				item.enabled = i == (int)state;
			}
		}
	}
	
	public void ChangeAnimationRate(States state, string name, float speed) {
		FormObject(state).animation[name].speed = speed;
	}
	
	public void ChangeAnimationWrap(string name, WrapMode wrapMode) {
		FindAnimation(name)[name].wrapMode = wrapMode;
	}
	
	public void BlendAnimation(string name) {
		BlendAnimation(name, 1);
	}
	
	public void BlendAnimation(string name, float weight) {
		FindAnimation(name).Blend(name, weight);
	}
	
	/// <summary>
	/// Shows the form that holds the clip, so the end game's bird_move turns every shape into a bird.
	/// </summary>
	public void PlayAnimation(string name, bool restart) {
		_state = _newState = FormOf(name);
		ShowForm(_state);
		
		if (restart) {
			PlayFrom(name, 0);
		} else {
			FindAnimation(name).Play(name);
		}
	}
	
	public void StopAnimationWhenComplete(string name) {
		StartCoroutine(CoroutineStopAnimationWhenComplete(name));
	}
	
	IEnumerator CoroutineStopAnimationWhenComplete(string name) {
		AnimationState state = FindAnimation(name)[name];
		
		while (state.enabled && state.time < state.length) {
			yield return null;
		}
		
		FindAnimation(name).Stop(name);
	}
	
	/// <summary>
	/// Plays the shown form's move clip; none while a morph is under way, so the morph reaches its
	/// EndMorph event. The wolf's run and the bird's move loop again after a stop clamped them.
	/// </summary>
	public void PlayMoveAnimation() {
		if (_newState != _state)
			return;
		
		string name = _moveAnimations[(int)_state];
		if (_state >= States.Wolf) {
			ChangeAnimationWrap(name, WrapMode.Loop);
		}
		FindAnimation(name).Play(name);
	}
	
	public bool IsMoving() {
		return FindAnimation(_moveAnimations[(int)_state]).IsPlaying(_moveAnimations[(int)_state]);
	}
	
	public void SetMaterialAlpha(float alpha) {
		foreach (Renderer item in gameObject.GetComponentsInChildren<Renderer>()) {
			item.material.color.a = alpha;
		}
	}
	
	public void Desync(bool desync) {
		SetMaterialAlpha(desync ? desyncAlpha : 1);
	}
	
	/// <summary>
	/// A new form plays the shown form's morph from its start; EndMorph swaps the forms at its end.
	/// </summary>
	public void TransformModel(int numInSpace) {
		_newState = (States)(numInSpace - 1);
		
		if (_newState != _state) {
			PlayFrom(_prefixes[(int)_state] + "_morph", 0);
		}
	}
	
	/// <summary>
	/// Reached by the event at the end of each morph clip: hides the shown form, shows the new one
	/// and plays its reverse morph backwards from its end.
	/// </summary>
	public void EndMorph() {
		_state = _newState;
		ShowForm(_state);
		PlayFrom(_prefixes[(int)_state] + "_morph_reverse", 1);
	}
}
