/*
 * Destroys itself after 0.3 seconds of frame time and, until then, deals its attack to the first
 * player actor whose collider it enters.
 */
using UnityEngine;

// Hits the player once during its short life, then goes away.
public class Shockwave : MonoBehaviour {
	public Attack attack;
	
	protected Timer lifeTimer = new Timer(0.3f);
	protected bool hasHit = false;
	
	protected virtual void Update() {
		lifeTimer.Step();
		if (lifeTimer.Done) {
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D collision) {
		HitHandler(collision);
	}
	
	/// <summary>
	/// Unlike a projectile, a hit does not destroy the wave, so it lasts until its timer ends.
	/// </summary>
	protected void HitHandler(Collider2D collision) {
		if (hasHit) {
			return;
		}
		
		Actor actor = Hitbox.GetActorFromCollider(collision);
		if (actor == null || actor.type != Actor.ActorType.Player) {
			return;
		}
		
		hasHit = true;
		actor.TakeDamage(attack, transform);
	}
}
