// The host's scenes and asset table: what the engine's scene files and loader would give. Objects are
// named as the scripts look them up; serialized fields are set as the loader would set them.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// These names serve both as the player marker texture paths and as the avatar list given to
	/// the character picker.
	/// </summary>
	public static readonly string[] Avatars = { "player", "player_red", "player_blue" };

	// Where the AR scene's two creatures stand on the screen.
	public static readonly Vector3 OpponentPoint = new Vector3(560f, 320f, 10f);
	public static readonly Vector3 MyMonsterPoint = new Vector3(240f, 260f, 5f);

	// Prefabs and blank placeholder textures (the art is missing).
	public static void AddAssets() {
		// Each MonsterRef value gets a prefab at Monsters/<Name>, tagged Monster, with a
		// controller, an animator and an 80-radius collider, plus a blank marker texture named
		// Marker_<Name>.
		foreach (MonsterRef kind in System.Enum.GetValues(typeof(MonsterRef))) {
			string name = Monster.GetMonsterByRef(kind).Name;
			GameObject prefab = Make(name, null, "Monster");
			prefab.AddComponent<MonsterController>();
			prefab.AddComponent<Animator>();
			prefab.AddComponent<SphereCollider>().radius = 80f;
			// Add takes the prefab out of the live scene, so only copies made from it run.
			Resources.Add("Monsters/" + name, prefab);
			Resources.Add("Markers/Mobs/Marker_" + name, Blank("Marker_" + name));
		}
		foreach (string avatar in Avatars) {
			Resources.Add("Markers/Player/" + avatar, Blank(avatar));
		}
		Resources.Add("Markers/Mobs/Marker_Question", Blank("Marker_Question"));
		Resources.Add("Markers/Items/Marker_Potion", Blank("Marker_Potion"));

		// The widget's children have to exist before Resources.Add at the end, which detaches the
		// whole hierarchy as it stands then.
		GameObject widget = Make("Monster Widget");
		Set(widget.AddComponent<MonsterWidget>(),
			"labelName", Label("Label Name", "", widget),
			"labelLevel", Label("Label Level", "", widget),
			"labelHP", Label("Label HP", "", widget),
			"starImage", Make("Star", widget).AddComponent<Image>(),
			"spriteOnTeam", Sprite("Star On"),
			"spriteOffTeam", Sprite("Star Off"),
			"buttonPotion", Label("Button Potion", "Potion", widget).gameObject,
			"mobIcon", Make("Icon", widget).AddComponent<Image>());
		// No field holds this button; it is only a child named Button View.
		Label("Button View", "View", widget);
		Resources.Add("Prefabs/Monster Widget", widget);
	}

	/// <summary>
	/// Engine.Frame calls this after destroying the old scene's roots; a name with no case builds
	/// nothing, leaving only kept objects.
	/// </summary>
	public static void Build(string scene) {
		switch (scene) {
			case "Splash":
				Make("Splash").AddComponent<SplashScreenScript>().AdScenes = new[] { "Main Menu" };
				// The main camera is built here and in the AR scene only.
				MainCamera();
				Make("Store Manager").AddComponent<StoreManager>().PurchaseSKUs = new[] { "monstersar_removeads" };
				break;
			case "Main Menu":
				// Button Start is a root label handed to the manager as its game object.
				Set(Make("Pre Game Manager").AddComponent<PreGameManager>(), "buttonStart", Label("Button Start", "Start", null).gameObject);
				GameObject picker = Make("Char Picker");
				CharPickerWidget widget = picker.AddComponent<CharPickerWidget>();
				widget.Avatars = Avatars;
				// The avatar icon is an Image on the picker object itself.
				Set(widget, "avatarIcon", picker.AddComponent<Image>());
				Make("Audio - Select").AddComponent<AudioSource>();
				break;
			case "Map":
				GameObject map = Make("Map");
				OnlineMaps onlineMaps = map.AddComponent<OnlineMaps>();
				map.AddComponent<OnlineMapsLocationService>();
				GameObject controller = Make("Map Controller");
				// MapController and MapUIManager share one object; the map field gets the
				// OnlineMaps component, not its object.
				Set(controller.AddComponent<MapController>(), "map", onlineMaps);
				GameObject panelFoundItem = Make("Panel Found Item");
				GameObject panelTooFar = Make("Panel Too Far");
				Set(controller.AddComponent<MapUIManager>(),
					"panelFoundItem", panelFoundItem,
					"panelTooFar", panelTooFar,
					"labelFoundItem", Label("Label Found Item", "", panelFoundItem),
					"labelSummonButton", Label("Label Summon", "", panelTooFar));
				Label("Label Too Far", "Too far away", panelTooFar);
				MonsterManager monsterManager = Make("Monster Manager").AddComponent<MonsterManager>();
				// Seven of the ten MonsterRef values can spawn; Kuma, Azumon and Thumper are left
				// out of the table.
				monsterManager.SpawnTable = new[] { MonsterRef.Slime, MonsterRef.Pinea, MonsterRef.Fungling, MonsterRef.Frogda, MonsterRef.Blinky, MonsterRef.Lampor, MonsterRef.Aquadino };
				monsterManager.ItemTable = new[] { ItemRef.Potion, ItemRef.Summon };
				Make("Unity Ad Manager").AddComponent<UnityAdManager>();
				Label("Button Remove Ads", "Remove Ads", null);
				Label("Button Restore", "Restore", null);
				Make("Sound - Item").AddComponent<AudioSource>();
				break;
			case "AR Scene":
				BuildARScene();
				break;
			case "Monster List":
				Set(Make("Monster List").AddComponent<MonsterList>(),
					"monsterWidget", Resources.Load("Prefabs/Monster Widget"),
					"contentArea", Make("Content").transform);
				Make("Sound - Heal").AddComponent<AudioSource>();
				break;
			case "Options":
				Set(Make("Options Manager").AddComponent<OptionsManager>(), "labelAudio", Label("Label Audio", "", null));
				break;
			case "Reset":
				Make("Reset").AddComponent<ResetPlayerPrefs>();
				break;
		}
	}

	/// <summary>
	/// Builds the battle scene: spawn points at the fixed screen positions above, the game
	/// manager's effects and sounds, the overlay panels, and a camera turned by a gyro proxy.
	/// </summary>
	static void BuildARScene() {
		GameObject gameManagerObject = Make("Game Manager");
		GameManager gameManager = gameManagerObject.AddComponent<GameManager>();
		UIManager uiManager = gameManagerObject.AddComponent<UIManager>();
		GameObject opponentPoint = Make("Monster Spawn Point");
		opponentPoint.transform.position = OpponentPoint;
		GameObject myMonsterPoint = Make("My Monster Spawn Point");
		myMonsterPoint.transform.position = MyMonsterPoint;
		GameObject radial = Make("Radial");
		radial.AddComponent<Image>();
		GameObject hearts = Make("Particle Hearts");
		// Inactive from the start, so Engine.Frame runs none of its scripts until something
		// activates it.
		hearts.SetActive(false);
		Set(gameManager,
			"monsterSpawnPoint", opponentPoint.transform,
			"myMonsterSpawnPoint", myMonsterPoint.transform,
			"radial", radial.AddComponent<Radial>(),
			"particleAppearMob", Make("Particle Appear Mob").AddComponent<ParticleSystem>(),
			"particleAppearMine", Make("Particle Appear Mine").AddComponent<ParticleSystem>(),
			"particleHearts", hearts,
			"audioHitOpponent", Make("Sound - Hit Opponent").AddComponent<AudioSource>(),
			"audioHitMine", Make("Sound - Hit Mine").AddComponent<AudioSource>(),
			"particleHitMob", Make("Particle Hit Mob").AddComponent<ParticleSystem>(),
			"particleHitMine", Make("Particle Hit Mine").AddComponent<ParticleSystem>());
		GameObject hud = Make("HUD Message");
		hud.AddComponent<TextMeshProUGUI>();
		hud.AddComponent<HUDMessage>();
		Label("Label Opponent", "", null);
		Label("Label My Monster", "", null);
		Make("Sound - Victory").AddComponent<AudioSource>();
		Make("Sound - Crash").AddComponent<AudioSource>();
		Make("Sound - Heal").AddComponent<AudioSource>();
		// Tagged Player; its Renderer is what Host.Show checks for a device camera texture, and
		// ARCameraController goes on the same object below.
		GameObject plane = Make("AR Plane", null, "Player");
		plane.AddComponent<Renderer>();
		GameObject panelSuccess = Make("Panel Success");
		GameObject panelTamed = Make("Panel Tamed");
		GameObject panelGameOver = Make("Panel Game Over");
		Label("Label Game Over", "Game Over", panelGameOver);
		// The sliders are public fields and set directly; the private serialized fields go through
		// Set.
		uiManager.SliderHealthOpponent = Make("Slider Health Opponent").AddComponent<Slider>();
		uiManager.SliderHealthMine = Make("Slider Health Mine").AddComponent<Slider>();
		Set(uiManager,
			"panelSuccess", panelSuccess,
			"panelTamed", panelTamed,
			"panelGameOver", panelGameOver,
			"labelSuccess", Label("Label Success", "", panelSuccess),
			"labelTamed", Label("Label Tamed", "", panelTamed),
			"labelPotions", Label("Label Potions", "", null),
			"arCamera", plane.AddComponent<ARCameraController>());
		GameObject proxy = Make("Gyro Proxy");
		proxy.AddComponent<RotateWithDevice>();
		// The proxy carries RotateWithDevice and the camera follows it through RotateViaProxy.
		MainCamera().AddComponent<RotateViaProxy>().rotateTarget = proxy;
	}

	static GameObject MainCamera() {
		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(400f, 300f, -10f);
		camera.AddComponent<Camera>();
		CameraFade fade = camera.AddComponent<CameraFade>();
		fade.FillColour = new Color(0f, 0f, 0f, 1f);
		fade.FadeInDuration = 2;
		return camera;
	}

	/// <summary>
	/// Objects sit at the scene root unless a parent is given; the scene loader destroys roots,
	/// taking their children with them, and false keeps the local transform values.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, string tag = "Untagged") {
		GameObject made = new GameObject(name);
		made.tag = tag;
		made.transform.SetParent(parent ? parent.transform : null, false);
		return made;
	}

	/// <summary>
	/// Returns the label, not its object; callers use .gameObject where a field wants the object.
	/// </summary>
	static TextMeshProUGUI Label(string name, string text, GameObject parent) {
		TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Every placeholder is a 64 by 64 texture, named so show and the marker list print it.
	/// </summary>
	static Texture2D Blank(string name) {
		return new Texture2D(64, 64) { name = name };
	}

	static Sprite Sprite(string name) {
		// The sprite covers the whole 64 by 64 texture with its pivot at the centre.
		Sprite sprite = UnityEngine.Sprite.Create(Blank(name), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	// Sets serialized fields by name, as the engine's loader does.
	static void Set(object target, params object[] fields) {
		// fields holds name, value pairs, e.g. Set(m, "a", 1, "b", 2) sets a to 1 and b to 2; a
		// name the target's type lacks gives a null field, so SetValue throws.
		for (int i = 0; i < fields.Length; i += 2) {
			target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
		}
	}
}
