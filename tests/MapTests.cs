/*
 * Map-scene checks. OnlineMaps markers stand for the player and for the nearby creature and item
 * spawns. A tap is sent as the host command "marker" with the index of the marker whose customData
 * is that spawn. Tests move the GPS position to put spawns in or out of reach, then inspect marker
 * textures, the manager's lists, the item file and the scene name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests {
	static List<OnlineMapsMarker> Markers {
		get { return OnlineMaps.instance.markers; }
	}

	static string Tap(object spawn) {
		return "marker " + Markers.FindIndex(m => m.customData == spawn);
	}

	[Fact]
	public void Map_ShowsPlayerAndSpawnsAroundTheGpsPosition_AndTopsThemUp() {
		Game game = Game.OnMap();
		Vector2 player = new Vector2(13.4f, 52.52f);
		Assert.Equal(13.4f, PlayerPrefs.GetFloat("Longitude"));
		Assert.Equal("player", Markers[0].texture.name);
		Assert.Equal(player, Markers[0].position);
		Assert.Equal(5, game.Manager.Spawns.Count);
		Assert.Equal(3, game.Manager.ItemSpawns.Count);
		// One player marker plus five creature and three item markers.
		Assert.Equal(9, Markers.Count);
		foreach (OnlineMapsMarker marker in Markers.Skip(1)) {
			Assert.True(Mathf.Abs(marker.position.x - player.x) <= 0.0011f && Mathf.Abs(marker.position.y - player.y) <= 0.0011f);
			if (marker.customData is MonsterSpawn spawn) {
				// Creatures nearer than 0.00085 degrees show their kind's icon; farther ones show
				// a question mark.
				bool inReach = Vector2.Distance(player, marker.position) < 0.00085f;
				Assert.Equal(inReach ? "Marker_" + spawn.Monster : "Marker_Question", marker.texture.name);
			} else {
				Assert.Equal("Marker_Potion", marker.texture.name);
			}
		}

		game.Manager.Spawns.Clear();
		Time.timeScale = 100f;
		// After clearing, the spawns are topped up by exactly one within this wait.
		game.Play("wait 1.5");
		Assert.Single(game.Manager.Spawns);
		Assert.Contains(Markers, m => m.customData == game.Manager.Spawns[0]);
	}

	[Fact]
	public void ItemTap_PutsItInTheBag_UnlessAPanelIsUp() {
		Game game = Game.OnMap();
		ItemSpawn item = game.Manager.ItemSpawns[0];
		game.Play(Tap(item));
		// The bag starts with six items, so one pick-up makes seven, one line each in the item
		// file.
		Assert.Equal(7, game.Manager.ItemBag.Count);
		Assert.Equal(7, game.SavedItems.Length);
		Assert.Contains("Label Found Item: Found: " + item.Item, game.Show());
		Assert.True(Game.Playing("Sound - Item"));
		Assert.DoesNotContain(Markers, m => m.customData == item);
		Assert.Equal(2, game.Manager.ItemSpawns.Count);

		// The Found Item panel is still up, so this tap changes nothing.
		game.Play(Tap(game.Manager.ItemSpawns[0]));
		Assert.Equal(7, game.Manager.ItemBag.Count);
		Assert.Equal(2, game.Manager.ItemSpawns.Count);
	}

	[Fact]
	public void CreatureTap_OutOfReachOffersSummon_InReachStartsTheBattle() {
		Game game = Game.OnMap();
		MonsterSpawn far = game.Manager.Spawns[0];
		MonsterSpawn near = game.Manager.Spawns[1];
		// Moving the GPS away puts both spawns out of reach, so a tap offers a summon instead of a
		// battle.
		game.Play("gps 13.5 52.6", "wait 0.05", Tap(far));
		Assert.Contains("Label Summon: Summon (1)", game.Show());
		Assert.Equal((int)far.Monster, PlayerPrefs.GetInt("MonsterToSpawn"));
		game.Play("click \"Map Controller\" TrySummon");
		Assert.Equal("Welcome Scene", game.Scene);
		Assert.Equal(0, game.Manager.GetItemCount(ItemRef.Summon));
		Assert.DoesNotContain("1", game.SavedItems);
		Assert.DoesNotContain(far, game.Manager.Spawns);

		game.Play("load Map", "wait 0.05");
		// With no summon left, TrySummon stays on the map.
		game.Play(Tap(near), "click \"Map Controller\" TrySummon");
		Assert.Contains("Label Summon: Summon (0)", game.Show());
		Assert.Equal("Map", game.Scene);

		// Standing on the spawn's coordinates brings it in reach.
		game.Play("click \"Map Controller\" HideAll", string.Format(CultureInfo.InvariantCulture, "gps {0} {1}", near.Longitude, near.Latitude), "wait 0.05");
		game.Play(Tap(near), "wait 0.05");
		Assert.Equal("AR Scene", game.Scene);
		Assert.Contains("Label Opponent: " + near.Monster + " - Level 1", game.Show());
	}
}
