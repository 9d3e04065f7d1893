/*
 * Holds the player's tamed monsters, team, item bag and the monster and item spawns around the
 * current map position, and persists monsters and items to text files in the persistent data
 * folder. One instance survives scene loads; on first play Start adds the starting monster and a
 * fixed set of items, otherwise it loads both files. Spawns are placed at random offsets from the
 * MapController position and topped up by repeating timers. Each save rewrites a whole file as one
 * comma-separated line per entry, and the loaders parse that same layout back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

///<summary>
/// Manages the mobs and items in the game, placing them based on player location.
///</summary>
public class MonsterManager : MonoBehaviour  {
    public MonsterRef[] SpawnTable;
    public ItemRef[] ItemTable;
    public TamedMonster ViewMonster;
    public List<TamedMonster> TamedMonsters = new List<TamedMonster>();
    public List<TamedMonster> Team = new List<TamedMonster>();
    public List<MonsterSpawn> Spawns = new List<MonsterSpawn>();
    public List<ItemSpawn> ItemSpawns = new List<ItemSpawn>();
    public List<ItemRef> ItemBag = new List<ItemRef>();
	
    /// <summary>
    /// Multiplied by Random.Range(-10, 10), so mobs land within ±0.001 of the player on each axis
    /// and items within ±0.0005 using the next field, in CurrentPosition's units.
    /// </summary>
    private float distanceModifierMobs = 0.0001f; //0.0001m = 10met
    private float distanceModifierItems = 0.00005f; // 0.00005 = 5met
    private float distanceLimitMobs = 0.00005f;

	
    /// <summary>
    /// SetupSpawns creates this many at once; the Check methods add one per tick while the lists
    /// are below these counts.
    /// </summary>
    private int desiredNumSpawnsMob = 5;
    private int desiredNumSpawnsItem = 3;
	
    /// <summary>
    /// Save files are prefixed with the Playername pref and an underscore, e.g.
    /// "Player1_tamedmonsters.ini".
    /// </summary>
    public static string filename_mobs = "tamedmonsters.ini";
    public static string filename_items = "items.ini";
	
    /// <summary>
    /// Called on first startup, this will remove duplicate assets (there can only be one) and ensure the class us setup correctly.
    /// </summary>
    public void Awake() {
        DontDestroyOnLoad( this );
        // A duplicate brought in by a later scene destroys its own object, so the first instance
        // and its lists survive.
        if (FindObjectsOfType(GetType()).Length > 1) {
            Destroy(gameObject );
        }
    }
	
    private void Start() {
        // GetInt returns 0 for a missing key, so a fresh install takes this branch; the flag is
        // set at once so it runs only once.
        if (PlayerPrefs.GetInt("AddedFirstMonster") == 0) { // First time play
            PlayerPrefs.SetInt("AddedFirstMonster", 1);
            // A missing StartingMonster key gives the enum value 0.
            MonsterRef m = (MonsterRef) PlayerPrefs.GetInt("StartingMonster");
            // Level 1, 0 exp, 100 health; AddTamedMonster also adds it to the team and writes the
            // monster file.
            AddTamedMonster(m, 1, 0, 100);
            ItemBag.Add(ItemRef.Potion);
            ItemBag.Add(ItemRef.Potion);
            ItemBag.Add(ItemRef.Potion);
            ItemBag.Add(ItemRef.Potion);
            ItemBag.Add(ItemRef.Potion);
            ItemBag.Add(ItemRef.Summon);

            SaveItems();
        }
        else {
            // Loading appends to the lists, so it relies on them starting empty.
            LoadMobs();
            LoadItems();
        }

        // Delay the first spawning so that the map can init first
        Invoke("SetupSpawns", 3f);

        // and keep checking the gamestate every minute
        InvokeRepeating("CheckMobSpawns", 120f, 60f);
        InvokeRepeating("CheckItemSpawns", 300f, 300f); // all 5 minutes
    }

    private void Update() {
        // The S key saves both files on demand.
        if (Input.GetKeyDown(KeyCode.S)) {
            SaveMobs();
            SaveItems();
        }
    }


    public void SetupSpawns() {
        for (int i = 0; i < desiredNumSpawnsMob; i++) {
            // The int overload of Random.Range excludes the max, so any table index can be picked
            // and none past the end; an empty table makes the lookup throw.
            MonsterRef spawn = SpawnTable[Random.Range(0, SpawnTable.Length)];
            AddSpawn(spawn);
        }
        for (int i = 0; i < desiredNumSpawnsItem; i++) {
            AddItemSpawn(ItemTable[Random.Range(0, ItemTable.Length)]);
        }
    }

    private void CheckMobSpawns() {
        if (Spawns.Count < desiredNumSpawnsMob) {
            AddSpawn(SpawnTable[Random.Range(0, SpawnTable.Length)]);
        }
    }

    private void CheckItemSpawns() {
        if (ItemSpawns.Count < desiredNumSpawnsItem) {
            // Refills only with potions, not random entries from ItemTable.
            AddItemSpawn(ItemRef.Potion);
        }
    }

    private void AddSpawn(MonsterRef monster) {
        float x = Random.Range(-10f, 10f) * this.distanceModifierMobs;
        float y = Random.Range(-10f, 10f) * this.distanceModifierMobs;
        // GetCurrentPos finds the Map Controller by name on each call; e.g. a factor of 4.2 adds
        // 0.00042 to the current x.
        float shiftedPosX = GetCurrentPos().x + x;
        float shiftedPosY = GetCurrentPos().y + y;
        //MonsterSpawn = class object and monster we created
        MonsterSpawn spawnObj = new MonsterSpawn(monster, shiftedPosX, shiftedPosY);
        Spawns.Add(spawnObj);
    }

    private void AddItemSpawn(ItemRef item) {
        float x = Random.Range(-10f, 10f) * distanceModifierItems;
        float y = Random.Range(-10f, 10f) * distanceModifierItems;
        float shiftedPosX = GetCurrentPos().x + x;
        float shiftedPosY = GetCurrentPos().y + y;
        ItemSpawn spawnObj = new ItemSpawn(item, shiftedPosX, shiftedPosY);
        ItemSpawns.Add(spawnObj);
    }
	
    public void AddItemToBag(ItemRef item) {
        ItemBag.Add(item);
        SaveItems();
    }
	
    public void AddTamedMonster(MonsterRef monsterRef, int level, int exp, float health) {
        // New monsters always start with the Standard attack.
        TamedMonster m = new TamedMonster (monsterRef, level, exp, health, AttackRef.Standard, Monster.GetMonsterByRef(monsterRef).Name);
        TamedMonsters.Add(m);
        // When the team already has 4, the monster is still added to TamedMonsters but not to
        // Team.
        AddToTeam(m);
        SaveMobs();
    }

    public void AddToTeam(TamedMonster tm) {
        if (Team.Count < 4) {   //if team not full
            Team.Add(tm);       //add
        }
    }

    public void RemoveFromTeam(TamedMonster tm) {
        if (Team.Contains(tm)) {
            Team.Remove(tm);
        }
    }
	
    public void RemoveItemFromBag(ItemRef item) {
        // Removes only the first matching entry, and saves even when nothing was removed.
        if (ItemBag.Contains(item)) {
            ItemBag.Remove(item);
        }
        SaveItems();
    }
	
    public int GetItemCount(ItemRef item) {
        int count = 0;
        foreach (ItemRef curitem in ItemBag) {
            if (curitem == item) {
                count++;
            }
        }
        return count;
    }
	
    public int GetHighestLevel() {
        // Starting at 1 means an empty collection reports level 1.
        int highest = 1; //lowlevel
        foreach (TamedMonster m in TamedMonsters) {
            if (m.Level > highest) {
                highest = m.Level;
            }
        }
        return highest;
    }

    private Vector2 GetCurrentPos() {
        return GameObject.Find("Map Controller").GetComponent<MapController>().CurrentPosition;
    }
	
    public void SaveMobs () {
        // File.Create truncates any existing file. Fields are monster id, level, exp, health,
        // attack id, team flag and nickname, e.g. "2,5,120,87.5,0,True,Nick".
        using (FileStream fs = File.Create(GetDocumentsPath() + PlayerPrefs.GetString("Playername") + "_" + filename_mobs)) {
            foreach (TamedMonster mob in TamedMonsters) {
                // Team membership is saved as a per-monster flag so LoadMobs can rebuild Team.
                bool teamStatus = Team.Contains(mob);
                WriteToFile(fs, ((int)mob.Monster) + "," + mob.Level + "," + mob.Exp + "," + mob.Health + "," + ((int)mob.AttackRef) + "," + teamStatus + "," + mob.Nickname );
                WriteToFile(fs,"\n"); // newLine
            } // end foreach
        }
    }
	
    public void SaveItems () {
        using (FileStream fs = File.Create(GetDocumentsPath() + PlayerPrefs.GetString("Playername") + "_" + filename_items)) {
            foreach (ItemRef item in ItemBag) {
                WriteToFile(fs,"" + ((int)item) );
                WriteToFile(fs,"\n"); // newLine
            } // end foreach
        }
    }

    public void LoadMobs() {
        FileStream stream = null;
        StreamReader reader = null;
        try {
            // OpenOrCreate makes a missing file read as empty instead of throwing.
            stream = new FileStream(GetDocumentsPath() + PlayerPrefs.GetString("Playername") + "_" + filename_mobs, FileMode.OpenOrCreate);
            reader = new StreamReader(stream);
            string line = "";
            while ((line=reader.ReadLine()) != null) {
                // Reading stops at the first blank line; entries after it are ignored.
                if (string.IsNullOrEmpty(line)) {
                    break;
                }
                string[] arr = line.Split(','); // object ref,lvl,exp
                // A malformed field makes Parse throw; the finally block still closes the reader
                // and stream.
                MonsterRef monsterRef = (MonsterRef)int.Parse(arr[0]);
                int level = int.Parse(arr[1]);
                int exp = int.Parse(arr[2]);
                float health = float.Parse(arr[3]);
                AttackRef attackref = (AttackRef) int.Parse(arr[4]);
                bool teamStatus = bool.Parse(arr[5]);
                string nickname = "none";
                // Six-field lines get the nickname "none".
                if (arr.Length >= 7) {
                    nickname = arr[6];
                }
                TamedMonster m = new TamedMonster(monsterRef, level, exp, health, attackref, nickname );
                TamedMonsters.Add(m);
                if (teamStatus) {
                    // Team is filled from the flag directly, without the 4-member check in
                    // AddToTeam.
                    Team.Add(m);

                }
                print(monsterRef.ToString());
            }
        }
        finally {
            if (reader != null) {
                reader.Close();
            }
            if (stream != null) {
                stream.Close();
            }
        }
    }

    public void LoadItems() {
        FileStream stream = null;
        StreamReader reader = null;
        try {
            stream = new FileStream( GetDocumentsPath()+PlayerPrefs.GetString("Playername") + "_" + filename_items, FileMode.OpenOrCreate);
            reader = new StreamReader(stream);
            string line = "";
            while ((line=reader.ReadLine()) != null) {
                if (string.IsNullOrEmpty(line)) {
                    break;
                }
                string[] arr = line.Split(',');
                // Only the first comma-separated field is used.
                ItemRef itemRef = (ItemRef)int.Parse(arr[0]);
                ItemBag.Add(itemRef);
            }
        }
        finally {
            if (reader != null) {
                reader.Close();
            }
            if (stream != null) {
                stream.Close();
            }
        }
    }
	
    /// <summary>
    /// Writes to a file
    /// </summary>
    private void WriteToFile(FileStream fs, string val) {
        // GetBytes returns only the encoded text; the byte order mark requested here is not part
        // of its output.
        byte[] info = new System.Text.UTF8Encoding(true).GetBytes(val);
        fs.Write(info,0,info.Length);
    }
	
    public static string GetDocumentsPath() {
        // The trailing slash lets callers append file names directly.
        return Application.persistentDataPath + "/";
    }
}
