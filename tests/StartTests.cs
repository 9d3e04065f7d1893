/*
 * Drives a Game harness with scripted wait and click commands to check the start flow: the splash
 * fades into the main menu, and a first start reaches the map with a chosen creature and starting
 * items, after which a new Game on that folder skips the menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void Splash_WaitsThenGoesToTheMainMenu() {
		Game game = new Game();
		game.Play("wait 0.1");
		Assert.Contains("screen overlay: alpha 0.9", game.Show());
		// Time.timeScale is static, so this speed-up carries into the later steps and into other
		// tests.
		Time.timeScale = 10f;
		game.Play("wait 0.3");
		Assert.Equal("Splash", game.Scene);
		game.Play("wait 0.3");
		Assert.Equal("Main Menu", game.Scene);
	}

	[Fact]
	public void FirstStart_ChoosesCreatureAndAvatar_AndTheNextStartSkipsTheMenu() {
		Game game = new Game();
		Time.timeScale = 10f;
		game.Play("wait 0.7");
		Assert.DoesNotContain("Button Start", game.Show());

		game.Play("click \"Pre Game Manager\" ChooseMonster 8", "click \"Char Picker\" SwitchAvatar -1");
		Assert.True(Game.Playing("Audio - Select"));
		Assert.Contains("Button Start: Start", game.Show());
		Assert.Contains("Char Picker: image player_blue", game.Show());
		game.Play("click \"Char Picker\" SwitchAvatar 1");
		// Stepping the avatar by -1 then +1 returns to the default icon, which is saved as
		// "player".
		Assert.Equal("player", PlayerPrefs.GetString("Player1_PlayerIcon"));

		game.Play("click \"Pre Game Manager\" StartButtonClicked", "wait 0.1");
		Assert.Equal("Map", game.Scene);
		TamedMonster first = Assert.Single(game.Manager.TamedMonsters);
		Assert.Equal((MonsterRef.Azumon, 1), (first.Monster, first.Level));
		Assert.Equal(5, game.Manager.GetItemCount(ItemRef.Potion));
		Assert.Equal(1, game.Manager.GetItemCount(ItemRef.Summon));
		Assert.Contains("marker 0: player at", game.Show());

		// Passing the first game's folder lets this start find its data and land on the map
		// instead of the menu.
		Game next = new Game(game.Folder);
		Time.timeScale = 10f;
		next.Play("wait 0.7");
		Assert.Equal("Map", next.Scene);
		Assert.Equal(6, next.Manager.ItemBag.Count);
	}
}
