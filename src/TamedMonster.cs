/*
 * Stored record of one owned monster. GameManager copies battle health into Health and adds
 * cumulative Exp, which it checks against level thresholds.
 */
using UnityEngine;

public class TamedMonster {
	public MonsterRef Monster;
	public int Level;
    public int Exp;
    public float Health;
    public AttackRef AttackRef;
    public string Nickname;

	public TamedMonster(MonsterRef monster, int level, int exp, float health, AttackRef attackRef, string nickname) {
		this.Monster = monster;
		Level = level;
        Exp = exp;
        Health = health;
        AttackRef = attackRef;
        Nickname = nickname;
	}
}
