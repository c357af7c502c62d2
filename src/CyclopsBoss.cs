/*
 * Drives a boss that walks to a spot beside the player and picks one of three attacks, each frame
 * in StateLogic. Heavy attacks win once their cooldown is done, and they run in a cycle of club,
 * club, bash. The attack animation's Spine events then play sounds, shake the camera and spawn
 * shockwaves. HitboxHandler applies currentAttack to each actor at most once per attack. When the
 * Death animation completes, AnimationHandler calls Die, which keeps the object alive.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using CustomAudio;

// A boss fight with a giant cyclops ogre.
public class CyclopsBoss : EnemyBoss
{
	[Header("References")]
	public GameObject clubCollisionPoint;
	public GameObject bashCollisionPoint;
	
	[Header("Attacks")]
	public Attack fistAttack;
	[Space]
	public GameObject shockwaveObject;
	public GameObject movingShockwaveObject;
	public Attack clubAttack;
	[Space]
	public Attack bashAttack;
	
	[Header("Audio")]
	public AudioClip footstepSoundA;
	public AudioClip footstepSoundB;
	public AudioClip attackSwipeSound;
	public AudioClip clubHitFloorSound;
	public AudioClip bashHitFloorSound;
	public AudioClip hitSound;
	public AudioClip deathSound;
	public AudioClip deathHitFloorSound;
	
	/// <summary>
	/// Each timer is stepped every frame that the boss is not attacking and restarted when an
	/// attack starts.
	/// </summary>
	protected Timer fistAttackCooldown = new Timer(2.5f, 0.5f);
	protected Timer fistAttackFuse = new Timer(0.5f, 0.2f);
	/// <summary>
	/// The x value is the horizontal gap kept from the player. The y value is how far the target's
	/// height may differ from the player's.
	/// </summary>
	protected Vector2 fistAttackRange = new Vector2(4f, 0.35f); // How close will I need to be before to dare to fist attack.
	protected float xRangeSlack = 0.8f;
	protected float fistAttackWidth = 3f;
	
	protected Timer heavyAttackCooldown = new Timer(6f, 1f);
	/// <summary>
	/// The next heavy attack is a bash when this reaches bashTargetCount. Starting at 1, counts 1
	/// and 2 give clubs and 3 gives a bash, then the count wraps back to 1.
	/// </summary>
	protected int heavyAttackCount = 1;
	protected int bashTargetCount = 3;
	protected float heavyAttackRange = 1f;
	/// <summary>
	/// Stepped only while a bash is due. Once it is done, the bash fires even if the player is not
	/// lined up vertically.
	/// </summary>
	protected Timer bashFuse = new Timer(3f, 0f);
	
	/// <summary>
	/// True from the start of an attack until the AttackEnd event or leaving Attacking.
	/// HitboxHandler deals damage only while it is set.
	/// </summary>
	protected bool attackActive = false;
	/// <summary>
	/// Actors already hit by the current attack. It is cleared on AttackBegin and on leaving
	/// Attacking, so each attack damages each actor once.
	/// </summary>
	protected List<Actor> attackHitActors = new List<Actor>();
	protected Attack currentAttack;
	
	protected float currentAttackWidth = 0.0f;
	
	/// <summary>
	/// Alternates between 0 and 1 to pick footstep sound A or B.
	/// </summary>
	protected int footstepSoundIndex = 0;

	protected Vector2 targetLocation = Vector2.zero;
	protected float locationReachRadius = 0.5f;

	protected override void Start () {
		base.Start ();
		targetLocation = Position2D;
	}

	protected override void StateLogic() {
		// Cooldown
		if (ActiveState != State.Attacking) {
			fistAttackCooldown.Step();
			heavyAttackCooldown.Step();
		}
		
		// Calculate target location
		if (Player != null)
		{
			// dirRight is +1 when the player is left of the boss, so the target stays on the
			// boss's side of the player. Player (10,0) and boss (16,1) give target (14, 0.35),
			// with y clamped to within 0.35 of the player.
			float dirRight = (Player.Position2D.x < Position2D.x) ? 1 : -1;
			targetLocation = new Vector2(Player.Position2D.x + fistAttackRange.x * dirRight,
				Mathf.Clamp(Position2D.y, Player.Position2D.y - fistAttackRange.y, Player.Position2D.y + fistAttackRange.y));
		}
		else
		{
			targetLocation = Position2D;
		}
		
		// Attack
		if (Player != null && ActiveState != State.Attacking) {
			if (heavyAttackCooldown.Done) {
				// Should we heavy attack?
				bool doBash = heavyAttackCount >= bashTargetCount;
				if (doBash) {
					bashFuse.Step();
				}
				// Vertical alignment within heavyAttackRange starts a club or a due bash. A due
				// bash also starts once bashFuse is done, however far apart they are vertically.
				if (Mathf.Abs(Player.Position2D.y - Position2D.y) < heavyAttackRange || (doBash && bashFuse.Done)) {
					ActiveState = State.Attacking; // Start attack!
					heavyAttackCooldown.Restart();
					bashFuse.Restart();
					// Restarting the fist cooldown keeps a fist attack from following right after
					// a heavy attack.
					fistAttackCooldown.Restart ();

					if (!doBash) {
						currentAttack = clubAttack;
					}
					else {
						currentAttack = bashAttack;
					}
					// Heavy attacks use zero width for the direct hit check. They also spawn
					// shockwaves from AnimationEventHandler.
					currentAttackWidth = 0.0f;
					
					attackActive = true;
					
					// Switch to Attack animation
					if (!doBash) {
						activeEntry = skeleton.state.SetAnimation(0, "Club Attack", false);
					} else {
						activeEntry = skeleton.state.SetAnimation(0, "Bash Attack", false);
					}
					
					heavyAttackCount++;
					if (heavyAttackCount > bashTargetCount) {
						heavyAttackCount = 1;
					}
				}
			} else if (ReachedTargetLocation) {
					
				// Should we light attack yet?
				fistAttackFuse.Step ();
				// A fist attack needs both the cooldown and the fuse. The fuse only advances while
				// the boss stands at the target, so it must wait there first.
				if (fistAttackCooldown.Done && fistAttackFuse.Done) {
					ActiveState = State.Attacking; // Start attack!
					fistAttackCooldown.Restart();
					fistAttackFuse.Restart();

					currentAttack = fistAttack;
					currentAttackWidth = fistAttackWidth;
					
					attackActive = true;
					
					// Switch to Attack animation
					activeEntry = skeleton.state.SetAnimation(0, "Fist Attack", false);
				}

			} else {
				// Reset fuse, so we always wait for a new walk time.
				fistAttackFuse.Restart();
			}
		}
		
		// Handle walking to the right location
		if (!ReachedTargetLocation) {
			// The direction is normalized, so the boss moves at moveSpeed however far away the
			// target is. This runs in every state, but only the Running case applies it.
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
				// Always flip towards the player.
				if (Player != null) {
					flipFacingDirection = (Player.Position2D.x < Position2D.x);
				}
			
				// Switch to Idle animation
				if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Idle") {
					activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
				}
			}
			
			break;
		case State.Running:
			if (desiredMovement.magnitude <= 0) {
				ActiveState = State.Idle;
			} else {
				// EnemyBoss.Update clears velocityVector before StateLogic. After this it adds
				// knockback and the vertical ratio.
				velocityVector = desiredMovement;
				if (desiredMovement.x != 0) {
					flipFacingDirection = desiredMovement.x < 0;
				}
				
				// Switch to Run animation
				if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Run") {
					activeEntry = skeleton.state.SetAnimation(0, "Run", true);
				}
			}
			
			break;
		case State.Special:
			break;
		case State.Hit:
			break;
		case State.Attacking:
			break;
		}
	}
	
	/// <summary>
	/// The ActiveState setter calls this before the new state is stored. Leaving Attacking by any
	/// path, including death, disarms the hit check.
	/// </summary>
	protected override void StateCleanup(State oldState, State newState) {
		if (oldState == State.Attacking && newState != State.Attacking) {
			attackActive = false;
			attackHitActors.Clear();
		}
	}
	
	/// <summary>
	/// Only completions of activeEntry count. Interruptions arrive with didComplete false, and the
	/// track-1 "Hit Color" entry is never activeEntry, so both are ignored.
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
		case State.Dead:
			Debug.Log ("Die");
			// Runs only after the Death animation set in TakeDamage completes.
			Die(true);
			break;
		}
	}
	
	protected override void AnimationEventHandler (Spine.TrackEntry entry, Spine.Event e) {
		// These locals are declared once because all switch cases share one scope.
		GameObject wave;
		Shockwave sw;
		GameObject movingWave;
		MovingShockwave msw;
		switch (e.data.Name) {
		case "AttackBegin":
			attackHitActors.Clear();
			break;
		case "AttackEnd":
			attackActive = false;
			break;
		case "ClubHitFloor":
			AudioManager.Instance.Play(clubHitFloorSound, 1.0f, "Effects");
			GameCamera.Instance.ShakeScreen(new TimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration, true));
			// The stationary wave lands at the club point's x, 0.2 above the boss's feet. A
			// second, moving wave travels the way the boss faces: a flipped boss faces -x.
			wave = GameObject.Instantiate(shockwaveObject, new Vector2(clubCollisionPoint.transform.position.x, transform.position.y + 0.2f), Quaternion.identity);
			sw = wave.GetComponent<Shockwave>();
			sw.attack = clubAttack;
			movingWave = GameObject.Instantiate(movingShockwaveObject, new Vector2(clubCollisionPoint.transform.position.x, transform.position.y + 0.2f), Quaternion.identity);
			msw = movingWave.GetComponent<MovingShockwave>();
			msw.Direction = new Vector2(flipFacingDirection ? -1 : 1, 0);
			msw.attack = clubAttack;
			break;
		case "BashHitFloor":
			AudioManager.Instance.Play(bashHitFloorSound, 1.0f, "Effects");
			GameCamera.Instance.ShakeScreen(new TimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration, true));
			wave = GameObject.Instantiate(shockwaveObject, new Vector2(bashCollisionPoint.transform.position.x, transform.position.y + 0.2f), Quaternion.identity);
			sw = wave.GetComponent<Shockwave>();
			sw.attack = bashAttack;
			// dir takes -1 then 1, so the bash sends one moving wave each way along x.
			for (int dir = -1; dir < 2; dir += 2) {
				movingWave = GameObject.Instantiate(movingShockwaveObject, new Vector2(bashCollisionPoint.transform.position.x, transform.position.y + 0.2f), Quaternion.identity);
				msw = movingWave.GetComponent<MovingShockwave>();
				msw.Direction = new Vector2(dir, 0);
				msw.attack = bashAttack;
			}
			break;
		case "SoundEvent - SwipeAttack":
			AudioManager.Instance.Play(attackSwipeSound, 1.0f, "Effects");
			break;
		case "Footstep":
			GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.LightIntensity, ScreenShake.QuickDuration));
			AudioManager.Instance.Play((footstepSoundIndex == 0) ? footstepSoundA : footstepSoundB, 1.0f, "Effects");
			// Toggles between 0 and 1 so the two footstep clips alternate.
			footstepSoundIndex = 1 - footstepSoundIndex;
			break;
		case "DeathHitFloor":
			GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.HeavyIntensity, ScreenShake.MediumDuration));
			AudioManager.Instance.Play(deathHitFloorSound, 1.0f, "Effects");
			break;
		default:
			Debug.LogWarning("EnemyBoss: uncaught animation event " + e.data.Name);
			break;
		}
	}
	
	protected override void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType) {
		// Contact counts only inside the AttackBegin/AttackEnd window of an attack. Any actor type
		// can be hit, not only the player.
		if (ActiveState != State.Attacking || !attackActive) {
			return;
		}
		
		Actor target = Hitbox.GetActorFromCollider(collision);
		if (target == null) {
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
	
	public override void TakeDamage(Attack attack, Transform attacker) {
		// Ignores hits once health is used up, so the death sequence starts only once.
		if (health <= 0) {
			return;
		}
		
		health -= attack.Damage;
		
		Spine.TrackEntry entry = skeleton.state.SetAnimation(1, "Hit Color", false);
		entry.mixDuration = 0;
		
		if (health > 0) {
			Audio hitAudio = AudioManager.Instance.Play(hitSound, 1.0f, "Effects");
			hitAudio.Pitch += Random.Range(-0.15f, 0.15f);
			
			// While attacking the boss still loses health and flashes, but the attack is not
			// interrupted.
			if (ActiveState != State.Attacking) {
				ActiveState = State.Hit;
				
				flipFacingDirection = attacker.position.x < transform.position.x;
	
				// Switch to hit animation
				activeEntry = skeleton.state.SetAnimation(0, "Hit", false);
				activeEntry.mixDuration = 0;
			}
		} else {
			// On the killing blow music stops and the Death animation plays. Update stops running
			// StateLogic now that IsAlive is false.
			AudioManager.Instance.StopMusic();
			AudioManager.Instance.Play(hitSound, 1.0f, "Effects");
			
			ActiveState = State.Dead;
			
			flipFacingDirection = attacker.position.x < transform.position.x;
			activeEntry = skeleton.state.SetAnimation(0, "Death", false);
			activeEntry.mixDuration = 0;
		}
	}
	
	protected override void Die(bool shouldDestroy = true) {
		// Always forwards false whatever shouldDestroy is, so Enemy still grants experience but no
		// destruction is requested here.
		base.Die(false);
	}
	
	// Some basic helpers
	protected virtual bool ReachedTargetLocation {
		get {
			return (targetLocation - Position2D).magnitude <= locationReachRadius;
		}
	}
	
	protected override void OnDrawGizmosSelected() {
		base.OnDrawGizmosSelected();
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(targetLocation, locationReachRadius);
	}
}
