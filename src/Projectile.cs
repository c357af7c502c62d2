/*
 * Moves by direction times speed every frame and, on entering a collider that belongs to a player
 * actor, deals its attack once and destroys itself.
 */
using UnityEngine;

// Flies along its direction and hits the player once.
public class Projectile : MonoBehaviour {
	public Attack attack;
	public float speed = 20f;
	
	protected Vector2 direction;
	protected bool hasHit = false;
	
	public virtual Vector2 Direction {
		get { return direction; }
		set { direction = value; }
	}
	
	protected virtual void Start() {
	}
	
	protected virtual void Update() {
		transform.position += (Vector3)(direction * speed * Time.deltaTime);
	}
	
	void OnTriggerEnter2D(Collider2D collision) {
		if (hasHit) {
			return;
		}
		
		Actor actor = Hitbox.GetActorFromCollider(collision);
		if (actor == null || actor.type != Actor.ActorType.Player) {
			return;
		}
		
		// This is set before Destroy because Destroy only takes effect when the frame ends, so any
		// further trigger in the same frame must be ignored.
		hasHit = true;
		actor.TakeDamage(attack, transform);
		Destroy(gameObject);
	}
}
