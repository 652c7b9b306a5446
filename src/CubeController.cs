/*
 * Moves one player's cube on key presses and tracks how many cubes it overlaps in numInSpace, kept
 * from 1 to 5. That count is passed to each model's TransformModel and picks the skybox, fog and
 * camera position, the movement style, and for player 1 the countdown. Trigger enters raise it at
 * once, but exits are held for 27 frames so a quick re-entry cancels them. Coroutines share
 * _isMoving, allowInput and _continuousMove to lock input for one step and to keep or end a glide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CubeController : MonoBehaviour {
	
	/// <summary>
	/// Column of this player's view, used for the sync texture's x offset and for the camera flash.
	/// </summary>
	public int screenPosition;
	public int playerNumber = 1;
	
	/// <summary>
	/// Sync stage: 1 to 3 move in discrete steps, 4 and 5 glide.
	/// </summary>
	public int numInSpace = 1;
	
	/// <summary>
	/// Step progress added each frame. A step ends when the sum reaches 1, so 0.03 gives 34 frames,
	/// moving 34 × forwardSpeed, or 3.4 units at 0.1.
	/// </summary>
	public float forwardDelta = 0.03f;
	public float forwardSpeed = 0.1f;
	
	public float inputDelay = 0.1f;
	
	public bool allowInput = true;
	
	private bool _isMoving = false;
	private bool _continuousMove = false;
	private int _moveCoroutines = 0;
	
	/// <summary>
	/// True while an exit waits out its delay; _desyncAmount counts exits not yet applied.
	/// </summary>
	private bool _desyncing;
	private int _desyncAmount;
	
	public KeyCode button;
	
	//Model Animation Settings
	public float boxMoveAnimationSpeed = 1;
	public float boxMorphAnimationSpeed = 1;

	public float wheelMoveAnimationSpeed = 1;
	public float wheelMorphAnimationSpeed = 1;
	
	public float ballMoveAnimationSpeed = 1;
	public float ballMorphAnimationSpeed = 1;
	
	public float wolfMoveAnimationSpeed = 1;
	public float wolfIdleAnimationSpeed = 1;
	public float wolfRunAnimationSpeed = 1;
	public float wolfMorphAnimationSpeed = 1;
	
	public float birdMoveAnimationSpeed = 1;
	public float birdIdleAnimationSpeed = 1;
	public float birdMorphAnimationSpeed = 1;

	//Cube Settings
	public List<GameObject> modelObjects;
	public GameObject cameraObject;
	public GameObject collisionObject;
	public MainController mainController;
	public GUIController guiController;
	
	public List<Material> skyboxes;
	
	//Sync Settings
	private bool _inSync = true;
	
	/// <summary>
	/// Start replaces this with an empty list, so inspector values are not kept.
	/// </summary>
	[SerializeField]
	private List<CubeController> _otherSyncControllers;
	public bool showGUISync;
	
	//GUI Sync
	private int _guiRandomRange = 2;
	private Texture _textureGUISync;
	
	public float inSyncAlpha = .24f;
	
	//private
	private List<CubeModelController> _modelControllers;
	
	private Camera _camera;
	private Skybox _cameraSkybox;
	private CubeCameraController _cameraController;
	private CubeCollisionController _collisionController;
	
	private AudioSource[] _sources;
	
	// Use this for initialization
	void Awake () {
		_modelControllers = new List<CubeModelController>();
		
		// Done in Awake so every model has the player number before any Start runs.
		foreach (GameObject modelObject in modelObjects) {
			CubeModelController cubeModel = modelObject.GetComponent<CubeModelController>();
			cubeModel.playerNumber = playerNumber;
		}
	}
	
	void Start () {
		
		//Get Model Controllers
		_modelControllers = new List<CubeModelController>();
		
		foreach (GameObject modelObject in modelObjects) {
			CubeModelController cubeModel = modelObject.GetComponent<CubeModelController>();
			_modelControllers.Add(cubeModel);
			
			//box
			cubeModel.ChangeAnimationRate(CubeModelController.States.Cube, "box_move", boxMoveAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Cube, "box_morph", boxMorphAnimationSpeed);
			// Reverse morph clips get the negated speed so they play backward.
			cubeModel.ChangeAnimationRate(CubeModelController.States.Cube, "box_morph_reverse", -boxMorphAnimationSpeed);
			
			//wheel
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wheel, "wheel_move", wheelMoveAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wheel, "wheel_morph", wheelMorphAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wheel, "wheel_morph_reverse", -wheelMorphAnimationSpeed);
			
			//ball
			cubeModel.ChangeAnimationRate(CubeModelController.States.Ball, "ball_move", ballMoveAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Ball, "ball_morph", ballMorphAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Ball, "ball_morph_reverse", -ballMorphAnimationSpeed);
			
			//wolf
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_move", wolfMoveAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_idle", wolfIdleAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_run", wolfRunAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_morph", wolfMorphAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_morph_reverse", -wolfMorphAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_inbetween", 0.9f);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Wolf, "wolf_inbetween_reverse", -0.9f);
			
			//bird
			cubeModel.ChangeAnimationRate(CubeModelController.States.Bird, "bird_move", birdMoveAnimationSpeed);
			cubeModel.ChangeAnimationRate(CubeModelController.States.Bird, "bird_morph", birdMorphAnimationSpeed);	
			cubeModel.ChangeAnimationRate(CubeModelController.States.Bird, "bird_morph_reverse", -birdMorphAnimationSpeed);	
		}
		
		if (cameraObject) {
			_camera = cameraObject.GetComponent<Camera>();
			_cameraSkybox = cameraObject.GetComponent<Skybox>();
			_cameraController = cameraObject.GetComponent<CubeCameraController>();
		}
		
		// Applies the look for the starting numInSpace; relies on the camera components found
		// above.
		MoveCamera();
		
		_otherSyncControllers = new List<CubeController>();
		
		
		// GUI Sync
		_textureGUISync = Resources.Load("Textures/GUI/gui_sync", typeof(Texture)) as Texture;
		
		
		// Audio Controller
		_sources = GetComponents<AudioSource>();
		
		allowInput = false;
		StartCoroutine(CoroutineDelayedStart());
	}
	
	private IEnumerator CoroutineDelayedStart() {
		yield return new WaitForSeconds(5.43f);
		allowInput = true;
	}
	
	void OnGUI() {
		if (showGUISync) {
			if (numInSpace > 1) {
				GUI.color = new Color(1, 1, 1, inSyncAlpha);
				// Draws the texture once in place and three more times jittered by
				// Random.Range(-r, r), which for ints gives -r to r-1: -1 or 0 normally, -8 to 7
				// while an exit is pending. At screenPosition 2 the base x is 548.
				GUI.DrawTexture(new Rect((36 + screenPosition * 256), 136, 185, 37), _textureGUISync);
				
				GUI.color = new Color(1, 1, 1, inSyncAlpha);
				GUI.DrawTexture(new Rect((36 + screenPosition * 256) + Random.Range(-_guiRandomRange, _guiRandomRange), (136) + Random.Range(-_guiRandomRange, _guiRandomRange), 185, 37), _textureGUISync);
				
				GUI.color = new Color(1, 1, 1, inSyncAlpha);
				GUI.DrawTexture(new Rect((36 + screenPosition * 256) + Random.Range(-_guiRandomRange, _guiRandomRange), (136) + Random.Range(-_guiRandomRange, _guiRandomRange), 185, 37), _textureGUISync);
				
				GUI.color = new Color(1, 1, 1, inSyncAlpha);
				GUI.DrawTexture(new Rect((36 + screenPosition * 256) + Random.Range(-_guiRandomRange, _guiRandomRange), (136) + Random.Range(-_guiRandomRange, _guiRandomRange), 185, 37), _textureGUISync);
			}
		}
	}
	
	public void SetMainCamera() {
		// Expands this cube's camera viewport to the whole screen.
		_camera.rect = new Rect(0, 0, 1, 1);
	}
	
	public void EndGame() {
		// Makes the models fully opaque and plays bird_move, then starts the camera's end sequence
		// and an endless forward move.
		foreach (CubeModelController cubeModel in _modelControllers) {
			cubeModel.SetMaterialAlpha(1);
			cubeModel.PlayAnimation("bird_move", true);
		}
		
		_cameraController.EndGame();	
		StartCoroutine(CoroutineMoveEndGame());
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(button)) {
			// The no-input timer resets on every press, even when MoveCube ignores the press
			// because input is locked.
			MoveCube();
			mainController.ResetNoInputTimer();
		}
	}
	
	public void Teleport() {
		transform.position = new Vector3(0, 0, 0);
	}
	
	public int GetOtherPlayer() {
		return GetOtherPlayer(0);
	}
	
	/// <summary>
	/// Returns the player number of the synced cube at this index, or this cube's own number when
	/// fewer are synced.
	/// </summary>
	public int GetOtherPlayer(int position) {
		if (_otherSyncControllers.Count > position) {
			return _otherSyncControllers[position].playerNumber;
		} else {
			return playerNumber;
		}
	}
			
	public void OnTriggerEnter(Collider other) {
		
		// An enter while an exit is pending cancels one pending exit instead of adding a link,
		// because numInSpace was never lowered for it. Clearing _desyncing also ends the waiting
		// coroutine without applying the exit.
		if (_desyncing) {
			if (_desyncAmount > 1) {
				_desyncAmount--;
			} else {
				_guiRandomRange = 1;
				_desyncing = false;
				_desyncAmount = 0;
				foreach (CubeModelController cubeModel in _modelControllers) {
					cubeModel.Desync(false);
				}
			}
			
		} else {
			
			_guiRandomRange = 1;
			foreach (CubeModelController cubeModel in _modelControllers) {
				cubeModel.Desync(false);	
			}

			
			//Adds to children overhead
			numInSpace++;
			// Example: 4 becomes 5, which starts the countdown below; another enter at 5 stays at
			// 5.
			numInSpace = Mathf.Clamp(numInSpace, 1, 5);
			
			TransformCube(numInSpace);
			
			// The other cube is the parent of the entering collider, the same object
			// CubeCollisionController checked for the Player tag.
			SyncWithOther(other.gameObject.transform.parent.gameObject);
			
			if (numInSpace >= 5 && playerNumber == 1) {
				mainController.StartCountdown();	
			}
			
			// Index 0 is played on a new link and index 1 in DelayedTriggerExit, so at least two
			// AudioSources are expected.
			_sources[0].Play();
			
			mainController.CheckAudioTracks();
		}
		
		
	}
	
	public void OnTriggerExit(Collider other) {
		
		//Temp Obscure
		_desyncAmount++;
		// The exit is counted and shown at once with wide jitter and Desync(true), but numInSpace
		// changes only after the delay.
		_guiRandomRange = 8;
		foreach (CubeModelController cubeModel in _modelControllers) {
			cubeModel.Desync(true);		
		}
		
		StartCoroutine(CoroutineDelayedTriggerExit(other));

	}
	
	IEnumerator CoroutineDelayedTriggerExit(Collider other) {
		
		// After one frame, only the first pending exit runs the wait; later exits only raise
		// _desyncAmount. The exit is applied on the 27th frame after it happened unless an enter
		// clears _desyncing first.
		yield return null;
		
		if (_desyncing)
			yield break;
		
		_desyncing = true;
		
		int countTicks = 0;
		
		while (_desyncing) {
			
			countTicks++;
			
			if (countTicks < 27) {
				yield return null;	
			} else {
				DelayedTriggerExit(other);
				_desyncing = false;
			}
		}
		
	}
	
	void DelayedTriggerExit(Collider other) {
		
		// Applies every pending exit at once: 4 with two pending exits becomes 2.
		numInSpace -= _desyncAmount;
		numInSpace = Mathf.Clamp(numInSpace, 1, 5);
		
		// Checked after subtracting, so a countdown running at 5 is interrupted when a link drops.
		if (numInSpace < 5 && playerNumber == 1) {
			mainController.InterruptCountdown();
		}
		
		TransformCube(numInSpace);
		
		// Only the cube from the exit that started the wait leaves the sync list, while numInSpace
		// drops by the whole count.
		DesyncWithOther(other.gameObject.transform.parent.gameObject);
		
		_sources[1].Play();
		mainController.CheckAudioTracks();
		
		
		_desyncAmount = 0;
		_guiRandomRange = 1;
		foreach (CubeModelController cubeModel in _modelControllers) {
			cubeModel.Desync(false);
		}
		
			
	}
	
	public void MoveCube() {
		if (!allowInput)
			return;
		
		_isMoving = true;
		allowInput = false;
		
		// Stages 1 to 3 take one step per press. Stages 4 and 5 start a single glide that goes on
		// while presses keep coming; each further press only runs the input delay.
		if (numInSpace <= 3) {
			_continuousMove = false;
			StartCoroutine(CoroutineMoveCube());
		} else {
			if (!_continuousMove) {
				_continuousMove = true;
				StartCoroutine(CoroutineMoveComplex());
			}
			StartCoroutine(CoroutineDelayInput());
		}
							
		foreach (CubeModelController cubeModel in _modelControllers) {
			cubeModel.PlayMoveAnimation();
		}
		
	}
	
	public bool IsMoving() {
		return _isMoving;	
	}
	
	IEnumerator CoroutineMoveCube() {
		
		float t = 0;
		
		while (t < 1) {
			
			// Restarts the move animation when the first model's clip has ended, except in the
			// last 3% of the step so no new cycle begins at the end.
			if (t < .97f && !_modelControllers[0].IsMoving()) {
				foreach (CubeModelController cubeModel in _modelControllers) {
					cubeModel.PlayMoveAnimation();
				}	
			}
			
			t += forwardDelta;
			transform.Translate(Vector3.forward * forwardSpeed);
			yield return null;
		}
		
		yield return new WaitForSeconds(inputDelay);
		
		_isMoving = false;
		allowInput = true;
	}
	
	IEnumerator CoroutineMoveComplex() {
		
		// Returns at once if a glide is already running.
		if (_moveCoroutines > 0)
			yield break;
		
		_moveCoroutines++;
			
		while (_continuousMove) {

			// Glides at half speed every frame until CoroutineDelayInput or a press at stage 3 or
			// below clears _continuousMove.
			transform.Translate(Vector3.forward * forwardSpeed * .5f);
			yield return null;
		}
		
		_moveCoroutines--;
			
		
		// When the glide ends, stage 4 lets wolf_run finish, blends into wolf_inbetween and a
		// looping wolf_idle; every other stage goes to bird_idle.
		if (numInSpace == 4) {
			
			foreach (CubeModelController cubeModel in _modelControllers) {

				cubeModel.ChangeAnimationWrap("wolf_run", WrapMode.ClampForever);
				cubeModel.StopAnimationWhenComplete("wolf_run");
				cubeModel.BlendAnimation("wolf_inbetween");
				
				cubeModel.ChangeAnimationWrap("wolf_idle", WrapMode.Loop);
				cubeModel.BlendAnimation("wolf_idle", .35f);
			}
			
		} else {
	
			foreach (CubeModelController cubeModel in _modelControllers) {
				
				StartCoroutine(CoroutineBirdIdle(cubeModel));
				
				cubeModel.BlendAnimation("bird_idle", .5f);
			}
			
		}
	}
	
	IEnumerator CoroutineBirdIdle(CubeModelController Controller) {
		// After 0.4 s bird_move is set to hold and stop at its end instead of looping.
		yield return new WaitForSeconds(.4f);
		Controller.ChangeAnimationWrap("bird_move", WrapMode.ClampForever);
		Controller.StopAnimationWhenComplete("bird_move");
	}
	
	IEnumerator CoroutineDelayInput() {
		
		float t = 0;
		
		// Counts the same frames as a step without moving, so a glide press locks input as long as
		// a step press.
		while (t < 1) {
			t += forwardDelta;
			yield return null;
		}
		
		yield return new WaitForSeconds(inputDelay);
		
		_isMoving = false;
		allowInput = true;
		
		yield return new WaitForSeconds(.35f);
		
		// A press in the 0.35 s after input reopens sets _isMoving again and keeps the glide
		// going; otherwise the glide stops.
		if (!_isMoving)
			_continuousMove = false;
	}
	
	IEnumerator CoroutineMoveEndGame() {
		
		bool move = true;
		
		while (move) {
			foreach (CubeModelController cubeModel in _modelControllers) {
				// Forced back to Loop and restarted each frame when the first model's clip stops,
				// since CoroutineBirdIdle may have set it to ClampForever.
				cubeModel.ChangeAnimationWrap("bird_move", WrapMode.Loop);	
			}
			
			if (!_modelControllers[0].birdObject.animation.IsPlaying("bird_move")) {
				foreach (CubeModelController cubeModel in _modelControllers) {
					cubeModel.PlayAnimation("bird_move", true);
				}	
			}
			
			transform.Translate(Vector3.forward * forwardSpeed);
			yield return null;
		}
	}
	
	void TransformCube(int NumInSpace) {
		
		//set rotation for primary cube
		foreach (CubeModelController cubeModel in _modelControllers) {
			cubeModel.TransformModel(NumInSpace);
		}
		
		MoveCamera();
	}
	
	void SyncWithOther(GameObject other) {
		showGUISync = true;
		
		if (!_inSync) {
			_inSync = true;
		}
		
		CubeController otherCube = other.GetComponent<CubeController>();
		// Duplicates are skipped, so a second enter with the same cube registers it once.
		if (!_otherSyncControllers.Contains(otherCube))
			_otherSyncControllers.Add(otherCube);
		
		StartCoroutine(SyncLockPosition(other));
	}
	
	IEnumerator SyncLockPosition(GameObject other) {
		
		yield return new WaitForSeconds(.05f);
		
		float t = 0;
	
		// For about 1.85 s of real time this cube never trails the other: when the other is
		// further along z, this cube jumps to its z. A press while not moving still plays the move
		// animation without moving the cube.
		while (t <= 1.85f) {
			
			if (other.transform.position.z > transform.position.z) {
				transform.position = new Vector3(transform.position.x, transform.position.y, other.transform.position.z);
			}
			
			if (Input.GetKeyDown(button) && !_isMoving) {
				foreach (CubeModelController cubeModel in _modelControllers) {
					cubeModel.PlayMoveAnimation();
				}	
			}
			
			t+= Time.deltaTime;
			yield return null;
		}
	}
	
	void DesyncWithOther(GameObject other) {
		
		CubeController otherCube = other.GetComponent<CubeController>();
		if (_otherSyncControllers.Contains(otherCube))
			_otherSyncControllers.Remove(otherCube);
		
		// The sync texture turns off only when no synced cube remains.
		if (_otherSyncControllers.Count <= 0) {
			_inSync = false;
			showGUISync = false;
		}
	}
	
	public void MoveCamera() {
		
		guiController.CameraFlash(screenPosition);
		
		// Each stage uses skybox numInSpace - 1, so five skyboxes are needed, plus a fog color and
		// the camera's x and y; z is left as is. A count outside 1 to 5 only triggers the flash.
		switch (numInSpace) {
		case 1:
			_cameraSkybox.material = skyboxes[0];
			_cameraController.fogColor = new Color(155.0f/255.0f, 185.0f/255.0f, 236.0f/255.0f, 255.0f/255.0f);
			cameraObject.transform.localPosition = new Vector3(148.0917f , 6.2962856f, cameraObject.transform.localPosition.z);
			break;
		case 2:
			_cameraSkybox.material = skyboxes[1];
			_cameraController.fogColor = new Color(0.96575344f, 185.0f/255.0f, 239.0f/255.0f, 255.0f/255.0f);
			cameraObject.transform.localPosition = new Vector3(446.7509f , 28.127975f, cameraObject.transform.localPosition.z);
			break;
		case 3:
			_cameraSkybox.material = skyboxes[2];
			_cameraController.fogColor = new Color(133.0f/255.0f, 139.0f/255.0f, 219.0f/255.0f, 255.0f/255.0f);
			cameraObject.transform.localPosition = new Vector3(745.3999f , 61.028214f, cameraObject.transform.localPosition.z);
			break;
		case 4:
			_cameraSkybox.material = skyboxes[3];
			_cameraController.fogColor = new Color(132/255.0f, 133.0f/255.0f, 193/255.0f, 1.0f);
			cameraObject.transform.localPosition = new Vector3(1044.342f , 135.95708f, cameraObject.transform.localPosition.z);
			break;
		case 5:
			_cameraSkybox.material = skyboxes[4];
			_cameraController.fogColor = new Color(27/255.0f, 24/255.0f, 94/255.0f, 1.0f);
			cameraObject.transform.localPosition = new Vector3(1341.725f, 308.62238f, cameraObject.transform.localPosition.z);
			break;
		}
	}
}
