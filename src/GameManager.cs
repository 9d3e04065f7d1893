/*
 * Runs one AR battle between a wild monster and the player's team. Start spawns the opponent
 * chosen on the map and brings in the player's monster a second later. Update then checks each
 * frame for defeat or victory, copies health into the sliders, handles taps and fires opponent
 * attacks on a randomized timer. A tap charges the radial in attack or tame mode, and
 * RadialFinished applies the attack or the tame roll. Success, taming and running away copy the
 * live monster's health back into its TamedMonster record, so damage carries between battles, and
 * the finished flag freezes Update once a battle ends until Retry clears it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    [SerializeField]
    Transform monsterSpawnPoint;
    [SerializeField]
    Transform myMonsterSpawnPoint;
    [SerializeField]
    Radial radial;

    [SerializeField]
    ParticleSystem particleAppearMob;
    [SerializeField]
    ParticleSystem particleAppearMine;

    [SerializeField]
    GameObject particleHearts;

    [SerializeField]
    AudioSource audioHitOpponent;
    [SerializeField]
    AudioSource audioHitMine;

    [SerializeField]
    ParticleSystem particleHitMob;

    [SerializeField]
    ParticleSystem particleHitMine;

    string myMonsterName = "Azumon";
    /// <summary>
    /// Team record behind myMonster; its Health, Exp and Level are written back here when a battle
    /// ends or the monster falls.
    /// </summary>
    TamedMonster currentTeamMember;
    MonsterController myMonster;
    MonsterController opponentMonster;
    HUDMessage hudMessage;
    bool touchDown;
    UIManager uiManager;

    // Cooldown between monster attacks
    DateTime lastOpponentAttack = DateTime.Now;
    /// <summary>
    /// Milliseconds the opponent waits after lastOpponentAttack before striking again. While it is
    /// 0, Update never lets the opponent attack; SpawnMonster sets it through GetNextAttackTime.
    /// </summary>
    int nextOpponentAttack;

    MonsterManager monsterManager;

    /// <summary>
    /// Set by HandleControls when a charge starts; it decides whether RadialFinished attacks or
    /// tames, and which interrupt chance applies.
    /// </summary>
    PlayMode currentPlayMode = PlayMode.Attacking;

    /// <summary>
    /// Once true, Update returns at once, so no more attacks, health checks or input run until
    /// Retry clears it.
    /// </summary>
    bool finished;

    /// <summary>
    /// Counts the children of the opponent spawn point, where SpawnMonster parents each new
    /// opponent, so SpawnMonster does nothing while an opponent is already there.
    /// </summary>
    public bool IsMonsterUp {
        get {
            if (monsterSpawnPoint.childCount > 0) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    // Use this for initialization
    void Start() {
        // The battle depends on an object named Monster Manager; without it the Map scene is
        // loaded instead and setup stops here.
        if (!GameObject.Find("Monster Manager")) {
            Application.LoadLevel("Map");
            return;
        }

        monsterManager = GameObject.Find("Monster Manager").GetComponent<MonsterManager>();

        hudMessage = GameObject.Find("HUD Message").GetComponent<HUDMessage>();

        this.uiManager = GetComponent<UIManager>();

        // Spawn random monster
        this.SpawnMonster();

        // Spawn my monster
        Invoke("SpawnMyMonster", 1f);
    }

    // Update is called once per frame
    void Update() {
        // Order matters: the player's monster dying is handled before the opponent's death, and
        // each outcome returns so the sliders and controls are left alone that frame. myMonster is
        // null for about a second after Start, because SpawnMyMonster is invoked with a delay.
        if (this.finished) {
            return;
        }

        // Check if you lost
        if (this.myMonster != null && this.myMonster.Dead) {
            this.MonsterKilled();
            return;
        } else if (this.opponentMonster.Dead) {
            this.Success();
            return;
        }

        this.uiManager.SliderHealthOpponent.value = this.opponentMonster.HealthPercent;
        if (this.myMonster != null) {
            this.uiManager.SliderHealthMine.value = this.myMonster.HealthPercent;
        }

        this.HandleControls();

        // Check if the opponent monster can attack
        TimeSpan difference = DateTime.Now - lastOpponentAttack;
        // Fires once nextOpponentAttack milliseconds have passed since the last opponent strike.
        // Resetting the timestamp and drawing a new delay first makes the next interval count from
        // this attack.
        if (!this.opponentMonster.Dead && nextOpponentAttack != 0 && difference.TotalMilliseconds >= nextOpponentAttack ) {
            lastOpponentAttack = DateTime.Now;

            this.GetNextAttackTime();
            // Attack
            this.opponentMonster.Attack();

            // Do damage
            this.myMonster.TakeDamage(this.opponentMonster.AttackPower / 2);

            // The hit sound and particles wait a quarter second, the same delay MonsterController
            // uses before its hit animation.
            Invoke("PlayAudioHitMine", 0.25f);

            // Each opponent hit may cancel a charge the player is holding.
            this.Interrupt();
        }
    }

    /// <summary>
    /// Base delay is twice the whole-second AttackRate, in milliseconds, shifted up or down by up
    /// to 75% of one AttackRate. Example: AttackRate 2 gives 4000 ms plus or minus 0 to 1500 ms, so
    /// 2500 to 5500 ms.
    /// </summary>
    void GetNextAttackTime() {
        this.nextOpponentAttack = ((int)this.opponentMonster.MonsterStats.AttackRate * 1000) * 2;

        // Variation
        int variation = (int)(((int)this.opponentMonster.MonsterStats.AttackRate * 1000) * UnityEngine.Random.Range(0f, 0.75f));

        if (UnityEngine.Random.Range(0, 2) == 0) {
            variation *= -1;
        }

        this.nextOpponentAttack += variation;
    }

    void Interrupt() {
        // Only a charge that is running can be interrupted.
        if (!this.radial.IsActivated) {
            return;
        }

        // The integer Random.Range(0, 100) returns 0 to 99, so an attack charge is interrupted 34
        // times in 100 (<= 33) and a tame charge 21 times in 100 (<= 20).
        float random = UnityEngine.Random.Range(0,100);

        bool interrupted = false;

        if (this.currentPlayMode == PlayMode.Attacking) {
            interrupted = (random <= 33f);
        } else if (this.currentPlayMode == PlayMode.Taming) {
            interrupted = (random <= 20f);
        }

        if (interrupted) {
            this.radial.IsActivated = false;

            hudMessage.ShowMessage("Interrupted");
        }
    }

    void HandleControls() {
        if (Input.GetMouseButtonDown(0)) {
            touchDown = true;

            // The tap is raycast into the scene. Only colliders tagged Monster start an action,
            // and nothing starts once the opponent is dead.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo)) {
                if (hitInfo.transform.gameObject.tag == "Monster" && !this.opponentMonster.Dead) {
                    // Start attack or tame

                    MonsterController monsterController = hitInfo.transform.gameObject.GetComponent<MonsterController>();

                    // Tapping your own monster charges an attack for half its AttackRate. Tapping
                    // the opponent charges a tame for the opponent's TameTime, so tougher monsters
                    // take longer to tame.
                    if (monsterController.Mine) {
                        this.radial.IsActivated = true;
                        this.radial.TimeToActivate = this.myMonster.MonsterStats.AttackRate / 2;

                        this.currentPlayMode = PlayMode.Attacking;

                        hudMessage.ShowMessage("Attacking");
                    }
                    else {
                        this.radial.IsActivated = true;
                        this.radial.TimeToActivate = this.opponentMonster.MonsterStats.TameTime;

                        this.currentPlayMode = PlayMode.Taming;

                        hudMessage.ShowMessage("Taming");
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0)) {
            this.radial.ResetTimer();
            this.touchDown = false;
        }

        if (this.radial.IsActivated) {
            this.radial.transform.position = Input.mousePosition;
        }
    }

    public void SpawnMonster() {
        if (this.IsMonsterUp) {
            return;
        }

        // The type is the one MapController stored under MonsterToSpawn when its marker was
        // tapped. The prefab is loaded from Resources/Monsters by Monster.Name, so prefab names
        // must match those names.
        MonsterRef monsterRef = (MonsterRef)PlayerPrefs.GetInt("MonsterToSpawn");
        Monster monsterToSpawn = Monster.GetMonsterByRef(monsterRef);

        UnityEngine.Object resource = Resources.Load("Monsters/" + monsterToSpawn.Name);
        // The opponent is parented under the spawn point, which IsMonsterUp checks, and turned 20
        // degrees about Y from the prefab's rotation.
        GameObject newMonster = Instantiate(resource, monsterSpawnPoint.position, ((GameObject)resource).transform.rotation, this.monsterSpawnPoint) as GameObject;
            newMonster.transform.eulerAngles = newMonster.transform.eulerAngles - (20f * Vector3.up);

        this.opponentMonster = newMonster.GetComponent<MonsterController>();
        // The integer Random.Range excludes its upper bound, so an upper bound of 6 gives levels 1
        // to 5.
        this.opponentMonster.Initialize(monsterRef, UnityEngine.Random.Range(1, this.GetRandMobLevel()));

        GameObject.Find("Label Opponent").GetComponent<TMPro.TextMeshProUGUI>().SetText(monsterToSpawn.Name + " - Level " + this.opponentMonster.Level);

        // Schedules the first opponent attack; until now nextOpponentAttack was 0 and Update held
        // the opponent back.
        this.GetNextAttackTime();

        this.particleAppearMob.Play();
    }

    // Obtain the max level available based on player's mobs' highest level
    public int GetRandMobLevel() {
        // Example: highest level 3 gives minLevel -2, which becomes 2, and maxLevel 8; the integer
        // Random.Range then returns 2 to 7. Highest level 10 gives 5 to 14.
        int highestLevel = this.monsterManager.GetHighestLevel();

        // Level 1 can only fight level 1
        if (highestLevel == 1) {
            return 1;
        }

        int minLevel = highestLevel - 5;
        int maxLevel = highestLevel + 5;

        // Set to absolute if neg.
        if (minLevel < 1) {
            minLevel = Mathf.Abs(minLevel);
        }

        return UnityEngine.Random.Range(minLevel, maxLevel);
    }

    public void SpawnMyMonster() {
        // GetMonsterFromTeam returns a member with no health only when it finds no living one, and
        // that case ends the run through GameOver.
        TamedMonster monster = this.GetMonsterFromTeam();
        if (monster.Health <= 0) {
            print("ALL OUT");
            this.GameOver();
            return;
        }

        this.currentTeamMember = monster;

        Monster monsterToSpawn = Monster.GetMonsterByRef(monster.Monster);
        UnityEngine.Object resource = Resources.Load("Monsters/" + monsterToSpawn.Name);
        // Turned 180 degrees about Y from the prefab, unlike the opponent's 20-degree turn, and
        // parented under its own spawn point.
        GameObject newMonster = Instantiate(resource, myMonsterSpawnPoint.position, ((GameObject)resource).transform.rotation, myMonsterSpawnPoint) as GameObject;
            newMonster.transform.eulerAngles = newMonster.transform.eulerAngles + (180f * Vector3.up);

        this.myMonster = newMonster.GetComponent<MonsterController>();

        this.myMonster.Mine = true;
        // Initialize fills Health to the level's MaxHealth; the next step replaces it with the
        // stored Health, so earlier damage stays.
        this.myMonster.Initialize(monster.Monster, monster.Level);

        // Give mob player's current HP
        this.myMonster.Health = monster.Health;

        GameObject.Find("Label My Monster").GetComponent<TMPro.TextMeshProUGUI>().SetText(monster.Nickname + " - Level " + myMonster.Level);

        this.particleAppearMine.Play();
    }

    /// <summary>
    /// An empty team falls back to the first tamed monster. Otherwise the first member with health
    /// left is used; if all are down, Team[0] is returned, and its zero health makes SpawnMyMonster
    /// call GameOver.
    /// </summary>
    private TamedMonster GetMonsterFromTeam() {
        if (this.monsterManager.Team.Count == 0) {
            return this.monsterManager.TamedMonsters[0];
        }

        foreach (TamedMonster member in this.monsterManager.Team) {
            if (member.Health > 0) {
                return member;
            }
        }

        return this.monsterManager.Team[0];
    }

    /// <summary>
    /// Dispatches on the mode HandleControls set when the charge began.
    /// </summary>
    public void RadialFinished() {
        if (this.currentPlayMode == PlayMode.Attacking) {
            this.Attack();
        } else if (this.currentPlayMode == PlayMode.Taming) {
            this.AttemptTame();
        }
    }

    private void AttemptTame() {
        int chance = UnityEngine.Random.Range(0, 100);

        // Random.Range(0, 100) returns 0 to 99, so <= 75 succeeds 76 times in 100.
        if (chance <= 75) {
            // Tame success
            this.particleHearts.SetActive(true);
            // Setting finished halts Update, so the opponent stops attacking once it is tamed.
            this.finished = true;

            this.uiManager.ShowPanelTamed(Monster.GetMonsterByRef(this.opponentMonster.MonsterRef).Name, this.opponentMonster.Level);

            // Set HP
            this.currentTeamMember.Health = this.myMonster.Health;

            // Level calculation for next level
            int expNextLevel = this.CalculateNextLevel(this.opponentMonster.Level - 1);

            // The new monster starts with exactly the experience that reaching its level takes,
            // CalculateNextLevel(level - 1): 880 for level 3 and 0 for level 1.
            this.monsterManager.AddTamedMonster(this.opponentMonster.MonsterRef, this.opponentMonster.Level, expNextLevel, this.opponentMonster.MaxHealth);

            GameObject.Find("Sound - Victory").GetComponent<AudioSource>().Play();
        } else {
            // Tame fail
            hudMessage.ShowMessage("Taming failed");
        }
    }

    private void Attack() {
        this.myMonster.Attack();

        // The player's hit uses the full AttackPower, while opponent hits in Update deal half of
        // theirs.
        this.opponentMonster.TakeDamage(this.myMonster.AttackPower);

        Invoke("PlayAudioHitOpponent", 0.25f);
    }

    void PlayAudioHitOpponent() {
        this.audioHitOpponent.pitch = UnityEngine.Random.Range(0.75f, 1f);
        this.audioHitOpponent.Play();

        this.particleHitMob.Play();
    }

    void PlayAudioHitMine() {
        this.audioHitMine.pitch = UnityEngine.Random.Range(1.1f, 1.3f);
        this.audioHitMine.Play();

        this.particleHitMine.Play();
    }

    private void MonsterKilled() {
        // Vanish
        Destroy(this.myMonster.gameObject);

        // Zero health keeps GetMonsterFromTeam from picking this member again; SpawnMyMonster then
        // sends in the next living member or ends with GameOver.
        this.currentTeamMember.Health = 0;
        this.monsterManager.SaveMobs();

        this.SpawnMyMonster();
    }

    public void Retry() {
        this.finished = false;
        this.uiManager.Finished = false;
        this.uiManager.HideAll();

        foreach (TamedMonster tamedMonster in this.monsterManager.Team) {
            Monster monster = Monster.GetMonsterByRef(tamedMonster.Monster);
            // Uses the same max-health formula as MonsterController.Initialize: BaseHealth 100 at
            // level 3 gives 1 * 20 * 3 - 1 = 59 bonus, so 159 health.
            float levelBonus = (monster.BaseHealth / 100) * 20 * tamedMonster.Level - 1;
            float maxHealth = monster.BaseHealth + levelBonus;

            tamedMonster.Health = maxHealth;
        }

        // Only the team's health is restored; the opponent keeps whatever state it had.
        this.SpawnMyMonster();
    }

    private void GameOver() {
        this.finished = true;

        particleAppearMine.Play();
        GameObject.Find("Sound - Crash").GetComponent<AudioSource>().Play();

        this.uiManager.ShowPanelGameOver();
    }

    void Success() {
        this.finished = true;

        // Calculate difference in level
        int expEarned = this.CalculateExp(this.currentTeamMember.Level, this.opponentMonster.Level);

        int expNeeded = this.CalculateNextLevel(this.currentTeamMember.Level);

        int currentLevelExp = this.CalculateNextLevel(this.currentTeamMember.Level - 1);

        bool leveled = false;
        this.currentTeamMember.Exp += expEarned;
        // Experience earned within the current level must reach CalculateNextLevel(level). At
        // level 2 the level began at 400 and spans 880, so Exp must reach 1280. At most one level
        // is added per win.
        if (this.currentTeamMember.Exp - currentLevelExp >= expNeeded) {
            this.currentTeamMember.Level++;

            leveled = true;
        }

        // Update HP
        this.currentTeamMember.Health = this.myMonster.Health;

        this.monsterManager.SaveMobs();

        this.uiManager.ShowPanelSuccess(this.currentTeamMember.Level, expEarned, this.currentTeamMember.Exp, this.CalculateNextLevel(this.currentTeamMember.Level), leveled);

        GameObject.Find("Sound - Victory").GetComponent<AudioSource>().Play();

        Destroy(this.opponentMonster.gameObject);
        this.particleAppearMob.Play();
    }

    /// <summary>
    /// Experience span of level n is 8 * n * (5n + 45), through CalculateExp(n, n): 400 for level 1
    /// and 880 for level 2. Level 0 returns 0, so level 1 starts from zero.
    /// </summary>
    private int CalculateNextLevel(int newLevel) {
        if (newLevel == 0) {
            return 0;
        }

        return 8 * newLevel * this.CalculateExp(newLevel, newLevel);
    }

    private int CalculateExp() {
        int playerLevel = this.myMonster.Level;
        int mobLevel = this.opponentMonster.Level;

        return this.CalculateExp(playerLevel, mobLevel);
    }

    /// <summary>
    /// The base reward is 5 * playerLevel + 45. A stronger mob adds 5% per level of difference,
    /// capped at 4 levels; a weaker mob subtracts gap / division. Examples: player 5 against mob 7
    /// gives 70 * 1.1 = 77; player 10 against mob 8 gives 95 * (1 - 2/7), about 67.86, which floors
    /// to 67.
    /// </summary>
    private int CalculateExp(int playerLevel, int mobLevel) {
        float factor = 0;

        if (playerLevel  < mobLevel) {
            // Limit difference to 4 if higher than 4
            if (mobLevel - playerLevel > 4) {
                mobLevel = playerLevel + 4;
            }

            factor = ((playerLevel * 5 + 45) * (1f + (0.05f * (mobLevel - playerLevel))));
        } else if (playerLevel == mobLevel) {
            factor = ((playerLevel*5 + 45));
        } else if (playerLevel > mobLevel) {
            float division = 0;

            if (playerLevel >= 1 && playerLevel <= 7) {
                division = 5;
            }
            else if (playerLevel >= 8 && playerLevel <= 9) {
                division = 6;
            }
            else if (playerLevel >= 10 && playerLevel <= 11) {
                division = 7;
            }
            else if (playerLevel >= 12 && playerLevel <= 16) {
                division = 8;
            }
            else if (playerLevel >= 16 && playerLevel <= 19) {
                division = 9;
            }
            else if (playerLevel >= 20 && playerLevel <= 29) {
                division = 11;
            }
            else if (playerLevel >= 30 && playerLevel <= 39) {
                division = 12;
            }
            else if (playerLevel >= 40 && playerLevel <= 44) {
                division = 13;
            }
            else if (playerLevel >= 45 && playerLevel <= 49) {
                division = 14;
            }
            else if (playerLevel >= 50 && playerLevel <= 54) {
                division = 15;
            }
            else if (playerLevel >= 55 && playerLevel <= 59) {
                division = 16;
            }
            else {
                division = 17;
            }

            // division is a float, so the level gap divides without integer truncation.
            factor = ((playerLevel * 5 + 45) * (1f - ((playerLevel - mobLevel) / division)));
        }

        return Mathf.FloorToInt(factor);
    }

    /// <summary>
    /// itemId arrives as an int and is cast to ItemRef. Nothing happens without an active monster
    /// or when the bag lacks the item.
    /// </summary>
    public void UseItem(int itemId) {
        ItemRef itemRef = (ItemRef)itemId;

        if (this.myMonster == null) {
            return;
        }

        // Check for inventory
        if (this.monsterManager.ItemBag.Contains(itemRef)) {
            Item item = Item.GetItemByRef(itemRef);

            // Remove from bag
            this.monsterManager.RemoveItemFromBag(itemRef);

            //Notify bag has changed
            this.uiManager.UpdatePotions();

            // The item leaves the bag and the UI is told before the effect applies. Heal is the
            // only case handled here: it adds Power, which is 33 for every non-Summon item, and
            // caps the result at MaxHealth.
            switch (item.Function) {
                case ItemFunction.Heal: {
                        this.myMonster.Health += item.Power;

                        if (this.myMonster.Health > this.myMonster.MaxHealth) {
                            this.myMonster.Health = this.myMonster.MaxHealth;
                        }

                        GameObject.Find("Sound - Heal").GetComponent<AudioSource>().Play();
                        break;
                    }
            }
        }
        else {
            print("NONE IN BAG");
        }
    }

    /// <summary>
    /// Health is copied back only if a monster is out. The team is saved and uiManager.StopAR runs
    /// before the Map scene loads.
    /// </summary>
    public void RunAway() {
        if (this.myMonster != null) {
            this.currentTeamMember.Health = this.myMonster.Health;
        }
        this.monsterManager.SaveMobs();

        Destroy(this.myMonster);
        Destroy(this.opponentMonster);

        this.uiManager.StopAR();

        SceneManager.LoadScene("Map");
    }
}
