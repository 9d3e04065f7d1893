using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host, as the player does.
public class Game {
	public readonly string Folder;
	public readonly Host Host;

	public Game(string folder = null) {
		Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid());
		Host = new Host(Folder);
	}

	// A first start: through the splash with Kuma, onto the map at a GPS position, spawns drawn.
	// Game time runs ten times faster until a scene's CameraFade sets it back.
	public static Game OnMap() {
		Game game = new Game();
		Time.timeScale = 10f;
		game.Play("wait 0.7", "click \"Pre Game Manager\" ChooseMonster 7", "click \"Pre Game Manager\" StartButtonClicked", "gps 13.4 52.52", "wait 0.6");
		return game;
	}

	// The battle against the given kind, once the map has run and my creature is in.
	public static Game InBattle(MonsterRef kind) {
		Game game = OnMap();
		PlayerPrefs.SetInt("MonsterToSpawn", (int)kind);
		game.Play("load \"AR Scene\"", "wait 1.1");
		return game;
	}

	public void Play(params string[] commands) {
		foreach (string command in commands) {
			Host.Run(command);
		}
	}

	// Runs frames until the condition holds; fails after the given seconds.
	public void Until(Func<bool> condition, double seconds) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition()) {
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
			Host.Wait(0.05);
		}
	}

	public string Scene {
		get { return Application.loadedLevelName; }
	}

	public string Show() {
		return Host.Show();
	}

	public MonsterManager Manager {
		get { return GameObject.Find("Monster Manager").GetComponent<MonsterManager>(); }
	}

	public MonsterController Creature(bool mine) {
		return Object.FindObjectsOfType(typeof(MonsterController)).Cast<MonsterController>().Last(c => c.Mine == mine);
	}

	public string[] SavedMobs {
		get { return File.ReadAllLines(Path.Combine(Folder, "Player1_tamedmonsters.ini")); }
	}

	public string[] SavedItems {
		get { return File.ReadAllLines(Path.Combine(Folder, "Player1_items.ini")); }
	}

	public static bool Playing(string sound) {
		return GameObject.Find(sound).GetComponent<AudioSource>().isPlaying;
	}
}
