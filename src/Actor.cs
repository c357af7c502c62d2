/*
 * Base for anything with health that can die. Start fills health from MaxHealth, TakeDamage
 * subtracts from it, and Die marks the actor dead, raises OnDeath, then destroys the GameObject
 * unless asked not to. Subclasses override MaxHealth, TakeDamage and GetActorExtent; by default
 * the collider-taking TakeDamage forwards to the two-argument one.
 */
using UnityEngine;

public class Actor : MonoBehaviour {
	public enum ActorType {
		None,
		Player,
		Enemy
	}
	
	public ActorType type;
	
	// Health
	protected int health;
	[SerializeField] protected int maxHealth = 100;
	
	// Set by stairs, the vertical movement per horizontal movement.
	protected float stairsVerticalRatio = 0;
	
	public delegate void DeathEvent(Actor actor);
	public DeathEvent OnDeath;
	
	public int Health {
		get { return health; }
	}
	
	public virtual int MaxHealth {
		get { return maxHealth; }
	}
	
	public bool IsDead { get; protected set; }
	
	public Vector3 Position {
		get { return transform.position; }
	}
	
	public Vector2 Position2D {
		get { return transform.position; }
	}
	
	protected virtual void Start() {
		// MaxHealth is virtual, so a subclass's scaled value is read here, once, when Start runs.
		health = MaxHealth;
	}
	
	protected virtual void OnDestroy() {
	}
	
	public void EnterStairs(float ratio) {
		stairsVerticalRatio = ratio;
	}
	
	public void LeaveStairs() {
		stairsVerticalRatio = 0;
	}
	
	// The depth (y) the actor takes up, from its ground collider.
	public virtual DepthExtent GetActorExtent() {
		Bounds bounds = GetComponent<Collider2D>().bounds;
		// Only the y centre and height of the collider's world bounds are kept; x plays no part in
		// the extent.
		return new DepthExtent(bounds.center, bounds.size.y);
	}
	
	public virtual void TakeDamage(Attack attack, Transform attacker) {
		// The base version neither clamps nor calls Die, so health can go below zero here.
		health -= attack.Damage;
	}
	
	// Called with the collider that was hit.
	public virtual void TakeDamage(Attack attack, Transform attacker, Collider2D collision) {
		TakeDamage(attack, attacker);
	}
	
	protected virtual void Die(bool shouldDestroy = true) {
		IsDead = true;
		if (OnDeath != null) {
			OnDeath(this);
		}
		
		if (shouldDestroy) {
			Destroy(gameObject);
		}
	}
}
