/*
 * Battle checks driven through Game, which sends the host text commands such as touch, release,
 * wait, click and tilt, then reads live objects, the host's Show text and the saved creature file.
 * Each test reaches the AR battle scene from the map start. It then forces a case by setting
 * health, experience or the random seed on live objects. The save-file prefixes asserted here read
 * as kind, level, experience and health.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests {
	// Raw screen points on the two creatures, for touch.
	const string TouchMine = "touch 240 260";
	const string TouchOpponent = "touch 560 320";

	[Fact]
	public void Battle_HoldingMyCreatureAttacks_AndAWinGivesExperienceAndALevel() {
		Game game = Game.InBattle(MonsterRef.Frogda);
		Assert.Contains("Label Opponent: Frogda - Level 1", game.Show());
		Assert.Contains("Label My Monster: Kuma - Level 1", game.Show());
		TamedMonster kuma = game.Manager.Team[0];
		// 360 plus the 50 a win gives is 410, the total the victory text shows along with level 2.
		kuma.Exp = 360;
		MonsterController opponent = game.Creature(false);
		Time.timeScale = 10f;

		// A hold released this soon starts the attack but lands no hit.
		game.Play(TouchMine, "release", "wait 0.1");
		Assert.Equal(opponent.MaxHealth, opponent.Health);
		Assert.Equal("Attacking", GameObject.Find("HUD Message").GetComponent<TMPro.TextMeshProUGUI>().text);

		game.Play(TouchMine, "wait 0.15");
		Assert.Equal(opponent.MaxHealth - game.Creature(true).AttackPower, opponent.Health);
		// At 1 health the next landed hit wins; the leading release ends the hold left over from
		// the previous Play.
		opponent.Health = 1f;
		game.Play("release", TouchMine, "wait 0.15", "release");
		Assert.Contains("Label Success: Victory! EXP +50 (410/880) / Level 2 - Level up!", game.Show());
		Assert.Equal((2, 410), (kuma.Level, kuma.Exp));
		// Kuma, kind 7 as chosen at the splash, is saved at level 2 with 410 experience.
		Assert.StartsWith("7,2,410,", game.SavedMobs[0]);
		Assert.True(Game.Playing("Sound - Victory"));
		Assert.False(opponent);
	}

	[Fact]
	public void Tame_HoldingTheOpponent_FailsOrJoinsTheTeam() {
		Game game = Game.InBattle(MonsterRef.Frogda);
		Time.timeScale = 20f;
		// Each candidate seed is reseeded and drawn once: the first seed found gives a 0 to 99
		// roll above 75, the second one at or below 75.
		int failing = Enumerable.Range(0, 100).First(seed => { Random.InitState(seed); return Random.Range(0, 100) > 75; });
		int taming = Enumerable.Range(0, 100).First(seed => { Random.InitState(seed); return Random.Range(0, 100) <= 75; });

		game.Play(TouchOpponent);
		// Reseeding while the opponent is held makes the tame's roll the one probed above,
		// provided it is the next draw.
		Random.InitState(failing);
		game.Play("wait 0.35", "release");
		Assert.Contains("HUD Message: Taming failed", game.Show());
		Assert.Single(game.Manager.TamedMonsters);

		game.Play(TouchOpponent);
		Random.InitState(taming);
		game.Play("wait 0.35", "release");
		Assert.Contains("Label Tamed: Frogda - Level 1 tamed!", game.Show());
		Assert.True(GameObject.Find("Particle Hearts"));
		Assert.Equal(2, game.Manager.Team.Count);
		// The new creature is saved second: its kind's number, level 1, experience 0.
		Assert.Equal("3,1,0,", game.SavedMobs[1].Substring(0, 6));
	}

	[Fact]
	public void Defeat_SendsTheNextMemberIn_ThenGameOver_AndRetryOrARewardAdHeals() {
		Game game = Game.OnMap();
		game.Manager.AddTamedMonster(MonsterRef.Pinea, 1, 0, 1f);
		game.Manager.Team[0].Health = 1f;
		PlayerPrefs.SetInt("MonsterToSpawn", (int)MonsterRef.Slime);
		game.Play("load \"AR Scene\"");

		// Kuma has 1 health, so the Slime beats it and Pinea is sent in; Until counts real
		// seconds, not game time.
		game.Until(() => game.Show().Contains("Label My Monster: Pinea - Level 1"), 5);
		Assert.StartsWith("7,1,0,0,", game.SavedMobs[0]);
		game.Until(() => game.Show().Contains("Label Game Over: Game Over"), 5);
		Assert.True(Game.Playing("Sound - Crash"));

		game.Play("click \"Game Manager\" Retry");
		Assert.Equal(new[] { 119f, 101f }, game.Manager.Team.Select(m => m.Health));
		Assert.DoesNotContain("Game Over", game.Show());
		Assert.Equal(119f, game.Creature(true).Health);

		game.Manager.Team[1].Health = 5f;
		game.Play("click \"Unity Ad Manager\" ShowRewardAd");
		Assert.Equal(101f, game.Manager.Team[1].Health);
	}

	[Fact]
	public void Potion_HealsUpToMaxHealth_AndRunningAwayKeepsTheDamage() {
		Game game = Game.InBattle(MonsterRef.Frogda);
		MonsterController mine = game.Creature(true);
		mine.Health = 50f;
		game.Play("click \"Game Manager\" UseItem 0");
		// A potion adds 33: 50 becomes 83, leaving four potions.
		Assert.Equal(83f, mine.Health);
		Assert.Contains("Label Potions: Potion (4)", game.Show());
		Assert.True(Game.Playing("Sound - Heal"));
		mine.Health = 110f;
		game.Play("click \"Game Manager\" UseItem 0");
		// 110 plus 33 passes MaxHealth, so health stops at MaxHealth.
		Assert.Equal(mine.MaxHealth, mine.Health);

		game.Manager.ItemBag.Clear();
		mine.Health = 60f;
		WebCamTexture deviceCamera = GameObject.FindWithTag("Player").GetComponent<ARCameraController>().mCamera;
		game.Play("click \"Game Manager\" UseItem 0", "click \"Game Manager\" RunAway");
		// With the bag empty UseItem 0 changes nothing, and running away keeps 60 both in the team
		// and in the save.
		Assert.Equal(60f, game.Manager.Team[0].Health);
		Assert.StartsWith("7,1,0,60,", game.SavedMobs[0]);
		Assert.False(deviceCamera.isPlaying);
		Assert.Equal("Map", game.Scene);
	}

	[Fact]
	public void ARView_StreamsTheCamera_TurnsWithTheDevice_AndFades() {
		Game game = Game.OnMap();
		PlayerPrefs.SetInt("MonsterToSpawn", (int)MonsterRef.Frogda);
		game.Play("load \"AR Scene\"", "wait 0.1");
		Assert.Contains("AR Plane: device camera streaming", game.Show());
		Assert.Contains("screen overlay: alpha 0.9", game.Show());

		game.Play("tilt 0.25", "wait 1", TouchMine);
		Assert.Equal(270f, GameObject.Find("Gyro Proxy").transform.eulerAngles.y, 2);
		float turned = GameObject.Find("Main Camera").transform.eulerAngles.y;
		// The camera is turning toward the proxy's 270 but has not reached it.
		Assert.InRange(turned, 271f, 350f);
		Assert.Contains("screen overlay: alpha 0.", game.Show());
		Assert.Contains("HUD Message: Attacking", game.Show());

		game.Play("release", "wait 1.6");
		Assert.Contains("(alpha 0.", game.Show().Split('\n').Single(line => line.StartsWith("HUD Message")));
	}
}
