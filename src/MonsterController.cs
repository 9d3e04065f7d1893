/*
 * Holds a battle monster's live state. Initialize derives stats and max health from type and
 * level. TakeDamage lowers Health, clamps it at zero and sets Dead. Attack and hit reactions fire
 * Animator triggers. GameManager reads Dead and HealthPercent every frame, and AttackPower when
 * dealing damage.
 */
using UnityEngine;

public class MonsterController : MonoBehaviour {
    public MonsterRef MonsterRef;
    public int Level;
    public float Health;
    public bool Mine;

    private Animator animator;
    public Monster MonsterStats;
    public bool Dead;
    public float MaxHealth = 100f;

    public float AttackPower {
        get {
            // Example: base attack 10 at level 2 gives 10 + 0.1 * 20 * 2 - 1 = 13.
            return (this.MonsterStats.AttackPower + ((this.MonsterStats.AttackPower / 100) * 20 * this.Level - 1));
        }
    }

    public float HealthPercent {
        get {
            return (this.Health / this.MaxHealth)*100;
        }
    }

    // Use this for initialization
    void Start () {
        this.animator = this.GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
        // Tests
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            // Keys 1 and 2 make each monster with this component attack or take 10 damage.
            this.Attack();
        }

        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            this.TakeDamage(10);
        }
    }

    public void Initialize(MonsterRef monsterRef, int level) {

        this.MonsterRef = monsterRef;
        this.Level = level;
        
        this.MonsterStats = Monster.GetMonsterByRef(monsterRef);
        // BaseHealth 100 at level 3 gives 20 * 3 - 1 = 59 bonus and 159 max health; Health starts
        // full.
        float levelBonus = (this.MonsterStats.BaseHealth / 100) * 20 * level - 1;
        this.MaxHealth = this.MonsterStats.BaseHealth + levelBonus;
        this.Health = this.MaxHealth;
    }

    public void Attack() {
        if (this.Dead) { return; }

        // Trigger attack animation
        this.animator.SetTrigger("Attack");
    }

    public void TakeDamage(float amount) {
        if (this.Dead) { return; }

        // Play reaction animation
        Invoke("HitAnim", 0.25f);

        // Update health
        this.Health -= amount;

        // Check for death
        if (this.Health <= 0) {
            this.Health = 0;
            this.Die();
        }
    }

    void Die() {
        // Mark dead
        this.Dead = true;
    }

    void HitAnim() {
        if (this.Dead) { return;  }

        // Make the animation call
        this.animator.SetTrigger("Hit");
    }
}
