/*
 * Menu, options, ads and save checks driven through Game from the map: the monster list, the
 * options screen, the remove-ads purchase, ad breaks on map reloads, and restarts. Widgets are
 * clicked by object name, where "Monster Widget#n" is TamedMonsters[n-1]. Ad requests are seen as
 * "ShowAd" in console output captured by redirecting Console. A new Game on the same folder reads
 * the files the previous one saved, standing for the next start.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests {
	[Fact]
	public void Collection_ListsEachCreature_HealsWithAPotion_AndTogglesTheTeamUpToFour() {
		Game game = Game.OnMap();
		for (int i = 0; i < 4; i++) {
			game.Manager.AddTamedMonster(MonsterRef.Slime, 2, 0, 50f);
		}
		// Five creatures are tamed but the team stops at four: Kuma and the first three Slimes.
		Assert.Equal(4, game.Manager.Team.Count);
		game.Play("click \"Map Controller\" GoToList", "wait 0.05");
		string list = game.Show();
		Assert.Equal(5, list.Split('\n').Count(line => line.StartsWith("Label Name: ")));
		Assert.Contains("Label Name: Kuma\nLabel Level: LVL 1\nLabel HP: HP 100\nStar: image Star On\nButton Potion: Potion\nIcon: image Marker_Kuma", list);
		// The fifth Slime, outside the team, is listed last with its star off.
		Assert.EndsWith("Label Name: Slime\nLabel Level: LVL 2\nLabel HP: HP 50\nStar: image Star Off\nButton Potion: Potion\nIcon: image Marker_Slime\nButton View: View\n", list);

		// Toggling a creature into a full team leaves it out.
		game.Play("click \"Monster Widget#5\" ToggleTeam");
		Assert.DoesNotContain(game.Manager.TamedMonsters[4], game.Manager.Team);
		game.Play("click \"Monster Widget#1\" ToggleTeam", "click \"Monster Widget#5\" ToggleTeam");
		Assert.DoesNotContain(game.Manager.TamedMonsters[0], game.Manager.Team);
		Assert.Contains(game.Manager.TamedMonsters[4], game.Manager.Team);
		// The first line of Show is skipped; Kuma, now out of the team, shows Star Off.
		Assert.StartsWith("Label Name: Kuma\nLabel Level: LVL 1\nLabel HP: HP 100\nStar: image Star Off", game.Show().Split('\n', 2)[1]);

		game.Play("click \"Monster Widget#5\" PotionClicked");
		// A potion adds 33 to the Slime's 50 and uses one of the five potions.
		Assert.Contains("Label HP: HP 83\nStar: image Star On", game.Show());
		Assert.Equal(4, game.Manager.GetItemCount(ItemRef.Potion));
		Assert.True(Game.Playing("Sound - Heal"));
		// The Slime's line: kind 0, level 2, experience 0, health 83.
		Assert.StartsWith("0,2,0,83,0,True,", game.SavedMobs[4]);
		game.Manager.TamedMonsters[4].Health = 100f;
		game.Play("click \"Monster Widget#5\" PotionClicked");
		// From 100 the potion stops at 104 rather than 133, the cap for this level-2 Slime.
		Assert.Equal(104f, game.Manager.TamedMonsters[4].Health);

		game.Play("click \"Monster Widget#2\" ViewClicked");
		Assert.Equal("View Monster", game.Scene);
		Assert.Same(game.Manager.TamedMonsters[1], game.Manager.ViewMonster);
		game.Manager.ItemBag.Clear();
		game.Play("load \"Monster List\"", "wait 0.05");
		// With the bag empty the list shows no potion buttons.
		Assert.DoesNotContain("Button Potion", game.Show());
		game.Play("key Escape", "wait 0.05");
		Assert.Equal("Map", game.Scene);
	}

	[Fact]
	public void Options_ToggleAudio_IsKeptAndAppliedByTheMap_AndRestoreFindsNoPurchase() {
		Game game = Game.OnMap();
		game.Play("click \"Map Controller\" GoToOptions", "wait 0.05");
		Assert.Contains("Label Audio: Audio: On", game.Show());
		game.Play("click \"Options Manager\" ToggleAudio", "click \"Options Manager\" Restore");
		Assert.Contains("Label Audio: Audio: Off", game.Show());
		Assert.True(AudioListener.pause);
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));

		// Unpaused by hand so the check below shows the map applying the saved audio setting.
		AudioListener.pause = false;
		game.Play("key Escape", "wait 0.05");
		Assert.Equal("Map", game.Scene);
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void RemoveAds_StaysUnpaid_UntilAPurchaseIsRecorded_ThenNoAdBreaks() {
		Game game = Game.OnMap();
		game.Play("click \"Map Controller\" RemoveAds");
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
		Assert.Contains("Button Remove Ads", game.Show());

		AndroidInAppPurchaseManager.Client.Inventory.RecordPurchase("monstersar_removeads");
		game.Play("click \"Map Controller\" RemoveAds");
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.DoesNotContain("Button Re", game.Show());

		StringWriter output = new StringWriter();
		// Console output is captured to check that a map reload requests no ad once NoAds is 1.
		Console.SetOut(output);
		Time.timeScale = 100f;
		game.Play("load Map", "wait 0.8");
		Assert.DoesNotContain("Button Remove Ads", game.Show());
		Assert.DoesNotContain("ShowAd", output.ToString());
	}

	[Fact]
	public void Ads_NoneOnTheFirstMapVisit_ThenABreakEveryMinute() {
		Game game = Game.OnMap();
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Time.timeScale = 100f;
		game.Play("wait 0.7");
		Assert.DoesNotContain("ShowAd", output.ToString());

		game.Play("load Map", "wait 0.7");
		// The second map visit requests an ad, and the reload left a single UnityAdManager.
		Assert.Contains("ShowAd: True", output.ToString());
		Assert.Single(Object.FindObjectsOfType(typeof(UnityAdManager)));
	}

	[Fact]
	public void Saves_TamedCreaturesTeamAndBag_AreReadBackOnTheNextStart() {
		Game game = Game.OnMap();
		game.Manager.AddTamedMonster(MonsterRef.Lampor, 3, 800, 90.5f);
		// Kuma leaves the team, which then holds only Lampor.
		game.Manager.RemoveFromTeam(game.Manager.TamedMonsters[0]);
		game.Manager.SaveMobs();

		Game next = new Game(game.Folder);
		Time.timeScale = 10f;
		// The earlier start was completed, so this start goes straight to the map.
		next.Play("wait 0.7");
		Assert.Equal("Map", next.Scene);
		Assert.Equal(new[] { (MonsterRef.Kuma, 1, 0, 100f, "Kuma"), (MonsterRef.Lampor, 3, 800, 90.5f, "Lampor") }, next.Manager.TamedMonsters.Select(m => (m.Monster, m.Level, m.Exp, m.Health, m.Nickname)));
		Assert.Equal(new[] { MonsterRef.Lampor }, next.Manager.Team.Select(m => m.Monster));
		Assert.Equal(5, next.Manager.GetItemCount(ItemRef.Potion));
		Assert.Equal(1, next.Manager.GetItemCount(ItemRef.Summon));
	}

	[Fact]
	public void Reset_ClearsThePrefs_SoTheNextStartIsAFirstStart() {
		Game game = Game.OnMap();
		game.Play("load Reset", "wait 0.05");
		Assert.Equal("Splash", game.Scene);
		Assert.Equal(0, PlayerPrefs.GetInt("StartDone"));

		Game next = new Game(game.Folder);
		Time.timeScale = 10f;
		next.Play("wait 0.7");
		// With StartDone cleared, the start goes to the main menu instead of the map.
		Assert.Equal("Main Menu", next.Scene);
	}
}
