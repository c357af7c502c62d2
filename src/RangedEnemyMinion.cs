/*
 * Ranged minion with no combat queue. It keeps its target x inside the camera view, minus padding.
 * After standing too close to the player for the retreat timer, it moves retreatDist away on its
 * own side. Whenever it has arrived and its cooldown is done, it plays an attack clip. The
 * projectile spawns at a followed bone on the CreateProjectile animation event and is aimed at the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

using Spine;
using Spine.Unity;

using CustomAudio;

public class RangedEnemyMinion : EnemyMinion
{
	/// <summary>
	/// Shared by every instance; entries are added in Start and removed in Die and OnDestroy.
	/// </summary>
	protected static List<RangedEnemyMinion> enemiesTypeList = new List<RangedEnemyMinion>();
	
	[Header("Spine Bones")]
	public BoneFollower attackBoneFollower;

	[Header("Attacking")]
	public GameObject projectile;

	protected Timer attackCooldown = new Timer(5f, 1);

	protected float minCameraEdgePadding = 5f;

	protected Vector2 targetLocation = Vector2.zero;
	protected float locationReachRadius = 0.5f;

	protected int targetSide = 1;
	protected Timer retreatTimer = new Timer(3f, 0);
	protected float retreatDist = 10;
	/// <summary>
	/// Horizontal closeness to the player that starts the retreat countdown.
	/// </summary>
	protected float minDist = 6;

	protected override int ExperienceWorth
	{
		get
		{
			return (int)(base.ExperienceWorth * LevelsManager.Instance.currentLevel.level1ExpMod);
		}
	}

	protected override void Start()
	{
		base.Start();
		RangedEnemyMinion.enemiesTypeList.Add(this);

		this.targetLocation = this.Position2D;

		if (this.Player != null)
		{
			this.targetSide = (this.Position2D.x < this.Player.Position2D.x ? -1 : 1);
		}

		if (this.attackBoneFollower == null)
		{
			Debug.LogWarning("RangedMinion: attackBoneFollower not set");
		}
	}

	protected override void OnDestroy()
	{
		RangedEnemyMinion.enemiesTypeList.Remove(this);

		base.OnDestroy();
	}

	protected override void StateLogic()
	{
		Bounds2D cameraViewBounds = GameCamera.Instance.GetViewBounds();
		bool hasReachedTarget = (this.targetLocation - (this.Position2D)).magnitude <= locationReachRadius;

		// Clamped every frame to the view minus padding. For example, a view x of 0 to 40 keeps
		// the target between 5 and 35. The y value is not adjusted here.
		this.targetLocation.x = Mathf.Clamp(this.targetLocation.x, cameraViewBounds.Min.x + this.minCameraEdgePadding, cameraViewBounds.Max.x - this.minCameraEdgePadding);

		// The retreat timer runs only while the minion stands at its target within minDist of the
		// player. Any other frame restarts it, so the closeness must last without a break.
		if (hasReachedTarget && Mathf.Abs(Position2D.x - Player.Position2D.x) < this.minDist)
		{
			this.retreatTimer.Step();
			if (this.retreatTimer.Done)
			{
				// The minion retreats on the side it already stands. For example, a player at 20
				// and a minion at 24 gives a target of 30, which the clamp can pull back inside
				// the view next frame.
				this.targetLocation.x = Player.Position2D.x + (Position2D.x > Player.Position2D.x ? 1 : -1) * this.retreatDist;
			}
		}
		else
		{
			this.retreatTimer.Restart();
		}

		if (!hasReachedTarget)
		{
			Vector2 direction = this.targetLocation - (this.Position2D);
			this.desiredMovement = direction.normalized * this.moveSpeed;
		}
		else
		{
			this.desiredMovement = Vector3.zero;
		}

		// The minion fires whenever it stands at its target with the cooldown done, whatever its
		// distance to the player.
		if (hasReachedTarget && this.ActiveState != State.Attacking && this.attackCooldown.Done)
		{
			this.attackCooldown.Restart();
			this.PerformAttack();
		}

		// The cooldown pauses only during Hit; it keeps running while attacking.
		if (this.ActiveState != State.Hit)
		{
			this.attackCooldown.Step();
		}

		switch (this.ActiveState)
		{
			case State.Idle:
			{
				if (this.desiredMovement.magnitude > 0)
				{
					this.ActiveState = State.Running;
					return;
				}

				if (this.Player != null)
				{
					this.flipFacingDirection = (this.Player.Position2D.x < this.Position2D.x);
				}

				if (this.activeEntry == null
					|| this.activeEntry.Animation == null
					|| this.activeEntry.Animation.Name != "Idle")
				{
					this.activeEntry = this.skeleton.state.SetAnimation(0, "Idle", true);
				}

				break;
			}
			case State.Running:
			{
				if (this.desiredMovement.magnitude <= 0)
				{
					this.ActiveState = State.Idle;
					return;
				}

				this.velocityVector = this.desiredMovement;

				if (this.desiredMovement.x != 0)
				{
					this.flipFacingDirection = this.desiredMovement.x < 0;
				}

				if (this.activeEntry == null
					|| this.activeEntry.Animation == null
					|| this.activeEntry.Animation.Name != "Run")
				{
					this.activeEntry = this.skeleton.state.SetAnimation(0, "Run", true);
				}

				break;
			}
			case State.Hit:
			{
				break;
			}
			case State.Attacking:
			{
				// The minion keeps turning toward the player during the attack clip.
				if (this.Player != null)
				{
					this.flipFacingDirection = (this.Player.Position2D.x < this.Position2D.x);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Empty, so no shared state is released on state changes.
	/// </summary>
	protected override void StateCleanup(State oldState, State newState)
	{
	}

	protected override void AnimationHandler(TrackEntry entry, bool didComplete)
	{
		if (!didComplete)
		{
			return;
		}

		if (entry != this.activeEntry)
		{
			return;
		}

		switch (this.ActiveState)
		{
			case State.Attacking:
			{
				this.ActiveState = State.Idle;
				break;
			}
			case State.Hit:
			{
				this.ActiveState = State.Idle;
				break;
			}
		}
	}

	protected override void AnimationEventHandler(TrackEntry entry, Spine.Event e)
	{
		switch (e.data.Name)
		{
			case "AttackBegin":
			{
				break;
			}
			case "AttackEnd":
			{
				this.isStateInterruptable = true;
				break;
			}
			case "CreateProjectile":
			{
				// Without a player the shot goes straight along targetSide. Otherwise it aims
				// along the line from this minion's position to the player's, not from the bone.
				Vector2 direction = new Vector2(this.targetSide, 0);
				if (this.Player != null)
				{
					direction = this.Player.Position2D - this.Position2D;
				}

				// Spawned at the followed bone each time the event fires.
				GameObject projectileObj = GameObject.Instantiate(this.projectile, this.attackBoneFollower.transform.position, Quaternion.identity);
				Projectile projectileInstance = projectileObj.GetComponent<Projectile>();
				projectileInstance.Direction = direction.normalized;
				break;
			}

			case "SoundEvent - SwipeAttack":
			{
				AudioManager.Instance.Play(this.attackAudioClip, 1, "Effects");
				break;
			}
			default:
			{
				Debug.LogWarning("EnemyMinion: uncaught animation event " + e.data.Name);
				break;
			}
		}
	}

	/// <summary>
	/// Hitbox contacts do nothing for this minion.
	/// </summary>
	protected override void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType)
	{
	}

	protected virtual void PerformAttack()
	{
		this.ActiveState = State.Attacking;
		this.isStateInterruptable = false;

		// No limit on attackers; the projectile comes from the CreateProjectile event during this
		// clip.
		this.activeEntry = this.skeleton.state.SetAnimation(0, "Attack Ranged", false);
		this.activeEntry.mixDuration = 0.05f;
	}

	public override void TakeDamage(Attack attack, Transform attacker)
	{
		// Being hit sets the target to the current spot and restarts the retreat countdown, so the
		// minion stops and waits the full timer again before retreating.
		this.targetLocation = this.Position2D;
		this.retreatTimer.Restart();
		
		base.TakeDamage(attack, attacker);
	}

	protected override void Die(bool shouldDestroy = true)
	{
		RangedEnemyMinion.enemiesTypeList.Remove(this);

		base.Die(shouldDestroy);
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();

		if (this.Player != null)
		{
			Gizmos.color = Color.red;
			// The red box marks the too-close band, minDist on each side of the player.
			Gizmos.DrawWireCube(this.Player.Position2D, new Vector2(this.minDist * 2, 2));
		}

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(this.targetLocation, this.locationReachRadius);
	}
}
