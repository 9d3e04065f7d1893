/*
 * Holds the stat table for each monster type. GetMonsterByRef builds a new Monster with base
 * health, attack power, attack rate and tame time; any type without its own case gets 100 health,
 * 10 attack, rate 1 and tame time 5. Names come from the enum value except for a few fixed
 * strings, and they serve as Resources paths for prefabs and markers.
 */
using UnityEngine;

public class Monster {
	public MonsterRef Reference;
	public string Name;
	public float BaseHealth = 100f;
	public float AttackPower = 100f;
	public float AttackRate = 1f;
	public float TameTime = 5f;

	/// <summary>
	/// attackRate and tameTime arrive as ints, so stats built here are whole numbers.
	/// </summary>
	public Monster(MonsterRef reference, string name, float baseHealth, float attackPower, int attackRate, int tameTime) {
		Reference = reference;
		Name = name;
		BaseHealth = baseHealth;
		AttackPower = attackPower;
		AttackRate = attackRate;
		TameTime = tameTime;
	}

    // Get the monster stats matching the chosen monster
    public static Monster GetMonsterByRef(MonsterRef reference) {
		switch (reference) {
			case (MonsterRef.Slime): return new Monster(reference, reference.ToString(), 75f, 5f, 1, 2);
			case (MonsterRef.Pinea): return new Monster(reference, reference.ToString(), 85f, 4f, 1, 2);
			case (MonsterRef.Fungling): return new Monster(reference, "Fungling", 120f, 8f, 2, 5);
			case (MonsterRef.Frogda): return new Monster(reference, reference.ToString(), 100f, 10f, 2, 5);
			case (MonsterRef.Blinky): return new Monster(reference, reference.ToString(), 125f, 20f, 3, 7);
			case (MonsterRef.Lampor): return new Monster(reference, reference.ToString(), 115f, 17f, 2, 7);
			case (MonsterRef.Aquadino): return new Monster(reference, "Aquadino", 150f, 16f, 2, 8);

            case (MonsterRef.Kuma): return new Monster(reference, "Kuma", 100f, 10f, 1, 5);
			case (MonsterRef.Azumon): return new Monster(reference, "Azumon", 100f, 10f, 1, 5);
			case (MonsterRef.Thumper): return new Monster(reference, reference.ToString(), 100f, 10f, 1, 5);

			default: return new Monster(reference, reference.ToString(), 100f, 10f, 1, 5);
		}
	}
}
