/*
 * Serializable data for one hit: its damage, knockback force and kind.
 */
using System;

[Serializable]
public class Attack {
	public enum AttackType {
		Light,
		Heavy,
		Bash
	}
	
	public int damage;
	public float knockback;
	public AttackType type;
	
	public int Damage {
		get { return damage; }
	}
}
