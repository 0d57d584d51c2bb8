// The start: it does Unity's part for the game. It builds what the scene and its prefabs would hold,
// runs the frames, turns typed commands into mouse and keyboard, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

public static class Game {
	/// <summary>
	/// Prefabs shared by every scene load. BuildScene builds them only while hud is null, so a
	/// reloaded scene reuses the same objects. New clears hud after Engine.Reset has forgotten the
	/// old prefabs, which makes the next load build them again.
	/// </summary>
	static GameObject hud, loseUI, winUI, firstScreen, friendsScreen, hand, success, failed, missed, popup, linePerson, npcPerson;
	static List<NPCAttribute> attributes;

	/// <summary>A fresh engine, as a new start of the program, with the scene loaded and its first frames run.</summary>
	public static void New (int seed) {
		// Reset runs first so that the seed, the statics and the scene below all start from an
		// empty engine.
		Engine.Reset();
		UnityEngine.Random.InitState(seed);
		// These are statics outside any object, so Engine.Reset does not touch them; without these
		// lines one run's high score and wave count would carry into the next.
		GameManager.HighScore = 0;
		NPC.friendsWaving = 0;
		hud = null;
		// Build index 0 runs BuildScene. LoadScene is called outside a frame, so it loads at once,
		// and Awake runs on the new objects before Wait begins.
		SceneManager.buildSettings = new List<Action> { BuildScene };
		SceneManager.LoadScene(0);
		// 0.1 s at 30 frames a second is Math.Round(3.0) = 3 frames, which runs Start and the
		// first Updates.
		Wait(0.1f);
	}

	public static void Wait (float seconds) {
		// Fractions round to the nearest whole frame, so "wait 1" runs 30 frames and "wait 0.01"
		// runs Math.Round(0.3) = 0. A negative time runs none.
		for (int i = 0; i < Math.Round(seconds / Engine.frameTime); i++) {
			Engine.Frame();
		}
	}

	/// <summary>Runs one command (click, hold, release, key K, look D, wait S) and returns the screen.</summary>
	public static string Do (string command) {
		// With a count of 2, everything after the first word stays as one argument. For example, "
		// look -12.5 " gives ["look", "-12.5"].
		string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1] : "";
		// An empty or blank command becomes "" and gets the help text.
		switch (words.Length > 0 ? words[0] : "") {
			case "click":
				// The press frame is the one where GetButtonDown is true. Input.EndFrame then
				// clears it, and the release is seen in the first of the two frames below.
				Input.PressButton();
				Engine.Frame();
				Input.ReleaseButton();
				break;
			case "hold":
				// The press lasts for one frame only; a later "release" gives the matching
				// button-up.
				Input.PressButton();
				break;
			case "release":
				Input.ReleaseButton();
				break;
			// Parsing ignores case, so "key r" and "key R" both give KeyCode.R. A name that does
			// not parse falls to the help text.
			case "key" when Enum.TryParse(argument, true, out KeyCode key):
				Input.PressKey(key);
				break;
			// The invariant culture makes "1.5" read the same under any locale. The mouse movement
			// lasts for the next frame only.
			case "look" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float degrees):
				Input.MoveMouse(degrees);
				break;
			// Unlike the other commands, this returns straight after its frames, with no two extra
			// frames.
			case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
				Wait(seconds);
				return Show();
			default:
				return "? commands: click, hold, release, key R, look D, wait S";
		}
		// The input's frame, and one more so that a scene it reloads has started.
		Engine.Frame();
		Engine.Frame();
		return Show();
	}

	/// <summary>What the screen shows: texts, sky and music, sounds since last time, Confidence, people in view.</summary>
	public static string Show () {
		List<string> lines = new List<string>();
		// A label counts only if it has text, is not shrunk to 5% or less, and its position lies
		// within half the screen's width and height of the centre. A rising indicator drops out
		// once it passes the top edge.
		IEnumerable<string> texts = Engine.SceneObjects().Select(go => go.GetComponent<Text>())
			.Where(t => t != null && t.text != "" && t.transform.lossyScale.x > 0.05f && Math.Abs(t.transform.position.x) <= UnityEngine.Screen.width / 2 && Math.Abs(t.transform.position.y) <= UnityEngine.Screen.height / 2)
			.Select(t => t.name + " \"" + t.text + "\"" + (t.color == Color.blue ? " (blue)" : t.color == Color.green ? " (green)" : t.color == Color.red ? " (red)" : ""));
		lines.Add("screen: " + string.Join(" | ", texts));
		SongChanger mood = UnityEngine.Object.FindObjectOfType<SongChanger>();
		// The track shown is the sad one whenever the happy source is muted. A missing skybox
		// material prints as an empty name.
		lines.Add("sky: " + mood.GetComponent<Skybox>().material?.name + ", music: " + (mood.happy.mute ? mood.sad : mood.happy).clip.name + ", blur " + (mood.GetComponent<MotionBlur>().enabled ? "on" : "off"));
		lines.Add("sounds: " + string.Join(", ", AudioSource.played));
		// Clearing here makes each call report only the sounds since the previous call.
		AudioSource.played.Clear();
		lines.Add("confidence: " + GameManager.instance.Confidence.ToString("F2", CultureInfo.InvariantCulture));
		Transform eye = Camera.main.transform;
		LookToHighlight aim = eye.GetComponent<LookToHighlight>();
		// A person is listed if any one of their renderers is visible.
		foreach (Person person in People().Where(p => p.GetComponentsInChildren<Renderer>().Any(r => r.isVisible))) {
			Vector3 at = person.transform.position - eye.position;
			NPC npc = person.GetComponent<NPC>();
			// The arm is left out of the looks; its scale shows whether it is raised.
			string looks = string.Join(", ", person.GetComponentsInChildren<Renderer>().Where(r => r.gameObject != person.arm).Select(r => r.name + " (" + r.sharedMaterial?.name + ")"));
			// The distance is horizontal, so height differences are ignored.
			lines.Add(string.Format(CultureInfo.InvariantCulture, "person at {0:F0} deg, {1:F1} m: {2}{3}{4}", Bearing(person.transform.position), new Vector3(at.x, 0, at.z).magnitude, looks,
				npc != null && person.GetComponent<Collider>().enabled ? "; waving" : "", npc != null && aim.highlightedObject == npc ? "; highlighted" : ""));
		}
		return string.Join(Environment.NewLine, lines);
	}

	/// <summary>The people in the scene: the line-up and passers-by.</summary>
	public static List<Person> People () {
		return Engine.SceneObjects().Select(go => go.GetComponent<Person>()).Where(p => p != null).ToList();
	}

	/// <summary>Degrees from the centre of the view to the point, right positive.</summary>
	public static float Bearing (Vector3 position) {
		// This takes the offset into camera space. Atan2(x, z) then gives 0 for straight ahead and
		// 90 for directly right; for example, camera-space (1, 0, 1) gives 45.
		Vector3 at = Quaternion.Inverse(Camera.main.transform.rotation) * (position - Camera.main.transform.position);
		return (float)Math.Atan2(at.x, at.z) * Mathf.Rad2Deg;
	}

	static void BuildScene () {
		// BuildScene runs on every scene load, and the prefabs are shared between loads.
		if (hud == null) {
			BuildPrefabs();
		}
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.spawnRadius = 15;
		manager.HUD = hud;
		manager.LoseUI = loseUI;
		manager.WinUI = winUI;
		manager.PrePregameUI = firstScreen;
		manager.PregameUI = friendsScreen;
		manager.PlayerHand = hand;
		manager.SuccessfulWaveIndicator = success;
		manager.FailedWaveIndicator = failed;
		manager.MissedWaveText = missed;
		manager.ScorePopup = popup;
		// Friends in the line-up come from the active Friend prefab. The spawner clones the
		// inactive Passer-by prefab.
		manager.personPrefab = linePerson.GetComponent<Person>();
		manager.Attributes = attributes;

		GameObject audio = new GameObject("AudioManager");
		AudioManager sounds = audio.AddComponent<AudioManager>();
		sounds.source = audio.AddComponent<AudioSource>();
		// Clip i is named after ClipType value i, which matches AudioManager's clips[(int)type]
		// lookup. So AudioManager.ClipType.success plays "success sound".
		sounds.clips = Enum.GetNames(typeof(AudioManager.ClipType)).Select(n => new AudioClip(n + " sound")).ToArray();

		SpawnManager spawner = new GameObject("SpawnManager").AddComponent<SpawnManager>();
		spawner.center = new GameObject("Square").transform;
		spawner.spawnPrefab = npcPerson.GetComponent<NPC>();
		spawner.cantWalkAngleMin = -10;
		spawner.cantWalkAngleMax = 10;

		GameObject player = new GameObject("Player");
		player.AddComponent<MainPlayer>();
		player.AddComponent<FirstPersonController>();
		GameObject eye = Child(player, "Main Camera", new Vector3(0, 1.6f, 0));
		// Show and Bearing reach this object through Camera.main, which in Unity finds the camera
		// tagged MainCamera.
		eye.tag = "MainCamera";
		eye.AddComponent<Camera>();
		eye.AddComponent<Skybox>();
		eye.AddComponent<MotionBlur>();
		LookToHighlight aim = eye.AddComponent<LookToHighlight>();
		aim.highlightIndicator = new GameObject("Highlight");
		aim.zoomBufferHeight = 0.5f;
		SongChanger mood = eye.AddComponent<SongChanger>();
		mood.happy = eye.AddComponent<AudioSource>();
		mood.happy.clip = new AudioClip("happy music");
		mood.sad = eye.AddComponent<AudioSource>();
		mood.sad.clip = new AudioClip("sad music");
		mood.light = Child(player, "Sun", Vector3.zero).AddComponent<Light>();
		mood.lightSkybox = new Material("light sky");
		mood.darkSkybox = new Material("dark sky");
		mood.ConfidenceThreshold = 2.5f;

		new GameObject("ResetGameManager").AddComponent<ResetGameManager>();
	}

	static void BuildPrefabs () {
		hud = Prefab("HUD", true);
		Label(hud, "Score", "", new Vector3(-350, 270, 0)).gameObject.AddComponent<ScoreText>();
		Label(hud, "High score", "", new Vector3(-250, 270, 0)).gameObject.AddComponent<HighScoreText>();
		Label(hud, "Level", "", new Vector3(330, 270, 0)).gameObject.AddComponent<LevelText>();
		// With a null name, Label puts the Text on the prefab itself. This screen starts with
		// empty text, and its TextRandomizer holds the three candidate lines.
		firstScreen = Label(Prefab("First screen", false), null, "", Vector3.zero).gameObject;
		firstScreen.AddComponent<TextRandomizer>().texts = new List<string> { "Somebody is waving. Is it a friend?", "Wave back at friends. Only friends.", "Crowds. Why did it have to be crowds?" };
		friendsScreen = Label(Prefab("Friends screen", false), null, "These are your friends. Click to start.", Vector3.zero).gameObject;
		winUI = Label(Prefab("Win screen", false), null, "You made it! Click for the next level.", Vector3.zero).gameObject;
		loseUI = Label(Prefab("Lose screen", false), null, "Too awkward. Click to try again.", Vector3.zero).gameObject;
		hand = Label(Prefab("Hand", true), null, "(your hand)", new Vector3(300, -220, 0)).gameObject;
		success = Label(Prefab("Success indicator", true), null, "Nice wave!", new Vector3(0, 100, 0)).gameObject;
		success.AddComponent<TranslateOnSpawn>().velocity = new Vector3(0, 150, 0);
		failed = Label(Prefab("Failed indicator", true), null, "Awkward...", new Vector3(0, 100, 0)).gameObject;
		failed.AddComponent<TranslateOnSpawn>().velocity = new Vector3(0, 150, 0);
		missed = Label(Prefab("Missed text", true), null, "You left a friend hanging!", new Vector3(0, -100, 0)).gameObject;
		missed.AddComponent<TextAnims>().MaxScale = Vector3.one;
		popup = Label(Prefab("Score popup", true), null, "", new Vector3(0, 150, 0)).gameObject;
		popup.AddComponent<TranslateOnSpawn>().velocity = new Vector3(0, 40, 0);

		Material grey = new Material("grey");
		// Each attribute is a prefab that holds its option parts; for example, Head has two
		// options and Skin has three.
		attributes = new List<NPCAttribute> {
			Attribute("Skin", new[] { "pale skin", "tan skin", "dark skin" }.Select(m => {
				GameObject part = Prefab(m, true);
				part.AddComponent<SetSkinColor>().skinColor = new Material(m);
				return part;
			})),
			Attribute("Hair colour", new[] { "blond hair", "red hair", "black hair" }.Select(m => {
				GameObject part = Prefab(m, true);
				part.AddComponent<SetHairColor>().hairColor = new Material(m);
				return part;
			})),
			Attribute("Head", new[] { "Round head", "Long head" }.Select(n => {
				GameObject part = Part(n, new Vector3(0, 1.7f, 0), new Vector3(0.3f, 0.35f, 0.3f), grey);
				part.tag = "Head";
				part.AddComponent<SkinColor>();
				GameObject nose = Part("Nose", new Vector3(0, 0, 0.15f), new Vector3(0.05f, 0.05f, 0.1f), grey);
				nose.AddComponent<InheritMaterial>();
				// Passing false keeps the nose's local offset of 0.15 forward of the head's
				// centre.
				nose.transform.SetParent(part.transform, false);
				return part;
			})),
			Attribute("Hair", new[] { "Short hair", "Long hair", "Bun" }.Select(n => {
				GameObject part = Part(n, new Vector3(0, 1.9f, 0), new Vector3(0.35f, 0.15f, 0.35f), grey);
				part.AddComponent<HairColor>();
				return part;
			})),
			Attribute("Shirt", new[] { "red", "green", "yellow" }.Select(c => Part(c + " shirt", new Vector3(0, 1.2f, 0), new Vector3(0.5f, 0.7f, 0.3f), new Material(c)))),
		};

		// The Friend prefab stays active and the Passer-by prefab inactive, and only the passer-by
		// gets NPC movement and a collider.
		linePerson = PersonPrefab("Friend", true);
		npcPerson = PersonPrefab("Passer-by", false);
		NPC npc = npcPerson.AddComponent<NPC>();
		npc.movementSpeed = 1.5f;
		Collider body = npcPerson.AddComponent<Collider>();
		body.size = new Vector3(0.8f, 4, 0.8f);
		// The 0.8 × 4 × 0.8 collider starts off. Show reports a passer-by as waving only while it
		// is enabled.
		body.enabled = false;
	}

	static GameObject Prefab (string name, bool active) {
		GameObject go = new GameObject(name).AsPrefab();
		go.SetActive(active);
		return go;
	}

	static GameObject Child (GameObject parent, string name, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		// Passing false keeps the given position relative to the parent rather than the world.
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A Text on the HUD; with no name it goes on the given object itself.</summary>
	static Text Label (GameObject on, string name, string text, Vector3 position) {
		GameObject go = name == null ? on : Child(on, name, position);
		// This repeats the position for the no-name case, where the Text sits on the given object
		// itself.
		go.transform.localPosition = position;
		Text label = go.AddComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Part (string name, Vector3 position, Vector3 size, Material material) {
		GameObject part = Prefab(name, true);
		part.transform.localPosition = position;
		Renderer renderer = part.AddComponent<Renderer>();
		renderer.size = size;
		renderer.sharedMaterial = material;
		return part;
	}

	static NPCAttribute Attribute (string name, IEnumerable<GameObject> parts) {
		NPCAttribute attribute = Prefab(name, true).AddComponent<NPCAttribute>();
		// ToList runs the lazy Select exactly once. Each part prefab is therefore built once,
		// rather than anew every time Parts is enumerated.
		attribute.Parts = parts.ToList();
		return attribute;
	}

	static GameObject PersonPrefab (string name, bool active) {
		GameObject go = Prefab(name, active);
		Person person = go.AddComponent<Person>();
		person.arm = Part("Arm", new Vector3(0.35f, 1.5f, 0), new Vector3(0.15f, 0.7f, 0.15f), new Material("skin"));
		person.arm.transform.SetParent(go.transform, false);
		// A zero scale hides the arm.
		person.arm.transform.localScale = Vector3.zero;
		return go;
	}
}
