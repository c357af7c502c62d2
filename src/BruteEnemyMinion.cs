using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using CustomAudio;

/// <summary>
/// Walks to a random spot beside the player and attacks from there, in a fixed cycle of fist, fist,
/// floor bash.
/// </summary>
public class BruteEnemyMinion : EnemyMinion
{
	/// <summary>
	/// Shared by every brute. Each instance adds itself in Start and removes itself in OnDestroy.
	/// </summary>
	protected static List<BruteEnemyMinion> enemiesTypeList = new List<BruteEnemyMinion>();
	
	[Header("Attacking")]
	public Attack fistAttack;
	[Space]
	public Attack bashAttack;
	public GameObject bashShockwaveObject;
	
	[Header("Audio")]
	public AudioClip bashHitFloorSound;
	
	protected float fistAttackWidth = 2f;
	protected Timer attackCooldown = new Timer(2f, 0.0f);
	protected Timer attackFuse = new Timer(0.7f, 0.2f);
	protected float attackHits = 0.0f;
	protected float attackHitsBeforeBash = 2.0f;
	protected bool isBlocking = false;
	/// <summary>
	/// Actors already damaged by the current attack, so each one is hit at most once per swing.
	/// </summary>
	protected List<Actor> attackHitActors = new List<Actor>();
	protected int hitsBeforeBlock = 4;
	protected int blockHitsBeforeBash = 4;
	protected int hitsCounter = 0;
	protected Attack currentAttack;
	protected float currentAttackWidth = 0.0f;
	
	protected float minCameraEdgePadding = 5.0f; // The distance to keep ourselves minimally distanced from the camera edges.
	protected Vector2 targetLocation = Vector2.zero; // The global target position, can be computed and cached by realtive location.
	protected Vector2 targetRelativeLocation = Vector2.zero; // The target relative to the player, at which to stand and attack when in range.
	protected float minXDist = 2f; // The minimal x distance from the player, when he's at the center of the screen.
	protected Vector2 targetLocationSize = new Vector2(3f, 2f); // The size of the target grid when using randomness.
	protected float locationReachRadius = 0.5f; // The radius to start attacking on a location where we think we are close enough.
	
	/// <summary>
	/// Which side of the player to stand on: -1 is left, 1 is right.
	/// </summary>
	protected int targetSide = 1;

	protected override int ExperienceWorth {
		get {
			// The cast truncates, e.g. a worth of 10 with a mod of 1.25 gives 12, not 12.5.
			return (int) (base.ExperienceWorth * LevelsManager.Instance.currentLevel.level2ExpMod);
		}
	}

	protected override void Start() {
		base.Start();
		enemiesTypeList.Add(this);
		targetLocation = Position2D;
		if (Player != null) {
			targetSide = (Position2D.x < Player.Position2D.x) ? -1 : 1;
		}
	}
	
	protected override void OnDestroy() {
		enemiesTypeList.Remove(this);
		base.OnDestroy();
	}
	
	// Use this to perform ai execution every fixed amount of time.
	protected override void ThinkTicLogic() {
	}
	
	// Use this to perform per-iteration logic, should set the desired acceleration and such.
	protected override void StateLogic() {
		
		// Ease of use
		Bounds2D targetBounds = GetTargetZoneBounds();
		// This is measured against last frame's target, before the side and zone checks below move
		// it.
		bool reachedTargetLocation = (targetLocation - Position2D).magnitude <= locationReachRadius;
		
		// Make sure we didn't advance over to the other side of the player.
		Bounds2D cameraBounds = GameCamera.Instance.GetViewBounds();
		// If the player is near the left camera edge there is no room on the left, so switch to
		// the right and pick a new spot.
		if (!cameraBounds.ContainsX(Player.Position.x - minCameraEdgePadding) && targetSide != 1) {
			targetSide = 1;
			CalcTargetRelativeLocation();
		}
		if (!cameraBounds.ContainsX(Player.Position.x + minCameraEdgePadding) && targetSide != -1) {
			targetSide = -1;
			CalcTargetRelativeLocation();
		}
		
		// Make sure we're looking at the right direction
		int shouldFaceSide = (Player.Position.x < Position2D.x) ? 1 : -1;
		// Only switch to the side we are already on when that side has room on camera, so the edge
		// rules above win.
		if (targetSide != shouldFaceSide && cameraBounds.ContainsX(Player.Position.x + shouldFaceSide * minCameraEdgePadding)) {
			// Flip our facing side as well, this will be the convention we use to use later.
			targetSide = shouldFaceSide;
			CalcTargetRelativeLocation();
		}
		
		// Zero means no spot has been picked yet.
		if (targetRelativeLocation == Vector2.zero) {
			CalcTargetRelativeLocation();
		}
		
		// Make sure the target is inside the target bounds.
		if (!targetBounds.ContainsX(targetLocation.x)) {
			targetLocation.x = targetRelativeLocation.x + Player.Position.x;
		}
		if (!targetBounds.ContainsY(targetLocation.y)) {
			targetLocation.y = targetRelativeLocation.y + Player.Position.y;
		}
		
		// Cooldown
		if (ActiveState != State.Attacking) {
			attackCooldown.Step();
		}
		// If we're at the required location, start attack.
		if (reachedTargetLocation) {
			// The fuse only advances while we stand at the target. Leaving it restarts the fuse,
			// so the wait must be unbroken.
			attackFuse.Step();
			if (attackCooldown.Done && attackFuse.Done) {
				attackFuse.Restart();
				attackCooldown.Restart();
				ActiveState = State.Attacking;
				
				// attackHits runs 0, 1 with punches, then bashes at 2 and resets, giving fist,
				// fist, bash.
				if (attackHits < attackHitsBeforeBash) { // Punch the player.
					attackHits++;
					currentAttack = fistAttack;
					currentAttackWidth = fistAttackWidth;

					activeEntry = skeleton.state.SetAnimation(0, "Fist Attack", false);
					// A zero mix starts the attack pose at once instead of blending from the run
					// or idle pose.
					activeEntry.mixDuration = 0;
				} else { // Bash the floor.
					attackHits = 0;
					currentAttack = bashAttack;
					currentAttackWidth = 0.0f;

					activeEntry = skeleton.state.SetAnimation(0, "Bash Attack", false);
					activeEntry.mixDuration = 0;	
				}
			}
		} else {
			attackFuse.Restart();
		}
		
		// Handle walking to the right location
		if (!reachedTargetLocation) {
			Vector2 directionVector = targetLocation - Position2D;
			desiredMovement = directionVector.normalized * moveSpeed;
		} else {
			desiredMovement = new Vector3(0.0f, 0.0f, 0.0f);
		}
		
		// Handle state logic
		switch (ActiveState) {
		case State.Idle:
			// Handle movement
			if (desiredMovement.magnitude > 0) {
				ActiveState = State.Running;
			} else {
				if (Player != null) {
					flipFacingDirection = (Player.Position2D.x < Position2D.x);
				}
				if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Idle") {
					activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
				}
			}
			
			break;
		case State.Running:
			if (desiredMovement.magnitude <= 0) {
				ActiveState = State.Idle;
			} else {
				velocityVector = desiredMovement;
				if (desiredMovement.x != 0) {
					flipFacingDirection = desiredMovement.x < 0;
				}
				
				if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Run") {
					activeEntry = skeleton.state.SetAnimation(0, "Run", true);
			  }
			}
			
			break;
		case State.Hit:
			break;
		case State.Attacking:
			break;
		}
	}
	
	/// <summary>
	/// Clear the hit list whenever an attack ends, including when it is cut short, so the next
	/// attack can hit again.
	/// </summary>
	protected override void StateCleanup(State oldState, State newState) {
		if (oldState == State.Attacking && newState != State.Attacking) {
			attackHitActors.Clear();
		}
	}
	
	/// <summary>
	/// Only a completed track-0 entry we started ends Attacking or Hit. Interruptions, stale
	/// entries and the track-1 "Hit Color" flash are ignored.
	/// </summary>
	protected override void AnimationHandler(Spine.TrackEntry entry, bool didComplete) {
		if (!didComplete) {
			return;
		}
		
		if (entry != activeEntry) {
			return;
		}
		
		switch (ActiveState) {
		case State.Attacking:
			ActiveState = State.Idle;
			break;
		case State.Hit:
			ActiveState = State.Idle;
			break;
		}
	}
	
	protected override void AnimationEventHandler (Spine.TrackEntry entry, Spine.Event e) {
		switch (e.data.Name) {
		case "AttackBegin":
			attackHitActors.Clear();
			break;
		case "AttackEnd":
			isStateInterruptable = true;
			break;
		case "BashHitFloor":
			AudioManager.Instance.Play(bashHitFloorSound, 1.0f, "Effects");
			GameCamera.Instance.ShakeScreen(new TimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration, true));
			// Spawned slightly above our feet. The shockwave carries the bash damage, because the
			// bash width is 0.
			GameObject shockwave = GameObject.Instantiate(bashShockwaveObject, transform.position + new Vector3(0.0f, 0.2f, 0.0f), Quaternion.identity);
			Shockwave sw = shockwave.GetComponent<Shockwave>();
			sw.attack = bashAttack;
			break;
		case "SoundEvent - SwipeAttack":
			AudioManager.Instance.Play(attackAudioClip, 1.0f, "Effects");
			break;
		default:
			Debug.LogWarning("EnemyMinion: uncaught animation event " + e.data.Name);
			break;
		}
	}
	
	/// <summary>
	/// Only the player can be hit, and only once per attack, while in Attacking.
	/// </summary>
	protected override void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType) {
		if (ActiveState != State.Attacking) {
			return;
		}
		
		Actor target = Hitbox.GetActorFromCollider(collision);
		if (target == null || target.type != Actor.ActorType.Player) {
			return;
		}
		
		if (attackHitActors.Contains(target)) {
			return;
		}
		
		DepthExtent collisionBox = new DepthExtent(transform.position, currentAttackWidth);
		if (collisionBox.Overlaps(target.GetActorExtent())) {
			attackHitActors.Add(target);
			target.TakeDamage(currentAttack, transform);
		}
	}
	
	/// <summary>
	/// Damage, sound and colour flash always apply. The Hit state only starts when we are
	/// interruptable and not attacking, so attacks are never cancelled.
	/// </summary>
	public override void TakeDamage(Attack attack, Transform attacker) {
		health -= attack.Damage;
		Audio hitAudio = AudioManager.Instance.Play(hitSound, 1.0f, "Effects");
		hitAudio.Pitch += Random.Range(-0.2f, 0.2f);

		Spine.TrackEntry entry = skeleton.state.SetAnimation(1, "Hit Color", false);
		entry.mixDuration = 0;
		
		if (isStateInterruptable && ActiveState != State.Attacking) {
			ActiveState = State.Hit;
			hitsCounter++;
			// The knockback points away from the attacker, scaled by the attack's knockback.
			Vector2 directionVector = transform.position - attacker.position;
			knockbackVector = directionVector.normalized * attack.knockback;
			flipFacingDirection = attacker.position.x < transform.position.x;
		
			activeEntry = skeleton.state.SetAnimation(0, "Hit", false);
			activeEntry.mixDuration = 0;
		}
	}
	
	/// <summary>
	/// A random point inside the side's zone, relative to the player, e.g. x between 2 and 5 and y
	/// between -1 and 1 with the defaults on side 1.
	/// </summary>
	protected virtual void CalcTargetRelativeLocation() {
		Bounds2D targetBounds = GetTargetZoneBounds(true);
		targetRelativeLocation = new Vector2(
				UnityEngine.Random.Range(targetBounds.Min.x, targetBounds.Max.x),
				UnityEngine.Random.Range(targetBounds.Min.y, targetBounds.Max.y)
			);
	}
	
	protected virtual Bounds2D GetTargetZoneBounds(bool relativeToPlayer = false) {
		if (Player == null) {
			// There is no player to stand beside, so return default bounds.
			return new Bounds2D();
		}
		
		// Ease of use
		float playerDistOffset = minXDist + targetLocationSize.x / 2.0f;
		
		// Calculate the center of the zone.
		float xDist = targetSide * playerDistOffset;
		Vector2 centerPos = new Vector2(xDist, 0.0f);
		
		// Translate to the player's relative position.
		if (!relativeToPlayer) {
			centerPos += Player.Position2D;
		}
		
		return new Bounds2D(centerPos, targetLocationSize);
	}
	
	protected override void OnDrawGizmosSelected() {
		base.OnDrawGizmosSelected();
		
		if (Player != null) {
			Gizmos.color = Color.yellow;
			// Both candidate zones, left and right of the player.
			Gizmos.DrawWireCube(Player.Position2D - new Vector2(minXDist + targetLocationSize.x / 2.0f, 0), targetLocationSize);
			Gizmos.DrawWireCube(Player.Position2D + new Vector2(minXDist + targetLocationSize.x / 2.0f, 0), targetLocationSize);
		}
		
		if (targetRelativeLocation != Vector2.zero) {
			if (Player != null) {
				Gizmos.color = Color.cyan;
				Gizmos.DrawWireSphere(Player.Position2D + targetRelativeLocation, locationReachRadius);
			}
			
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(targetLocation, locationReachRadius);
		}
	}
}
