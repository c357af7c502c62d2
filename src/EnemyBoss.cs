/*
 * Base state machine for bosses. Start hooks Spine end, complete and event callbacks, plus hitbox
 * callbacks, to virtual handlers for subclasses. Update resets velocityVector, runs StateLogic and
 * applies facing. It then adds decaying knockback and a vertical share of x movement. FixedUpdate
 * writes the result to the Rigidbody2D. Setting ActiveState always calls StateCleanup with the old
 * and new states first.
 */
using UnityEngine;
using Spine.Unity;

public class EnemyBoss : Enemy {
	// Base references
	protected Rigidbody2D rigidBody;
	protected SkeletonAnimation skeleton;
	protected HitboxHelper hitboxHelper;
	protected Collider2D groundCollider;
	protected Spine.TrackEntry activeEntry;
	
	// Display
	protected bool flipFacingDirection = false;
	
	// State
	protected State activeState = State.Idle;
	protected bool isInvulnerable = false;
	protected bool isStateInterruptable = true;
	
	// Movement
	[Header("Movement")]
	public float moveSpeed = 12f;
	public float verticalMoveRatio = 0.65f;
	
	protected Vector3 velocityVector = Vector3.zero;
	protected Vector3 knockbackVector = Vector3.zero;
	protected Vector3 desiredMovement = new Vector3(0, 0, 0);
	protected float knockbackDecay = 10f;
	
	// The states of the boss enemy
	protected enum State {
		Idle,
		Running,
		Hit,
		Attacking,
		Special,
		Dead
	}
	
	protected State ActiveState {
		get {
			return activeState;
		}
		// StateCleanup runs before the field changes, so overrides can still compare oldState with
		// newState.
		set {
			StateCleanup(activeState, value);
			activeState = value;
		}
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		// Acquire references.
		skeleton = gameObject.GetComponentInChildren<SkeletonAnimation>();
		// These subscriptions are removed in OnDestroy. The skeleton must be in the children and
		// the HitboxHelper on this object, or Start fails.
		skeleton.state.End += AnimationEndHandler;
		skeleton.state.Complete += AnimationCompleteHandler;
		skeleton.state.Event += AnimationEventHandler;
		
		flipFacingDirection = skeleton.initialFlipX;
		
		rigidBody = gameObject.GetComponent<Rigidbody2D>();
		groundCollider = gameObject.GetComponent<Collider2D>();
		
		hitboxHelper = gameObject.GetComponent<HitboxHelper>();
		hitboxHelper.OnHitbox += HitboxHandler;
	}
	
	protected override void OnDestroy () {
		// Remove event listeners
		skeleton.state.End -= AnimationEndHandler;
		skeleton.state.Complete -= AnimationCompleteHandler;
		skeleton.state.Event -= AnimationEventHandler;
		
		hitboxHelper.OnHitbox -= HitboxHandler;
		
		base.OnDestroy();
	}
	
	protected virtual void Update () {
		// Cleared before the early returns, so a dead boss sends zero velocity in FixedUpdate.
		velocityVector = new Vector3(0, 0, 0);
		
		if (Time.timeScale == 0) {
			return;
		}
		
		if (!IsAlive()) {
			return;
		}
		
		StateLogic();
	
		skeleton.skeleton.FlipX = flipFacingDirection;
		
		// Decay the knockback velocity
		if (knockbackVector.magnitude - knockbackDecay > 0) {
			knockbackVector = knockbackVector.normalized * (knockbackVector.magnitude - knockbackDecay);
		} else {
			knockbackVector = Vector2.zero;
		}
		velocityVector += knockbackVector;
		
		// Add z depth movement
		velocityVector.y += velocityVector.x * stairsVerticalRatio;
	}
	
	protected virtual void FixedUpdate () {
		velocityVector.z = 0;
		// The Vector3 becomes the Rigidbody2D's Vector2 velocity.
		rigidBody.velocity = velocityVector;
	}
	
	protected virtual void StateLogic() {
	}
	
	protected virtual void StateCleanup(State oldState, State newState) {
		// Override
	}
	
	// Called when the active animation is interrupted or completed
	protected virtual void AnimationEndHandler(Spine.TrackEntry entry) {
		AnimationHandler(entry, false);
	}
	
	protected virtual void AnimationCompleteHandler(Spine.TrackEntry entry) {
		AnimationHandler(entry, true);
	}
	
	protected virtual void AnimationHandler(Spine.TrackEntry entry, bool didComplete) {
		// Override
	}
	
	protected virtual void AnimationEventHandler (Spine.TrackEntry entry, Spine.Event e) {
		// Override
	}
	
	protected virtual void HitboxHandler (Hitbox hitbox, Collider2D collision, CollisionEventType eventType) {
		// Override
	}
	
	public override void TakeDamage(Attack attack, Transform attacker) {
	}
	
	// Some basic info for subclasses.
	public virtual bool IsAlive() {
		return Health > 0;
	}
	
	protected virtual void OnDrawGizmosSelected() {
		// Override
		// This function is called when the object is selected.
	}
}
