/*
 * Base for enemies. On Start it sets the actor type and full health and adds itself to a static
 * list of all enemies, leaving that list on destroy. On death it gives the player the experience
 * value from ExperienceWorth.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : Actor {
	protected static List<Enemy> globalEnemiesList = new List<Enemy>();
	
	protected PlayerActor playerInternal;
	public int experienceWorth;

	protected bool autoDie = true;

	/// <summary>
	/// Caches PlayerActor.Instance. Returns null while that player is not alive, so callers must
	/// null-check.
	/// </summary>
	protected PlayerActor Player {
		get {
			if (playerInternal == null) {
				playerInternal = PlayerActor.Instance;
			}
			if (playerInternal != null && !playerInternal.IsAlive()) {
				return null;
			}
			return playerInternal;
		}
	}

	/// <summary>
	/// Subclasses may scale this value; Die and DieAndDestroy read it instead of the field.
	/// </summary>
	protected virtual int ExperienceWorth {
		get {
			return experienceWorth;
		}
	}
	
	protected override void Start () {
		base.Start();
		
		type = ActorType.Enemy;
		health = MaxHealth;
		
		globalEnemiesList.Add(this);
	}
	
	protected override void OnDestroy () {
		globalEnemiesList.Remove(this);
		
		base.OnDestroy();
	}
	
	protected override void Die (bool shouldDestroy = true)
	{
		// Notify the player that we're dead
		if (Player != null) {
			Player.GainExperience(ExperienceWorth);
		}
		
		// And then self-destruct.
		base.Die (shouldDestroy);
	}
	
	// Die(true) without calling an override of Die again.
	protected void DieAndDestroy() {
		if (Player != null) {
			Player.GainExperience(ExperienceWorth);
		}
		base.Die(true);
	}
}
