/*
 * A flying minion that steers toward a point just below the player and damages the player whenever
 * it is inside a box around them and its cooldown timer has finished. Each StateLogic call limits
 * how much the velocity may change, so the bat curves toward the target instead of turning
 * instantly. Non-Bash hits lower health and play hit and chirp sounds at a random pitch. When the
 * state is interruptable, a hit also switches to Hit with knockback and a one-shot Hit animation,
 * whose completion returns the bat to Idle through AnimationHandler. On death it spawns a splat
 * prefab and is destroyed.
 */
using UnityEngine;
using Spine;
using CustomAudio;

public class Bat : EnemyMinion {
	public GameObject deathSplatPrefab;
	
	[Header("Attacking")]
	public Attack attack;
	
	[Header("Audio")]
	public AudioClip wingFlapSound;
	public AudioClip chirpSound;
	
	// Private fields
	protected Timer attackCooldown = new Timer(1.2f, 0.2f);
	protected Vector2 attackRange = new Vector2(1.5f, 0.5f);
	protected Vector2 targetLocation = Vector2.zero;
	protected Vector2 randomOffset = Vector2.zero;
	protected Vector2 randomOffsetAmount = new Vector2(0.2f, 0.1f);
	protected float locationReachRadius = 1.0f;
	protected Vector2 movementVector = Vector2.zero;
	protected float maxSpeed = 8;
	protected float maxSteering = 0.8f;
	
	// Properties
	protected override int ExperienceWorth {
		// The base worth is scaled by the current level's level2ExpMod and truncated, so 10 with a
		// mod of 1.5 gives 15, and 1.25 gives 12.
		get { return (int)(base.ExperienceWorth*LevelsManager.Instance.currentLevel.level2ExpMod); }
	}
	
	// Lifecycle
	protected override void Start() {
		base.Start(); // always make sure to call base.Start() if overriding Start()!
		
		// The offset is picked once per bat, within ±0.2 on x and ±0.1 on y, so several bats aim
		// at slightly different points around the player.
		randomOffset = new Vector2(Random.Range(-randomOffsetAmount.x, randomOffsetAmount.x), Random.Range(-randomOffsetAmount.y, randomOffsetAmount.y));
	}
	
	// Private methods
	protected override void StateLogic() {
		if (Player != null) {
			// With no player the target keeps its last value, so the bat keeps flying toward where
			// the player was.
			targetLocation = Player.Position2D+new Vector2(0f, -0.2f)+randomOffset;
		}
		
		desiredMovement = (targetLocation-Position2D).normalized*maxSpeed;
		// Steering is capped at 0.8 per call, so going from rest to the top speed of 8 takes at
		// least ten calls, and reversing direction takes about twenty.
		Vector2 steering = Vector2.ClampMagnitude(((Vector2)desiredMovement)-movementVector, maxSteering);
		movementVector = Vector2.ClampMagnitude(movementVector+steering, maxSpeed);
		velocityVector = movementVector;
		
		// attack
		attackCooldown.Step();
		// IsWithinAttackRange returns false when Player is null, so the TakeDamage call below is
		// never reached without a player.
		if (attackCooldown.Done && IsWithinAttackRange()) {
			attackCooldown.Restart();
			Player.TakeDamage(attack, transform);
		}
		
		// animate sprite
		if (ActiveState != State.Hit) {
			if (desiredMovement.x != 0) {
				// A zero horizontal x leaves the facing unchanged instead of snapping to one side.
				flipFacingDirection = desiredMovement.x >= 0;
			}
		
			// Idle is only set when something else is playing, so the looping animation is not
			// restarted every frame.
			if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Idle") {
				activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
			}
		}
	}
	
	protected override void StateCleanup(State oldState, State newState) {
	}
	
	// Spine callbacks
	protected override void AnimationHandler(TrackEntry entry, bool didComplete) {
		if (!didComplete) return;
		if (entry != activeEntry) return;
		
		switch (ActiveState) {
			case State.Attacking: {
				ActiveState = State.Idle;
				break;
			}
			case State.Hit: {
				ActiveState = State.Idle;
				break;
			}
		}
	}
	
	protected override void AnimationEventHandler(TrackEntry entry, Spine.Event e) {
		switch (e.data.Name) {
			case "AttackBegin": {
				break;
			}
			case "AttackEnd": {
				isStateInterruptable = true;
				break;
			}
			case "SoundEvent - SwipeAttack": {
				AudioManager.Instance.Play(attackAudioClip, 1, "Effects");
				break;
			}
			case "SoundEvent - WingFlap": {
				AudioManager.Instance.Play(wingFlapSound, 1, "Effects");
				break;
			}
			default: {
				Debug.LogWarning("EnemyMinion: uncaught animation event "+e.data.Name);
				break;
			}
		}
	}
	
	protected bool IsWithinAttackRange() {
		if (Player == null) {
			return false;
		}
		
		// The box is centred on the player and spans attackRange on each side, so the bat must be
		// within 1.5 horizontally and 0.5 vertically of the player's position.
		Bounds2D attackArea = new Bounds2D(Player.Position2D, attackRange*2.0f);
		return attackArea.Contains(Position2D);
	}
	
	public override void TakeDamage(Attack attack, Transform attacker) {
		// Bash attacks are ignored completely: no damage, no sound and no knockback.
		if (attack.type == Attack.AttackType.Bash) {
			return;
		}
		
		health -= attack.Damage;
		AudioManager.Instance.Play(hitSound, 1, "Effects").Pitch += Random.Range(-0.1f, 0.1f);
		AudioManager.Instance.Play(chirpSound, 1, "Effects").Pitch += Random.Range(-0.1f, 0.1f);
		
		if (isStateInterruptable) {
			ActiveState = State.Hit;
			Vector2 displacement = transform.position-attacker.position;
			knockbackVector = displacement.normalized*attack.knockback;
			flipFacingDirection = attacker.position.x >= transform.position.x;
			activeEntry = skeleton.state.SetAnimation(0, "Hit", false);
			// A mix duration of zero makes the hit pose appear at once, with no blend from the
			// previous animation.
			activeEntry.mixDuration = 0;
		}
	}
	
	protected override void Die(bool shouldDestroy = true) {
		// spawn death splat
		Instantiate(deathSplatPrefab, skeleton.transform.position, Quaternion.identity);

		DieAndDestroy();
	}
	
	protected override void OnDrawGizmosSelected() {
		base.OnDrawGizmosSelected(); // always make sure to call this if overriding method!
		
		// Attack range box
		if (Player != null) {
			Gizmos.color = Color.yellow;
			// This draws the same box that IsWithinAttackRange tests.
			Gizmos.DrawWireCube(Player.Position2D, attackRange*2);
		}
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(targetLocation, locationReachRadius);
	}
}
