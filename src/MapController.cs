/*
 * Runs the map scene. It places a player marker at the GPS position and rebuilds item and monster
 * markers from the monster manager's spawn lists: first after 5 seconds, then every 60 seconds,
 * and on each location change. Tapping a nearby monster stores its type under MonsterToSpawn and
 * loads the battle, or the welcome scene on the first time. Tapping an item puts it in the bag.
 * Start also applies the mute setting and schedules ads unless NoAds is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapController : MonoBehaviour {
    [SerializeField]
    OnlineMaps map;

    OnlineMapsMarker playerMarker;
    /// <summary>
    /// Longitude in x and latitude in y, as the location event delivers them; distances here are
    /// measured in these degree units.
    /// </summary>
    public Vector2 CurrentPosition;

    MonsterRef clickedMobRef;
    
    MonsterManager monsterManager;
    MapUIManager mapUIManager;

    /// <summary>
    /// Radius, in degrees of straight-line longitude and latitude distance, inside which a monster
    /// shows its own marker and can be engaged.
    /// </summary>
    float distanceLimitMobs = 0.00085f;

    // Use this for initialization
    void Start() {
        // Mute?
        if (PlayerPrefs.GetInt("MuteAudio") == 1) {
            AudioListener.pause = true;
        } else {
            AudioListener.pause = false;
        }

        this.mapUIManager = GetComponent<MapUIManager>();

        monsterManager = GameObject.Find("Monster Manager").GetComponent<MonsterManager>();

        // Start
        this.AddPlayerMarker();

        // Subscribe to GPS
        OnlineMapsLocationService.instance.OnLocationChanged += OnLocationChanged;

        // First marker refresh after 5 seconds, then every 60.
        InvokeRepeating("UpdateMobs", 5f, 60f);

        // Check break for AD
        if (PlayerPrefs.GetInt("FirstMap") == 0) {
            // The first map visit only records that it happened and shows no ad.
            PlayerPrefs.SetInt("FirstMap", 1);
        } else {
            if (PlayerPrefs.GetInt("NoAds") == 0) {
                InvokeRepeating("AdBreak", 60, 60);

                // Later visits without NoAds also show an ad at once with a 1 in 8 chance, since
                // Random.Range(0, 8) returns 0 to 7.
                if (UnityEngine.Random.Range(0, 8) == 0) {
                    if (GameObject.Find("Unity Ad Manager")) {
                        GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowAd();
                    }
                }
            } else {
                // With NoAds set, the remove-ads button is hidden.
                GameObject.Find("Button Remove Ads").SetActive(false);
            }
        }
    }

    void AdBreak() {
        if (PlayerPrefs.GetInt("NoAds") == 0) {
            if (GameObject.Find("Unity Ad Manager")) {
                GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowAd();
            }
        }
    }

    void AddPlayerMarker() {
        // The icon is stored per player under the player's name plus _PlayerIcon; when nothing is
        // stored, the icon tag player is used.
        string playerIconTag = PlayerPrefs.GetString(PlayerPrefs.GetString("Playername") + "_PlayerIcon");
        if (playerIconTag == string.Empty) {
            playerIconTag = "player";
        }

        this.playerMarker = OnlineMaps.instance.AddMarker(this.CurrentPosition, Resources.Load("Markers/Player/" + playerIconTag) as Texture2D, "Player");
    }

    void TEST_SetupMobs() {
        this.monsterManager.SetupSpawns();
    }

    // Update monsters on map (if nearby)
    void UpdateMobs() {
        // Clear all
        OnlineMaps.instance.RemoveAllMarkers();

        // Re-add player 
        this.AddPlayerMarker();

        // The player marker is recreated after the clear, which replaces playerMarker. Items are
        // added before monsters.
        foreach (ItemSpawn spawn in monsterManager.ItemSpawns) {
            this.SpawnItem(spawn);
        }

        foreach (MonsterSpawn spawn in monsterManager.Spawns) {
            this.SpawnMob(spawn);
        }
    }

    void SpawnMob(MonsterSpawn spawn) {
        MonsterRef monsterRef = spawn.Monster;

        // Calculate distance between user and monster
        Vector2 spawnVector = new Vector2(spawn.Longitude, spawn.Latitude);
        // Straight-line distance in degrees between player and spawn. Spawns outside
        // distanceLimitMobs, and any whose texture is missing from Resources, get the question
        // marker.
        float distance = Vector2.Distance(CurrentPosition, spawnVector);

        Monster monster = Monster.GetMonsterByRef(monsterRef);
        Texture2D mobMarker = null;
        if (distance < this.distanceLimitMobs) {
            mobMarker = Resources.Load("Markers/Mobs/Marker_" + monster.Name) as Texture2D;
        }

        if (mobMarker == null) {
            mobMarker = Resources.Load("Markers/Mobs/Marker_Question") as Texture2D;
        }

        OnlineMapsMarker marker = new OnlineMapsMarker();

        marker.position = spawnVector;
        marker.texture = mobMarker;

        // Touch event assignment
        marker.OnPress += OnMobMarkerClick;
        // customData carries the spawn, so the tap handler can read its type and remove it from
        // the list.
        marker.customData = spawn;

        OnlineMaps.instance.AddMarker(marker);
    }

    void SpawnItem(ItemSpawn spawn) {
        ItemRef itemRef = spawn.Item;

        Vector2 spawnVector = new Vector2(spawn.Longitude, spawn.Latitude);

        Item item = Item.GetItemByRef(itemRef);
        Texture2D itemMarker = Resources.Load("Markers/Items/Marker_" + item.Name) as Texture2D;

        if (itemMarker == null) {
            // Items without a dedicated marker texture use the potion marker.
            itemMarker = Resources.Load("Markers/Items/Marker_Potion") as Texture2D;
        }

        OnlineMapsMarker marker = new OnlineMapsMarker();

        marker.position = spawnVector;
        marker.texture = itemMarker;

        // Touch event assignment
        marker.OnPress += OnItemMarkerClick;
        marker.customData = spawn;

        OnlineMaps.instance.AddMarker(marker);
    }

    // GPS location change event
    void OnLocationChanged(Vector2 position) {
        // The position is also saved to PlayerPrefs as Longitude and Latitude.
        PlayerPrefs.SetFloat("Longitude", position.x);
        PlayerPrefs.SetFloat("Latitude", position.y);

        // Save current position
        this.CurrentPosition = position;

        playerMarker.position = position;
        OnlineMaps.instance.Redraw();

        // Update monsters too
        this.UpdateMobs();
    }

    // Marker touch event
    void OnMobMarkerClick(OnlineMapsMarkerBase marker) {
        // Taps are ignored while a UI window is open.
        if (this.mapUIManager.IsWindowUp) {
            return;
        }

        MonsterSpawn spawn = (MonsterSpawn)marker.customData;

        // Stored before the range check; GameManager.SpawnMonster reads this key in the battle.
        PlayerPrefs.SetInt("MonsterToSpawn", (int)spawn.Monster);

        float distance = Vector2.Distance(marker.position, CurrentPosition);

        // When the spawn is too far, the too-far panel is shown and the spawn stays on the map.
        if (distance > this.distanceLimitMobs) {
            mapUIManager.ShowTooFarPanel(spawn);
            return;
        }

        // Remove spawn
        monsterManager.Spawns.Remove(spawn);

        this.GoToARScene();
    }

    // Go to AR Scene after clicking on a mob or welcome screen
    public void GoToARScene() {
        // Unsubscribing before the scene change stops location events from reaching this
        // controller after the scene is left.
        OnlineMapsLocationService.instance.OnLocationChanged -= OnLocationChanged;

        // The first battle goes through the welcome scene once, and SeenWelcome is recorded.
        if (PlayerPrefs.GetInt("SeenWelcome") == 0) {
            PlayerPrefs.SetInt("SeenWelcome", 1);

            Application.LoadLevel("Welcome Scene");
        } else {
            Application.LoadLevel("AR Scene");
        }
    }

    void OnItemMarkerClick(OnlineMapsMarkerBase marker) {
        if (this.mapUIManager.IsWindowUp) {
            return;
        }

        // Items need no distance check: the item is bagged, its spawn removed, and its marker
        // taken off at once rather than at the next refresh.
        ItemSpawn spawn = (ItemSpawn)marker.customData;
        ItemRef item = spawn.Item;

        // Add item to inventory
        monsterManager.AddItemToBag(item);

        // Remove item spawn
        monsterManager.ItemSpawns.Remove(spawn);

        // Show panel
        mapUIManager.ShowPanelFoundItem(item.ToString());

        // Remove from view
        OnlineMaps.instance.RemoveMarker((OnlineMapsMarker)marker, true);
    }
}
