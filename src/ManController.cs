/*
 * Runs the player character: each frame Update handles the quit prompt, footstep audio, movement
 * through the CharacterController and limb animation, then starts a chore when Space or a left
 * click lands while an interaction is available. The trigger callbacks copy the name of any
 * collider tagged "Interact" into currentAction and show a matching prompt. Action passes that
 * same string to StartCoroutine, so trigger object names and member names here must match exactly.
 * Chores change shared flags (busy, isCarrying, isWorking, isWorking2, bothArms, canMove) and
 * points, and most end by calling Reset. Dialogue goes to voice, and the StopText coroutine clears
 * it after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManController : MonoBehaviour
{
	[HideInInspector] private CharacterController controller;
	/// <summary>
	/// Limb transforms. InputAnimate uses index 0 and 1 as the arms (TypeRight on 0, WorkLeft and
	/// TypeLeft on 1), zeroes 2 and 3 during work, and stops 4 when headBody is false. The array
	/// needs at least five entries whenever those branches run.
	/// </summary>
	public Transform[] armsAndLegs;
	/// <summary>
	/// True only while the player stands in an Interact trigger and is not carrying anything;
	/// Update checks it before calling CheckActions.
	/// </summary>
	private bool canAct = false;
	/// <summary>
	/// Set by Action and cleared by Reset; while true, Update starts no new action.
	/// </summary>
	public bool busy = false;
	/// <summary>
	/// Holds the trigger object's name, which is then used as a member name by Action; an empty
	/// string means nothing is available.
	/// </summary>
	public string currentAction;
	public float sensitivity = 100.0f;
	public float speed = 6.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 forward = Vector3.zero;
	private Vector3 right = Vector3.zero;	
	[HideInInspector] public bool canMove = true;
	/// <summary>
	/// The x Euler angle forced onto armsAndLegs[0] while bothArms is false: -60 by default, -70
	/// when vacuuming, -90 with the gun and 0 after Kill.
	/// </summary>
	[HideInInspector] private float actionAngle = -60.0f;
	[HideInInspector] private GameObject mowerBoxes;
	[HideInInspector] private Renderer wrench;
	[HideInInspector] public bool headBody = true;	
	[HideInInspector] public bool bothArms = true;
	[HideInInspector] public bool bothLegs = true;
	/// <summary>
	/// Score shown every frame by scoreKeeper; Receive requires at least 1000.
	/// </summary>
	private float points = 0.0f;
	private GUIText scoreKeeper;
	private GUIText interactText;
	private SmoothCameraWithBumper theCam;
	/// <summary>
	/// Bag local position for third person; bagPos2 below is the same position lowered to y -0.65
	/// for first person.
	/// </summary>
	private Vector3 bagPos;
	private Vector3 bagPos2;
	private GameObject leave;
	/// <summary>
	/// Spawn point, restored when the player falls below y -20.
	/// </summary>
	private Vector3 defaultPos;
	public GameObject grassParticles;
	public TextMesh voice;
	public Animation wifeHead;
	private Vector3 headPos = Vector3.zero;
	/// <summary>
	/// Cost of the next Sit. It grows by one each time, so the first three visits cost 1, 2 and 3,
	/// which is 6 points in all.
	/// </summary>
	private float sitCost = 1.0f;
	private Vector3 wantedRot;
	public GameObject gunCol;

	public GameObject quitText;
	public AudioSource audioSores;

	public bool isMowingLawn = false;
	public bool isWorking = false;
	private bool isWorking2 = false;
	public GameObject lawnMower;
	/// <summary>
	/// While true, blocks CheckActions and makes the trigger callbacks clear currentAction, so only
	/// one carried task runs at a time.
	/// </summary>
	private bool isCarrying = false;
	public Renderer plate;
	public GameObject killBlocks;
	public GameObject garbageDrop;
	public Renderer bag;
	public Renderer bag2;

	private Transform toiletThing;
	private Transform toiletThing2;

	public AudioSource typing;
	public Renderer spatula;
	public Renderer cookFood;
	public GameObject bubbles;
	private bool isTalking = false;
	public GameObject[] pieces;
	public Renderer gun;
	private bool isDead = false;
	public Renderer wine;
	
	public Renderer revolver;
	/// <summary>
	/// Reused by CheckFloor's downward raycast each frame.
	/// </summary>
	[HideInInspector] private RaycastHit hit;
	/// <summary>
	/// Footstep clips: index 0 is indoor or default, 1 is grass, 2 is concrete.
	/// </summary>
	public AudioClip[] clips;

	private AudioSource birds;	

	public GameObject vacuum;
	public GameObject lights;

	/// <summary>
	/// Caches scene objects by name, so objects with these exact names must exist in the loaded
	/// level.
	/// </summary>
	void Awake()
	{
		defaultPos = transform.position;
		controller = GetComponent<CharacterController>();
		// GameObject.Find only returns active objects, so MowerBoxes is looked up before it is
		// deactivated on the next lines.
		mowerBoxes = GameObject.Find("MowerBoxes");
		wrench = GameObject.Find("Wrench").GetComponent<Renderer>();
		mowerBoxes.SetActive(false);
		scoreKeeper = GameObject.Find("ScoreKeeper").guiText;
		interactText = GameObject.Find("InteractText").guiText;
		theCam = Camera.main.GetComponent<SmoothCameraWithBumper>();
		bagPos = bag.transform.localPosition;
		bagPos2 = bag.transform.localPosition;
		// First-person variant of the bag position; Update swaps between the two positions as the
		// camera mode changes.
		bagPos2.y = -0.65f;
		toiletThing = GameObject.Find("ToiletThing").transform;
		toiletThing2 = GameObject.Find("ToiletThing2").transform;
		leave = GameObject.Find("LeaveTrigger");
		AudioListener.volume = 1.0f;
		if (!Application.isEditor) { Screen.lockCursor = true; }
		// The leave and gun colliders stay off until one of the flashback coroutines enables them.
		leave.collider.enabled = false;
		gunCol.collider.enabled = false;
		birds = GameObject.Find("Birds").audio;
	}
	void Update()
	{

	// While the gun is shown, the raised arm stays at -90 even after Reset sets it back to -60.
	if (gun.enabled) {
		actionAngle = -90.0f;
	}

	// After Kill, this clears the speech text and removes the audio source on every frame.
	if (isDead) {
		voice.text = string.Empty;
		Destroy(audioSores);
	}

	// Escape toggles the quit prompt; while the prompt is shown, N hides it and Y quits.
	if (Input.GetKeyDown(KeyCode.Escape)) {
		quitText.SetActive(!quitText.activeSelf);
	}

	if (quitText.activeSelf && Input.GetKeyDown(KeyCode.N)) {
		quitText.SetActive(false);
	} else 
	if (quitText.activeSelf && Input.GetKeyDown(KeyCode.Y)) {
		// In the editor Application.Quit is ignored, so the title level loads instead.
		Application.Quit();
		Application.LoadLevel("Title");
	}

		CheckFloor();

		// When no line is being spoken, the wife's head eases back to its rest rotation at rate 4
		// per second.
		if (!isTalking) {
			if (wifeHead.transform.localRotation != Quaternion.identity) {
				wifeHead.transform.localRotation = Quaternion.Lerp(wifeHead.transform.localRotation, Quaternion.identity, 4.0f * Time.deltaTime);
			}
		}
		// Editor-only score keys add or remove 100 points for every frame the key is held.
		if ((Application.isEditor) && Input.GetKey(KeyCode.F1)) { points += 100.0f; }
		if ((Application.isEditor) && Input.GetKey(KeyCode.F2)) { points -= 100.0f; }
		if (!Application.isEditor) { Screen.lockCursor = true; }
		if (transform.position.y < -20.0f) { transform.position = defaultPos; }
		scoreKeeper.text = "Points: " + points;
		InputMove();
		InputAnimate();
		
		// Keeps the carried bag in view: it is lowered in first person and at its authored
		// position otherwise.
		if (theCam.firstPersonView) {
			if (bag.transform.localPosition != bagPos2) {
				bag.transform.localPosition = bagPos2;
			}
		} else {
			if (bag.transform.localPosition != bagPos) {
			bag.transform.localPosition = bagPos;
			}
		}
		
		// An action starts only if a trigger is active, no action is running and nothing is
		// carried; CheckActions then applies per-action rules.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
			if (canAct) {
				if (!busy) {
					if (!isCarrying) {
						CheckActions();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Rejects actions that cannot run now. Block and Kill only start from the trigger callbacks,
	/// the return actions need the item in hand, Drink needs the wine shown and Receive needs 1000
	/// points.
	/// </summary>
	void CheckActions() {
		
		if (currentAction == "ReturnGarbage" && !bag.enabled) {
			return;
		}
		
		if (currentAction == "ReturnPlate" && !plate.enabled) {
			return;
		}
		
		if (currentAction == "Block") {
			return;
		}
		
		if (currentAction == "Drink") {
			if (!wine.enabled) {
				return;
			}
		}

		if (currentAction == "Kill") {
			return;
		}

		if (currentAction == "Receive") {
			if (points < 1000.0f) {
				return;
			}
		}
		
		StartCoroutine("Action");
	}
	
	/// <summary>
	/// Movement is ignored for the first 0.5 s after a level loads. Horizontal motion is only
	/// recomputed while grounded, so jumps and falls keep their last horizontal velocity.
	/// </summary>
	void InputMove() {
		if (Time.timeSinceLevelLoad < 0.5f) { return; }
		if (canMove && controller.isGrounded) {
			if (theCam.firstPersonView) {
				moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
				// Diagonal input is scaled by 0.7071, about 1/√2, so (1, 0, 1) becomes length 1.0
				// and the player is not faster on diagonals.
				if ((Input.GetAxis("Horizontal") != 0) && (Input.GetAxis("Vertical") != 0)) {
					moveDirection = new Vector3(Input.GetAxis("Horizontal") * 0.7071f, 0, Input.GetAxis("Vertical") * 0.7071f);
				} else {
					moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
				}
			} else {
				// In third person, horizontal input and mouse X turn the body, and only vertical
				// input moves it forward or back.
				transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * sensitivity * Time.deltaTime);
				transform.Rotate(Vector3.up * Input.GetAxis("Mouse X") * sensitivity * Time.deltaTime);
				moveDirection = new Vector3(0, 0, Input.GetAxis("Vertical"));
			}
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= speed;
		}
		if (canMove) {
			// Gravity builds up in moveDirection.y every frame. While grounded the y value is
			// reset to 0 and then pulled down again, which keeps the controller pressed to the
			// floor. With gravity 20, half a second of falling reaches y ≈ -10.
			moveDirection.y -= gravity * Time.deltaTime;
			controller.Move(moveDirection*Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Walk animation plays above 0.2 speed and stops, easing the limbs to rest, at 0.1 or below.
	/// Between 0.1 and 0.2 neither branch runs, so the last state holds. The pose overrides below
	/// run in order, and later ones overwrite earlier ones: mowing replaces the single raised arm
	/// with both arms at -60.
	/// </summary>
	void InputAnimate() {
		if (controller.velocity.magnitude > 0.2f && !isWorking && !isWorking2) {
			for (int i = 0; i <= armsAndLegs.Length - 1; i++) {
				armsAndLegs[i].animation.Play();
			}
		} else if (controller.velocity.magnitude <= 0.1f && !isWorking && !isWorking2) {
			for (int i = 0; i <= armsAndLegs.Length - 1; i++) {
				armsAndLegs[i].animation.Stop();
				if (armsAndLegs[i].localRotation != Quaternion.identity) {
					armsAndLegs[i].localRotation = Quaternion.Slerp(armsAndLegs[i].localRotation, Quaternion.identity, 10.0f * Time.deltaTime);
				}
			}
		}
		
		if (!bothArms) {
			armsAndLegs[0].transform.animation.Stop();
			armsAndLegs[0].transform.localEulerAngles = new Vector3(actionAngle, 0, 0);
		}
		
		if (isMowingLawn) {
			armsAndLegs[0].transform.animation.Stop();
			armsAndLegs[0].transform.localEulerAngles = new Vector3(-60.0f, 0, 0);
			armsAndLegs[1].transform.animation.Stop();
			armsAndLegs[1].transform.localEulerAngles = new Vector3(-60.0f, 0, 0);
		}
		
		if (!headBody) {
			armsAndLegs[4].transform.animation.Stop();
		}

		if (isWorking) {
			armsAndLegs[0].transform.animation.Stop();
			// Any other clip on the left arm is stopped so that WorkLeft is the only clip blended
			// in.
			if ((armsAndLegs[1].transform.animation.isPlaying) && (!armsAndLegs[1].transform.animation.IsPlaying("WorkLeft"))) {
				armsAndLegs[1].transform.animation.Stop();
			}
			armsAndLegs[1].transform.animation.Blend("WorkLeft");
			armsAndLegs[2].transform.animation.Stop();
			armsAndLegs[3].transform.animation.Stop();
			armsAndLegs[4].transform.animation.Stop();
			armsAndLegs[0].transform.localEulerAngles = Vector3.zero;
			armsAndLegs[2].transform.localEulerAngles = Vector3.zero;
			armsAndLegs[3].transform.localEulerAngles = Vector3.zero;
		}
		
		if (isWorking2) {
			// The typing pose works the same way: each arm keeps only its own typing clip, and the
			// legs and head are held still.
			if ((armsAndLegs[1].transform.animation.isPlaying) && (!armsAndLegs[1].transform.animation.IsPlaying("TypeLeft"))) {
				armsAndLegs[1].transform.animation.Stop();
			}
			if ((armsAndLegs[0].transform.animation.isPlaying) && (!armsAndLegs[0].transform.animation.IsPlaying("TypeRight"))) {
				armsAndLegs[0].transform.animation.Stop();
			}
			armsAndLegs[1].transform.animation.Blend("TypeLeft");
			armsAndLegs[0].transform.animation.Blend("TypeRight");
			armsAndLegs[2].transform.animation.Stop();
			armsAndLegs[3].transform.animation.Stop();
			armsAndLegs[4].transform.animation.Stop();
			armsAndLegs[2].transform.localEulerAngles = Vector3.zero;
			armsAndLegs[3].transform.localEulerAngles = Vector3.zero;			
		}
	}
	
	/// <summary>
	/// Marks the player busy and raises the arm before starting the member whose name is
	/// currentAction. Most of those members later call Reset, which clears busy.
	/// </summary>
	IEnumerator Action() {
		busy = true;
		bothArms = false;
		StartCoroutine(currentAction);
		interactText.text = " ";
		print(currentAction);
		yield return new WaitForSeconds(0.25f);
	}

	/// <summary>
	/// When the player enters a trigger, this sets the available action and its prompt. Drink and
	/// Receive only replace the prompt when they are available. Otherwise the previous text stays.
	/// </summary>
	void OnTriggerEnter(Collider hit) {	
		if (isDead) {
			canAct = false;
			currentAction = string.Empty;
			return;
		}

		if (hit.transform.tag == "Interact") {
			canAct = true;
			currentAction = hit.transform.name;
			// Carrying something cancels the action that was just picked, so a second chore cannot
			// start while one item is held.
			if (isCarrying) {
				canAct = false;
				currentAction = string.Empty;
			}
			switch (currentAction)
			{
			case "MowLawn":
			interactText.text = "Mow the lawn (+100)";
			break;
			case "Garbage":
			interactText.text = "Take out the trash (+75)";
			break;
			case "CarWork":
			interactText.text = "Work on the car (+50)";
			break;
			case "ToiletUp":
			interactText.text = "Put the seat down (+0)";
			break;
			case "ToiletUp2":
			interactText.text = "Put the seat down (+0)";
			break;
			case "ToiletDown":
			interactText.text = "Put the seat up (-10)";
			break;
			case "ToiletDown2":
			interactText.text = "Put the seat up (-10)";
			break;
			case "LeaveTrigger":
			interactText.text = "Get in the car and leave your wife for good";
			break;
			case "Laptop":
			interactText.text = "Pay the bills (+25)";
			break;
			case "CookFood":
			interactText.text = "Cook dinner (+25)";
			break;
			case "Dishes":
			interactText.text = "Clean the dishes (+25)";
			break;
			case "Sit":
			interactText.text = "Watch TV with your wife (-" + sitCost + ")";
			break;
			case "Gun":
			interactText.text = "Grab your gun";
			break;
			case "Drink":
			if (wine.enabled) {
			interactText.text = "Drink wine (-5)";
			}
			break;
			case "Receive":
			if (points >= 1000.0f) {
				interactText.text = "Ask wife for a favor";
			}
			break;
			case "Bill":
			interactText.text = "Ask her about the bill";
			break;
			case "Vacuum":
			interactText.text = "Vacuum (+100)";
			break;
			case "Trophy":
			interactText.text = "Two years ago";
			break;
			case "Berate":
			interactText.text = "One year ago";
			break;
			case "Jealous":
			interactText.text = "Six months ago";
			break;
			case "Cheat":
			interactText.text = "Three months ago";
			break;
			case "Beat":
			interactText.text = "Two weeks ago";
			break;
			default:
			interactText.text = string.Empty;
				break;
			}
		}
		
		// These actions run on entry alone, with no button press: delivering the bag or plate, or
		// being complained at for blocking the TV.
		if (hit.transform.name == "ReturnGarbage" && bag.enabled) {
			StartCoroutine("ReturnGarbage");
		}
		if (hit.transform.name == "ReturnPlate" && plate.enabled) {
			StartCoroutine("ReturnPlate");
		}
		if (hit.transform.name == "Block") {
			StartCoroutine("Block");
		}
		// Entering the Kill trigger with the gun shown turns on killBlocks.
		if (hit.transform.name == "Kill" && gun.enabled) {
			killBlocks.SetActive(true);
			
		}
	}
	
	/// <summary>
	/// Runs on every physics step inside a trigger. After a chore's Reset clears canAct, this
	/// restores the action and prompt without the player having to leave and re-enter. The Kill
	/// trigger is handled first and returns early, so the generic prompt is never shown there.
	/// </summary>
	void OnTriggerStay(Collider hit) {
		// The Kill coroutine starts while the Action button is held or on a click in the same
		// step, but only while the gun is shown and the player is alive.
		if (hit.transform.name == "Kill" && gun.enabled && (Input.GetButton("Action") | (Input.GetMouseButtonDown(0))) && !isDead) {
			StartCoroutine("Kill");
		}


		if (hit.transform.name == "Kill" && gun.enabled && !isDead) {
			interactText.text = "Shoot her";
		return;
		}
		
		if (isDead) {
			canAct = false;
			currentAction = string.Empty;
			return;
		}
		
		// During a fixed-pose chore, no other action is offered.
		if (isWorking || isWorking2) {
			canAct = false;
			currentAction = string.Empty;
			return;
		}
		
		if (hit.transform.tag == "Interact") {
			canAct = true;
			currentAction = hit.transform.name;
			if (isCarrying) {
				canAct = false;
				currentAction = string.Empty;
			}
			switch (currentAction)
			{
			case "MowLawn":
			interactText.text = "Mow the lawn (+100)";
			break;
			case "Garbage":
			interactText.text = "Take out the trash (+75)";
			break;
			case "CarWork":
			interactText.text = "Work on the car (+50)";
			break;
			case "ToiletUp":
			interactText.text = "Put the seat down (+0)";
			break;
			case "ToiletUp2":
			interactText.text = "Put the seat down (+0)";
			break;
			case "ToiletDown":
			interactText.text = "Put the seat up (-10)";
			break;
			case "ToiletDown2":
			interactText.text = "Put the seat up (-10)";
			break;
			case "LeaveTrigger":
			interactText.text = "Get in the car and leave your wife for good";
			break;
			case "Laptop":
			interactText.text = "Pay the bills (+25)";
			break;
			case "CookFood":
			interactText.text = "Cook dinner (+25)";
			break;
			case "Dishes":
			interactText.text = "Clean the dishes (+25)";
			break;
			case "Sit":
			interactText.text = "Watch TV with your wife (-" + sitCost + ")";
			break;
			case "Gun":
			interactText.text = "Grab your gun";
			break;
			case "Drink":
			if (wine.enabled) {
				interactText.text = "Drink wine (-5)";
			}
			break;
			case "Receive":
			if (points >= 1000.0f) {
				interactText.text = "Ask wife for a favor";
			}
			break;
			case "Bill":
			interactText.text = "Ask her about the bill";
			break;
			case "Vacuum":
			interactText.text = "Vacuum (+100)";
			break;
			case "Trophy":
			interactText.text = "Two years ago";
			break;
			case "Berate":
			interactText.text = "One year ago";
			break;
			case "Jealous":
			interactText.text = "Six months ago";
			break;
			case "Cheat":
			interactText.text = "Three months ago";
			break;
			case "Beat":
			interactText.text = "Two weeks ago";
			break;
			default:
			interactText.text = string.Empty;
				break;
			}
		}
	}
	
	/// <summary>
	/// Any trigger exit clears the action and prompt, even if another trigger still overlaps the
	/// player.
	/// </summary>
	void OnTriggerExit() {
		canAct = false;
		currentAction = string.Empty;
		interactText.text = string.Empty;
	}
	
	/// <summary>
	/// Attaches the mower in front of the player and widens the controller radius to 2 with a
	/// raised center so the mower collides. It slows the player to speed 2, restores everything
	/// after 10.7 s, and then awards 100 points.
	/// </summary>
	IEnumerator MowLawn() {
		isMowingLawn = true;
		mowerBoxes.SetActive(true);
		lawnMower.transform.parent = transform;
		lawnMower.transform.localPosition = new Vector3(0.0f, -1.0f, 1.5f);
		lawnMower.transform.localRotation = Quaternion.identity;
		busy = true;
		controller.radius = 2.0f;
		grassParticles.SetActive(true);
		grassParticles.GetComponentInChildren<AudioSource>().Play();
		Vector3 center = Vector3.zero;
		center.y = 0.8f;
		controller.center = center;
		speed = 2.0f;
		isCarrying = true;
		yield return new WaitForSeconds(10.7f);
		grassParticles.SetActive(false);
		speed = 6.0f;
		controller.radius = 0.5f;
		center.y = -0.2f;
		controller.center = center;
		mowerBoxes.SetActive(false);
		isMowingLawn = false;
		lawnMower.transform.parent = null;
		Reset();
		points += 100.0f;
	}
	
	/// <summary>
	/// The player carries the bag at speed 4. busy is cleared so the player can walk, and
	/// isCarrying blocks other chores until the ReturnGarbage trigger is entered.
	/// </summary>
	void Garbage() {
		busy = false;
		bothArms = false;
		garbageDrop.SetActive(true);
		bag.enabled = true;
		bag2.enabled = false;
		isCarrying = true;
		// Hides the object referenced by the bag's ButtonDoor; ReturnGarbage shows it again.
		bag.GetComponent<ButtonDoor>().door.SetActive(false);
		speed = 4.0f;
	}
	
	/// <summary>
	/// Started by entering the ReturnGarbage trigger while the bag is shown. It swaps the carried
	/// bag for the dropped one, plays its sound and awards 75 points.
	/// </summary>
	void ReturnGarbage() {
		bag.audio.Stop();
		actionAngle = -60.0f;
		garbageDrop.SetActive(false);
		bag.enabled = false;
		bag2.enabled = true;
		bag2.audio.Play();
		bag.GetComponent<ButtonDoor>().door.SetActive(true);
		Reset();
		points += 75.0f;
	}
	
	/// <summary>
	/// Restores the default state after a chore: movement, speed 6, camera modes, near clip 0.3 and
	/// arm angle. Callers that need the player to keep carrying something set isCarrying and
	/// bothArms again after calling this.
	/// </summary>
	void Reset() {
		bothArms = true;
		bothLegs = true;
		busy = false;
		canAct = false;
		isWorking = false;
		canMove = true;
		theCam.cinematic = false;
		theCam.cinematic2 = false;
		isWorking2 = false;
		speed = 6.0f;
		isCarrying = false;
		theCam.camera.nearClipPlane = 0.3f;
		actionAngle = -60.0f;
	}
	
	/// <summary>
	/// Snaps the body to yaw 0 to face the car and locks movement for 5 s in the working pose with
	/// a cinematic camera, then awards 50 points.
	/// </summary>
	IEnumerator CarWork() {
		wantedRot = transform.eulerAngles;
		wantedRot.y = 0.0f;
		transform.eulerAngles = wantedRot;
		bothArms = true;
		canMove = false;
		isWorking = true;
		wrench.enabled = true;
		wrench.audio.Play();
		theCam.cinematic = true;
		yield return new WaitForSeconds(5.0f);
		wrench.audio.Stop();
		wrench.enabled = false;
		points += 50.0f;
		Reset();
	}
	
	/// <summary>
	/// Each toilet seat is a toggle: the seat is rotated and the ButtonDoor target is renamed, so
	/// the next trigger entry offers the opposite action. Putting a seat up costs 10 points, and
	/// putting it down costs nothing.
	/// </summary>
	IEnumerator ToiletUp() {
		toiletThing.localEulerAngles = Vector3.zero;
		toiletThing.audio.Play();
		toiletThing.GetComponent<ButtonDoor>().door.transform.name = "ToiletDown";
		yield return new WaitForSeconds(0.5f);
		Reset();
	}
	
	IEnumerator ToiletDown() {
		toiletThing.localEulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
		toiletThing.audio.Play();
		points -= 10.0f;
		toiletThing.GetComponent<ButtonDoor>().door.transform.name = "ToiletUp";
		yield return new WaitForSeconds(0.5f);
		Reset();
	}
	IEnumerator ToiletUp2() {
		toiletThing2.localEulerAngles = Vector3.zero;
		toiletThing2.audio.Play();
		yield return new WaitForSeconds(0.5f);
		toiletThing2.GetComponent<ButtonDoor>().door.transform.name = "ToiletDown2";
		Reset();
	}
	
	IEnumerator ToiletDown2() {
		toiletThing2.localEulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
		points -= 10.0f;
		toiletThing2.audio.Play();
		yield return new WaitForSeconds(0.5f);
		toiletThing2.GetComponent<ButtonDoor>().door.transform.name = "ToiletUp2";
		Reset();
	}
	
	/// <summary>
	/// Leaving loads the DriveLeave level immediately.
	/// </summary>
	void LeaveTrigger() {
		Application.LoadLevel("DriveLeave");
	}
	
	/// <summary>
	/// Typing pose facing yaw 270 for 5 s. A near clip plane of 2 hides geometry close to the
	/// cinematic camera. It awards 25 points.
	/// </summary>
	IEnumerator Laptop() {
		bothArms = true;
		canMove = false;
		isWorking2 = true;
		typing.mute = false;
		theCam.cinematic = true;
		theCam.camera.nearClipPlane = 2;
		wantedRot = transform.eulerAngles;
		wantedRot.y = 270.0f;
		transform.eulerAngles = wantedRot;
		yield return new WaitForSeconds(5.0f);
		typing.mute = true;
		points += 25.0f;
		Reset();
	}
	
	/// <summary>
	/// After 5 s of cooking this shows the plate and awards 25 points. isCarrying and bothArms are
	/// set after Reset, because Reset would otherwise clear them and the player could not carry the
	/// plate to ReturnPlate.
	/// </summary>
	IEnumerator CookFood() {
		bothArms = true;
		canMove = false;
		isWorking = true;
		wantedRot = transform.eulerAngles;
		wantedRot.y = 270.0f;
		transform.eulerAngles = wantedRot;
		cookFood.enabled = true;
		cookFood.gameObject.SetActive(true);
		theCam.cinematic = true;
		spatula.enabled = true;
		theCam.camera.nearClipPlane = 2;
		yield return new WaitForSeconds(5.0f);
		cookFood.gameObject.SetActive(false);
		plate.enabled = true;
		cookFood.enabled = false;
		spatula.enabled = false;
		points += 25.0f;
		Reset();
		isCarrying = true;
		bothArms = false;
	}
	
	/// <summary>
	/// Delivering the plate costs 50 points, so cooking and serving together come to -25.
	/// Random.Range with int arguments excludes the maximum, so reply is 1 to 5. StopText is
	/// stopped and restarted so the 5 s display timer starts over.
	/// </summary>
	void ReturnPlate() {
		if (!plate.enabled) {
			return;
		}
		plate.enabled = false;
		points -= 50;
		Reset();
		int reply = Random.Range(1, 6);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 5);
		if (reply == 1) {
			voice.text = "Ugh.";
		}		
		if (reply == 2) {
			voice.text = "This is gross, make it again.";
		}
		if (reply == 3) {
			voice.text = "Your mother's awful cooking is better than this.";
		}
		if (reply == 4) {
			voice.text = "Are you trying to poison me?";
		}
		if (reply == 5) {
			voice.text = "You over-cooked my steak you fucking idiot!";
		}
	}
	
	/// <summary>
	/// Dishes uses the typing pose and the bubbles effect for 5 s, then awards 25 points.
	/// </summary>
	IEnumerator Dishes() {
		bothArms = true;
		canMove = false;
		isWorking2 = true;
		theCam.cinematic = true;
		bubbles.SetActive(true);
		theCam.camera.nearClipPlane = 2;
		wantedRot = transform.eulerAngles;
		wantedRot.y = 270.0f;
		transform.eulerAngles = wantedRot;
		yield return new WaitForSeconds(5.0f);
		bubbles.SetActive(false);
		points += 25.0f;
		Reset();
	}
	
	/// <summary>
	/// Shows a line for waitTime seconds. While it runs, the wife turns to the camera and her head
	/// animation plays. Afterwards the head is put back at its cached x and z with y fixed at 1.66,
	/// and isTalking is cleared so Update eases the rotation back.
	/// </summary>
	IEnumerator StopText(float waitTime) {
		pieces[0].transform.parent.GetComponentInChildren<LookAtCameraYonly>().enabled = true;
		headPos = wifeHead.transform.localPosition;
		wifeHead.Play();
		isTalking = true;
		yield return new WaitForSeconds(waitTime);
		pieces[0].transform.parent.GetComponentInChildren<LookAtCameraYonly>().enabled = false;
		isTalking = false;
		headPos.y = 1.66f;
		voice.text = " ";
		wifeHead.Stop();
		wifeHead.transform.localPosition = headPos;
	}
	
	/// <summary>
	/// Takes the current sitCost and then increments it, so each visit costs one point more than
	/// the last.
	/// </summary>
	void Sit() {
		points -= sitCost;
		sitCost++;
		int reply = Random.Range(1, 6);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 5);
		if (reply == 1) {
			voice.text = "Go Away!";
		}		
		if (reply == 2) {
			voice.text = "Leave me alone!";
		}
		if (reply == 3) {
			voice.text = "Go make yourself useful.";
		}
		if (reply == 4) {
			voice.text = "Can I never have any alone time?!";
		}
		if (reply == 5) {
			voice.text = "You are so annoying!";
		}
		Reset();
	}
	
	/// <summary>
	/// Costs 1 point per complaint. Because it returns while a line is playing, it fires at most
	/// once per 5 s speech window; it is silent while the gun is shown.
	/// </summary>
	void Block() {
		if (gun.enabled) {
			return;
		}
		if (isTalking) {
			return;
		}
		points--;
		int reply = Random.Range(1, 6);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 5);
		if (reply == 1) {
			voice.text = "Get out of the way!";
		}		
		if (reply == 2) {
			voice.text = "I'm watching that asshole!";
		}
		if (reply == 3) {
			voice.text = "Stop blocking the TV!";
		}
		if (reply == 4) {
			voice.text = "Are you trying to make me angry?!";
		}
		if (reply == 5) {
			voice.text = "UGH!";
		}
	}

	/// <summary>
	/// Sets points to -9999, turns off movement and both mouse-look components, shows the death
	/// pieces and disables this component. That stops Update, but the coroutine keeps running and
	/// loads the Jail level 1.5 s later.
	/// </summary>
	IEnumerator Kill() {
		if (gun.enabled) {
			points = -9999;
			scoreKeeper.text = "Points: " + points;
			theCam.firstPersonView = false;
			gun.transform.parent.GetComponentInChildren<vp_MuzzleFlash>().Shoot();
			controller.enabled = false;
			busy = true;
			canMove = false;
			gun.audio.Play();
			GetComponent<LookAtCameraYonly>().enabled = true;
			GetComponentInChildren<SmoothCameraWithBumper>().enabled = false;
			isDead = true;
			pieces[0].SetActive(true);
			pieces[0].transform.parent.animation.Play();
			pieces[0].transform.parent.GetComponentInChildren<LookAtCameraYonly>().enabled = false;
			pieces[1].SetActive(false);
			pieces[2].SetActive(false);
			wifeHead.Stop();
			voice.text = string.Empty;
			interactText.text = string.Empty;
			actionAngle = 0;
			audio.volume = 0.0f;
			theCam.GetComponent<MouseLook>().enabled = false;
			GetComponent<MouseLook>().enabled = false;
			gun.transform.parent.animation.Play();
			StopCoroutine("BegMercy");
			enabled = false;
			yield return new WaitForSeconds(1.5f);
			Application.LoadLevel("Jail");
		}
	}
	
	/// <summary>
	/// Taking the gun locks the first-person view, enables the vignette and noise effects and
	/// raises the arm to -90. The carry flags are set after Reset so the gun stays in hand. The 50
	/// s StopText window lets BegMercy's lines follow on.
	/// </summary>
	void Gun() {
		revolver.enabled = false;
		revolver.audio.Play();
		theCam.firstPersonView = true;
		theCam.GetComponent<Vignetting>().enabled = true;
		theCam.GetComponent<NoiseEffect>().enabled = true;
		theCam.canSwitch = false;
		gun.enabled = true;
		actionAngle = -90.0f;
		Reset();
		isCarrying = true;
		bothArms = false;
		pieces[0].transform.parent.GetComponentInChildren<LookAtCameraYonly>().enabled = true;
		StopCoroutine("StopText");
		StartCoroutine("StopText", 50);
		voice.text = "What do you think you're doing with that?";
		StartCoroutine("BegMercy");
	}
	
	/// <summary>
	/// Escalating lines at 20, 25, 30, 35 and 40 s after the gun is taken. Each restart of StopText
	/// keeps the speech window open for 50 s from that line.
	/// </summary>
	IEnumerator BegMercy() {
		yield return new WaitForSeconds(20.0f);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 50);
		voice.text = "Put that away!";
		yield return new WaitForSeconds(5.0f);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 50);
		voice.text = "I'm going to call the cops!";
		yield return new WaitForSeconds(5.0f);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 50);
		voice.text = "Stop it you're scaring me!";
		yield return new WaitForSeconds(5.0f);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 50);
		voice.text = "Please don't kill me, I'm sorry!";
		yield return new WaitForSeconds(5.0f);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 50);
		voice.text = "Fuck you! I never loved you anyways!";
	}
	
	/// <summary>
	/// The wine is hidden first, so a second press is rejected by CheckActions. Here
	/// Random.Range(1, 5) gives 1 to 4. Motion blur stays on for 10 s after Reset, which lets the
	/// player move while it lasts.
	/// </summary>
	IEnumerator Drink() {
		if (wine.enabled) {
			wine.enabled = false;
			yield return new WaitForSeconds(0.5f);
			wine.audio.Play();
			busy = false;
			bothArms = false;
			points -= 5;
			int reply = Random.Range(1, 5);
			StopCoroutine("StopText");
			StartCoroutine("StopText", 5);
			if (reply == 1) {
				voice.text = "You're an alcoholic just like your lousy father!";
			}
			if (reply == 2) {
				voice.text = "Go to the store and buy me more right now!";
			}
			if (reply == 3) {
				voice.text = "Get your own!";
			}
			if (reply == 4) {
				voice.text = "I hate you!";
			}
			theCam.GetComponent<MotionBlur>().enabled = true;
			Reset();
			yield return new WaitForSeconds(10.0f);
			theCam.GetComponent<MotionBlur>().enabled = false;
		}
	}
	
	/// <summary>
	/// Loads the Receive level only at 1000 points or more, the same threshold as the prompt and
	/// CheckActions.
	/// </summary>
	void Receive() {
		if (points >= 1000.0f) {
			Application.LoadLevel("Receive");
		}
	}

	/// <summary>
	/// Footsteps are unmuted above 0.2 speed while the player can move and muted at 0.1 or below.
	/// Between the two thresholds the mute state holds, like the walk animation.
	/// </summary>
	void CheckFloor() {
				if (controller.velocity.magnitude > 0.2f && canMove) {
						audio.mute = false;
				} else if (controller.velocity.magnitude <= 0.1f || !canMove) {
						audio.mute = true;
				}

				// The surface directly below picks the clip by object name: Grass, Concrete, or
				// clips[0] for anything else.
				if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
						if (hit.transform.name == "Grass") {
								audio.clip = clips [1];
						} else if (hit.transform.name == "Concrete") {
								audio.clip = clips [2];
						} else if (hit.transform.name != "Concrete" && hit.transform.name != "Grass") {
								audio.clip = clips [0];
						}
		
				}
		
				// Birdsong is audible on any outdoor clip. Its volume drops to 0 while the main
				// camera is disabled during flashbacks.
				if (audio.clip != clips [0]) {
						birds.mute = false;
				} else {
						birds.mute = true;
				}
		
				if (theCam.camera.enabled) {
						birds.volume = 1.0f;
				} else {
						birds.volume = 0;
				}
		
				if (!audio.isPlaying) {
						audio.Play ();
				}
		}
	
	/// <summary>
	/// Waits 0.5 s, resets, then speaks one of four lines, since Random.Range(1, 5) yields 1 to 4.
	/// </summary>
	IEnumerator Bill() {
		yield return new WaitForSeconds(0.5f);
		Reset();
		int reply = Random.Range(1, 5);
		StopCoroutine("StopText");
		StartCoroutine("StopText", 5);
		if (reply == 1) {
			voice.text = "Go make yourself useful and go pay it.";
		} 
		if (reply == 2) {
			voice.text = "Take care of that bill.";
		} 
		if (reply == 3) {
			voice.text = "Just pay it.";
		} 
		if (reply == 4) {
			voice.text = "Don't make a big deal out of it.";
		}
	}
	
	/// <summary>
	/// Carries the vacuum for 10.7 s at speed 2 with the arm at -70, then awards 100 points.
	/// </summary>
	IEnumerator Vacuum() {
		vacuum.transform.parent = transform;
		vacuum.GetComponentInChildren<AudioSource>().Play();
		vacuum.transform.localPosition = new Vector3(0.26f, -1f, 1.378f);
		vacuum.transform.localRotation = Quaternion.identity;
		busy = true;
		speed = 2.0f;
		isCarrying = true;
		bothArms = false;
		actionAngle = -70.0f;
		yield return new WaitForSeconds(10.7f);
		speed = 6.0f;
		vacuum.transform.parent = null;
		Reset();
		points += 100.0f;		
		// A vacuum dropped at a height between 0.5 and 5.25 is moved to a fixed spot with yaw 90;
		// outside that range it stays where it was released.
		if (vacuum.transform.position.y > 0.5f) {
		if (vacuum.transform.position.y < 5.25f) {
				vacuum.transform.position = new Vector3(-14.0f, 0.28f, -29.0f);
				vacuum.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
		}
	}
	
	}
	
	/// <summary>
	/// Flashback: the main camera and lights are switched off while the Cheat scene is loaded
	/// additively, and restored after 5 s. This is the only flashback that enables the gun
	/// collider, so the gun becomes reachable only after it.
	/// </summary>
	IEnumerator Cheat() {
		canMove = false;
		theCam.camera.enabled = false;
		lights.SetActive(false);
		Application.LoadLevelAdditive("Cheat");
		yield return new WaitForSeconds(5.0f);
		gunCol.collider.enabled = true;
		leave.collider.enabled = true;
		lights.SetActive(true);
		theCam.camera.enabled = true;
		Reset();
	}
	
	/// <summary>
	/// Trophy, Jealous, Berate and Beat follow the same 5 s flashback pattern; each one enables the
	/// leave trigger.
	/// </summary>
	IEnumerator Trophy() {
		canMove = false;
		theCam.camera.enabled = false;
		lights.SetActive(false);
		Application.LoadLevelAdditive("Trophy");
		leave.collider.enabled = true;
		yield return new WaitForSeconds(5.0f);
		lights.SetActive(true);
		theCam.camera.enabled = true;
		Reset();
	}
	IEnumerator Jealous() {
		canMove = false;
		theCam.camera.enabled = false;
		lights.SetActive(false);
		leave.collider.enabled = true;
		Application.LoadLevelAdditive("Jealous");
		yield return new WaitForSeconds(5.0f);
		lights.SetActive(true);
		theCam.camera.enabled = true;
		Reset();
	}
	
	IEnumerator Berate() {
		canMove = false;
		theCam.camera.enabled = false;
		lights.SetActive(false);
		leave.collider.enabled = true;
		Application.LoadLevelAdditive("Berate");
		yield return new WaitForSeconds(5.0f);
		lights.SetActive(true);
		theCam.camera.enabled = true;
		Reset();
	}

	IEnumerator Beat() {
		canMove = false;
		theCam.camera.enabled = false;
		lights.SetActive(false);
		leave.collider.enabled = true;
		Application.LoadLevelAdditive("Beat");
		yield return new WaitForSeconds(5.0f);
		lights.SetActive(true);
		theCam.camera.enabled = true;
		Reset();
	}
}
