// The start: the host's part and no more. It builds the house that ManController expects, loads it
// and plays it from commands read one a line, printing what changed after each frame.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host side of the scene. It creates every named object that ManController is handed or finds.
/// It then turns each text command into input state and Engine frames, and prints only the status
/// lines that changed since the last frame.
/// </summary>
public class House
{
	public ManController man;
	public SmoothCameraWithBumper cam;
	public bool over;
	GUIText score, prompt;
	/// <summary>
	/// inside is the trigger he is taken to be standing in. entered records whether OnTriggerEnter
	/// was already sent for it, so that later frames send OnTriggerStay instead.
	/// </summary>
	GameObject inside;
	bool entered;
	/// <summary>
	/// These are the last six status lines printed, slot for slot with the array built in Frame.
	/// They start null, so the first frame prints all six.
	/// </summary>
	string[] shown = new string[6];

	/// <summary>
	/// An object made inactive stays in Engine.objects, but GameObject.Find skips it, as it skips
	/// anything under an inactive parent.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

	static Renderer Prop(string name, Transform parent, bool shown)
	{
		Renderer r = Add<Renderer>(name, parent);
		r.enabled = shown;
		r.gameObject.AddComponent<AudioSource>();
		return r;
	}

	static GameObject Trigger(string name, string tag = "Untagged")
	{
		Collider c = Add<Collider>(name);
		c.isTrigger = true;
		c.gameObject.tag = tag;
		return c.gameObject;
	}

	/// <summary>
	/// Each box is a solid block 10 wide in x, centred on x 0. Floor, Grass and Concrete have their
	/// tops at y 0 and cover z -5 to 5, 5 to 15 and 15 to 25, so walking forward crosses the three
	/// surfaces in turn and runs out past z 25. The Wall covers z -4.2 to -3.8 and y -1 to 5,
	/// behind his start.
	/// </summary>
	static void Box(string name, float y, float z, float height, float depth)
	{
		Transform t = Add<Collider>(name).transform;
		t.position = new Vector3(0, y, z);
		t.localScale = new Vector3(10, height, depth);
	}

	public House(bool editor)
	{
		// Engine keeps its objects, coroutines, requests and frame count in static fields, so each
		// new House clears them first and starts at time 0.
		Engine.Clear();
		Application.isEditor = editor;
		Box("Floor", -0.5f, 0, 1, 10);
		Box("Grass", -0.5f, 10, 1, 10);
		Box("Concrete", -0.5f, 20, 1, 10);
		Box("Wall", 2, -4, 6, 0.4f);
		foreach (string n in "MowLawn Garbage CarWork LeaveTrigger Laptop CookFood Dishes Sit Drink Receive Bill Vacuum Trophy Berate Jealous Cheat Beat".Split()) { Trigger(n, "Interact"); }
		foreach (string n in "ReturnGarbage ReturnPlate Block Kill".Split()) { Trigger(n); }
		Make("MowerBoxes");
		Prop("Wrench", null, false);
		score = Add<GUIText>("ScoreKeeper");
		prompt = Add<GUIText>("InteractText");
		Add<AudioSource>("Birds");
		foreach (string n in new[] { "", "2" }) {
			ButtonDoor toilet = Add<ButtonDoor>("ToiletThing" + n);
			toilet.door = Trigger("ToiletUp" + n, "Interact");
			toilet.gameObject.AddComponent<AudioSource>();
		}

		GameObject him = Make("Man");
		him.transform.position = new Vector3(0, 1.2f, 0);
		// With a center y of -0.2 and the controller's height of 2, standing on a top at y 0 puts
		// him at 0 + 0.2 + 1 = 1.2. That is his starting height, so he does not drop on the first
		// frame.
		him.AddComponent<CharacterController>().center = new Vector3(0, -0.2f, 0);
		him.AddComponent<AudioSource>();
		him.AddComponent<MouseLook>();
		him.AddComponent<LookAtCameraYonly>().enabled = false;
		man = him.AddComponent<ManController>();
		man.clips = "indoor grass concrete".Split().Select(n => new AudioClip { name = n }).ToArray();
		man.armsAndLegs = Enumerable.Range(0, 5).Select(i => Add<Animation>("Limb" + i, him.transform).transform).ToArray();
		GameObject eye = Make("Camera", him.transform);
		// Camera.main looks for this tag on an active object that has an enabled Camera.
		eye.tag = "MainCamera";
		eye.AddComponent<Camera>();
		eye.AddComponent<MouseLook>();
		eye.AddComponent<Vignetting>().enabled = false;
		eye.AddComponent<NoiseEffect>().enabled = false;
		eye.AddComponent<MotionBlur>().enabled = false;
		cam = eye.AddComponent<SmoothCameraWithBumper>();
		cam.target = him.transform;
		man.bag = Prop("Bag", him.transform, false);
		// This Find runs while the Garbage trigger is still active; once that trigger is hidden,
		// Find would return null.
		man.bag.gameObject.AddComponent<ButtonDoor>().door = GameObject.Find("Garbage");
		man.plate = Prop("Plate", him.transform, false);
		man.spatula = Prop("Spatula", him.transform, false);
		GameObject holder = Make("Holster", him.transform);
		holder.AddComponent<Animation>();
		man.gun = Prop("Pistol", holder.transform, false);
		Add<vp_MuzzleFlash>("MuzzleFlash", holder.transform);

		GameObject wife = Make("Wife");
		wife.transform.position = new Vector3(3, 0, 3);
		wife.AddComponent<Animation>();
		man.pieces = new[] { Make("Fallen", wife.transform, false), Make("Body", wife.transform), Make("Legs", wife.transform) };
		man.wifeHead = Add<Animation>("Head", wife.transform);
		man.wifeHead.transform.localPosition = new Vector3(0, 1.66f, 0);
		man.wifeHead.gameObject.AddComponent<LookAtCameraYonly>().enabled = false;
		man.voice = Add<TextMesh>("Voice", wife.transform);
		man.audioSores = Add<AudioSource>("Her voice", wife.transform);

		man.quitText = Make("QuitText", null, false);
		man.lawnMower = Make("LawnMower");
		man.lawnMower.transform.position = new Vector3(5, 0, 5);
		man.killBlocks = Make("KillBlocks", null, false);
		man.garbageDrop = Make("GarbageDrop", null, false);
		man.bag2 = Prop("BagOutside", null, false);
		man.typing = Add<AudioSource>("Typing");
		man.typing.mute = true;
		man.cookFood = Prop("Food", null, false);
		man.cookFood.gameObject.SetActive(false);
		man.bubbles = Make("Bubbles", null, false);
		man.wine = Prop("Wine", null, true);
		man.revolver = Prop("Revolver", null, true);
		man.grassParticles = Make("GrassParticles", null, false);
		Add<AudioSource>("Mower sound", man.grassParticles.transform);
		man.vacuum = Make("VacuumCleaner");
		man.vacuum.transform.position = new Vector3(-14, 0.28f, -29);
		Add<AudioSource>("Vacuum sound", man.vacuum.transform);
		man.lights = Make("Lights");
		man.gunCol = Trigger("Gun", "Interact");
		// Awake reaches every script only after all objects exist, so name lookups made in Awake
		// find them.
		Engine.Load();
	}

	/// <summary>
	/// Only key, click, button and wait run frames. Axis values persist until they are set again,
	/// while keys, buttons and the click last one frame because Engine.Frame clears them. enter and
	/// exit only choose the trigger; its message goes out on the next frame.
	/// </summary>
	public void Do(string line)
	{
		// The limit of two parts keeps "axis Vertical 1" as the argument "Vertical 1".
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "enter":
			Leave();
			// This searches Engine.objects directly, so an inactive trigger can be chosen; it
			// sends nothing until it is active.
			inside = Engine.objects.Find(g => g.name == arg && g.collider != null && g.collider.isTrigger);
			if (inside == null) { Console.WriteLine("no trigger " + arg); }
			break;
		case "exit":
			Leave();
			inside = null;
			break;
		case "key":
			Input.keys.Add(Enum.Parse<KeyCode>(arg));
			Frame();
			break;
		case "click":
			Input.click = true;
			Frame();
			break;
		case "button":
			Input.buttons.Add(arg);
			Frame();
			break;
		case "axis":
			int space = arg.LastIndexOf(' ');
			Input.axes[arg.Substring(0, space)] = float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture);
			break;
		case "wait":
			// The frame count is the seconds divided by 0.02 and rounded, so "wait 0.46" runs 23
			// frames. The loop stops early once a quit or a full level load has been seen.
			for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Time.deltaTime); i > 0 && !over; i--) { Frame(); }
			Console.WriteLine(Stamp() + "position: " + man.transform.position);
			break;
		case "":
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}

	void Leave()
	{
		// OnTriggerExit goes out only if OnTriggerEnter did.
		if (entered) { man.gameObject.SendMessage("OnTriggerExit", inside.collider); }
		entered = false;
	}

	static string Stamp() => Time.time.ToString("[0.00] ", CultureInfo.InvariantCulture);

	void Frame()
	{
		Engine.Frame(() => {
			// When the trigger is hidden or its collider is turned off, entered drops to false
			// without any OnTriggerExit. If the trigger opens again, it sends OnTriggerEnter
			// again.
			bool open = inside != null && inside.activeInHierarchy && inside.collider.enabled;
			if (open) { man.gameObject.SendMessage(entered ? "OnTriggerStay" : "OnTriggerEnter", inside.collider); }
			entered = open;
		});
		AudioSource steps = man.GetComponent<AudioSource>();
		string[] now = {
			"score: " + score.text,
			"prompt: " + prompt.text,
			"she says: " + man.voice.text,
			"footsteps: " + steps.clip?.name + (steps.mute ? " (muted)" : ""),
			"view: " + (cam.firstPersonView ? "first person" : "third person"),
			"quit prompt: " + (man.quitText.activeSelf ? "shown" : "hidden"),
		};
		for (int i = 0; i < now.Length; i++) {
			if (now[i] != shown[i]) { Console.WriteLine(Stamp() + now[i]); }
		}
		shown = now;
		foreach (string asked in Application.asked) {
			Console.WriteLine(Stamp() + asked);
			// Only a quit or a level load that is not additive ends the run; additive loads are
			// only printed.
			over |= asked == "quit" || !asked.EndsWith("(additive)");
		}
		// Clearing stops the same request from being printed or counted again on the next frame.
		Application.asked.Clear();
	}

	static void Main(string[] args)
	{
		House house = new House(args.Contains("--editor"));
		string line;
		while (!house.over && (line = Console.ReadLine()) != null) { house.Do(line); }
	}
}
