/*
 * Melee minion that coordinates with the others through static lists shared by every instance. A
 * two-slot combat queue decides which minions wait near the player in a narrow combat zone; the
 * rest stand in a wider standby zone beside it and try to swap in. Each frame StateLogic picks a
 * side of the player, joins or swaps into the queue, and rolls for attacks on a timer, with at
 * most one minion attacking at once. It then walks toward a target point, which is re-rolled only
 * when it leaves the zone, and drives the Idle and Run animations. A swing plays a random attack
 * clip and damages the player through hitbox contacts, once per swing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Spine;

using CustomAudio;

public class NormalEnemyMinion : EnemyMinion
{
	protected static List<NormalEnemyMinion> enemiesTypeList = new List<NormalEnemyMinion>();
	/// <summary>
	/// Minions currently in the Attacking state. Entries are removed through StateCleanup when an
	/// attack ends, and in Die and OnDestroy.
	/// </summary>
	protected static List<NormalEnemyMinion> attackingEnemies = new List<NormalEnemyMinion>();
	/// <summary>
	/// Two combat slots shared by every minion. Queued minions use the combat zone; the others use
	/// the standby zone.
	/// </summary>
	protected static EnemyQueue combatQueue = new EnemyQueue(2);

	protected const int MaxAttackingEnemies = 1;

	[Header("Attacking")]
	public string[] attackAnimationNames;
	public Attack attack;
	public Vector2 attackRange = new Vector2(5, 3);
	protected Attack currentAttack;

	/// <summary>
	/// Actors already damaged by the current swing. The list is cleared on the AttackBegin
	/// animation event, so each swing hits the player at most once.
	/// </summary>
	protected List<Actor> attackHitActors = new List<Actor>();

	protected int skippedAttacks = 0;
	[Space]
	protected Timer attackTicTimer = new Timer(1f, 0.1f);
	protected float attackBaseChance = 0.4f;
	protected float attackGrowAmount = 0.2f;

	protected Timer attackCooldownTimer = new Timer(3f, 0);

	protected float minCameraEdgePadding = 5f;

	protected float personalSpace = 1f;

	protected Vector2 targetLocation = Vector2.zero;
	/// <summary>
	/// Random offset from the player inside the current zone. Vector2.zero means none has been
	/// chosen yet, and StateLogic then rolls one.
	/// </summary>
	protected Vector2 targetRelativeLocation = Vector2.zero;
	protected float locationReachRadius = 0.5f;

	protected int targetSide = 1;
	protected float minXDist = 2f;
	protected Vector2 combatZoneSize = new Vector2(1.5f, 1.5f);
	protected Vector2 standbyZoneSize = new Vector2(4f, 5f);

	protected override int ExperienceWorth
	{
		get
		{
			// Scaled by the current level's level1ExpMod and truncated to an int. For example, 10
			// times 1.55 gives 15.
			return (int) (base.ExperienceWorth * LevelsManager.Instance.currentLevel.level1ExpMod);
		}
	}

	protected override void Start()
	{
		base.Start();
		NormalEnemyMinion.enemiesTypeList.Add(this);

		// The target starts at the spawn point, so the minion counts as arrived until the zone
		// check moves the target.
		this.targetLocation = this.Position2D;

		if (this.Player != null)
		{
			// The minion keeps the side it spawned on: -1 when left of the player, 1 when right.
			this.targetSide = (this.Position2D.x < this.Player.Position2D.x ? -1 : 1);
		}
	}

	protected override void OnDestroy()
	{
		NormalEnemyMinion.enemiesTypeList.Remove(this);
		NormalEnemyMinion.attackingEnemies.Remove(this);
		NormalEnemyMinion.combatQueue.Remove(this);

		base.OnDestroy();
	}

	protected override void ThinkTicLogic()
	{
		base.ThinkTicLogic();
	}

	protected override void StateLogic()
	{
		// Queue membership, zone bounds and arrival are sampled once here, so changes made later
		// in this call take effect next frame.
		bool isInCombat = NormalEnemyMinion.combatQueue.IsInQueue(this);
		Bounds2D adjustedBounds = this.GetTargetZoneBounds();
		bool hasReachedTarget = (this.targetLocation - (this.Position2D)).magnitude <= locationReachRadius;

		Bounds2D cameraViewBounds = GameCamera.Instance.GetViewBounds();
		// If the point padding units left of the player is off-screen, there is no room on that
		// side and the side is forced to the right. The next check is the mirror case.
		if (!cameraViewBounds.ContainsX(this.Player.Position.x - this.minCameraEdgePadding))
		{
			if (this.targetSide != 1)
			{
				this.targetSide = 1;
				this.CalcTargetRelativeLocation();
			}
		}

		if (!cameraViewBounds.ContainsX(this.Player.Position.x + this.minCameraEdgePadding))
		{
			if (this.targetSide != -1)
			{
				this.targetSide = -1;
				this.CalcTargetRelativeLocation();
			}
		}

		if (isInCombat)
		{
			// A queued minion targets the side it currently stands on, so it never walks around
			// the player to reach the other side.
			int newTargetSide = (this.Player.Position.x < this.Position2D.x ? 1 : -1);
			if (this.targetSide != newTargetSide)
			{
				this.targetSide = newTargetSide;
				this.CalcTargetRelativeLocation();
			}
		}

		if (!isInCombat)
		{
			if (!NormalEnemyMinion.combatQueue.IsFull())
			{
				this.EnterCombatMode();
			}
			else
			{
				// With both slots taken, this minion gets a slot only if it is within a quarter of
				// the nearest queued minion's distance to the player.
				this.AttemptCombatQueueSwap(0.25f);
			}
		}
		else if (this.ActiveState != State.Attacking && hasReachedTarget)
		{
			// Only queued minions that have reached their target and are not mid-swing roll to
			// attack.
			this.attackTicTimer.Step();
			if (this.attackTicTimer.Done)
			{
				this.attackTicTimer.Restart();
				// Each skipped roll raises the chance by attackGrowAmount: 0.4, then 0.6, 0.8 and
				// 1.0. A winning roll still counts as skipped if the cooldown is running or
				// another minion is attacking.
				bool didAttack = UnityEngine.Random.value <= this.attackBaseChance + (this.attackGrowAmount * this.skippedAttacks);

				if (didAttack && this.attackCooldownTimer.Done && NormalEnemyMinion.attackingEnemies.Count < NormalEnemyMinion.MaxAttackingEnemies)
				{
					this.attackCooldownTimer.Restart();
					this.skippedAttacks = 0;
					this.PerformAttack();
				}
				else
				{
					this.skippedAttacks++;
				}
			}
		}

		if (this.ActiveState != State.Hit && this.ActiveState != State.Attacking)
		{
			// The cooldown pauses while the minion is hit or attacking.
			this.attackCooldownTimer.Step();
		}

		if (this.targetRelativeLocation == Vector2.zero)
		{
			this.CalcTargetRelativeLocation();
		}

		// Each axis is re-rolled only when the target leaves the zone around the player's current
		// position. The target then becomes the player's position plus the stored offset, so small
		// player moves do not drag the minion along.
		if (!adjustedBounds.ContainsX(this.targetLocation.x))
		{
			this.targetLocation.x = this.targetRelativeLocation.x + this.Player.Position.x;
		}

		if (!adjustedBounds.ContainsY(this.targetLocation.y))
		{
			this.targetLocation.y = this.targetRelativeLocation.y + this.Player.Position.y;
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

		// Hit and Attacking leave velocity at zero apart from knockback. The Spine Complete
		// callback returns them to Idle.
		switch (this.ActiveState)
		{
			case State.Idle:
			{
				if (this.desiredMovement.magnitude > 0)
				{
					// The method returns here, so the Run clip and movement start next frame.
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
				break;
			}
		}
	}

	protected override void StateCleanup(State oldState, State newState)
	{
		// Leaving Attacking for any other state frees the shared attack slot, whether the swing
		// completed or was cut off.
		if (oldState == State.Attacking)
		{
			if (newState != State.Attacking)
			{
				NormalEnemyMinion.attackingEnemies.Remove(this);
			}
		}
	}

	protected override void AnimationHandler(TrackEntry entry, bool didComplete)
	{
		if (!didComplete)
		{
			return;
		}

		// Completions of clips that have since been replaced are ignored, so a stale Hit or attack
		// clip cannot reset a newer state.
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
				this.attackHitActors.Clear();
				break;
			}
			case "AttackEnd":
			{
				// The minion can react to hits again once this event fires.
				this.isStateInterruptable = true;
				break;
			}
			case "SoundEvent - SwipeAttack":
			{
				AudioManager.Instance.Play(this.attackAudioClip, 1, "Effects");
				break;
			}
			default:
			{
				// Any other event name is only logged.
				Debug.LogWarning("EnemyMinion: uncaught animation event " + e.data.Name);
				break;
			}
		}
	}

	protected virtual void EnterCombatMode()
	{
		// Add may refuse when the queue is full or already holds this minion; the timer and target
		// are reset in every case.
		NormalEnemyMinion.combatQueue.Add(this);

		this.attackTicTimer.Restart();

		this.CalcTargetRelativeLocation();
	}

	protected virtual void ExitCombatMode()
	{
		NormalEnemyMinion.combatQueue.Remove(this);

		// The offset is rolled after leaving the queue, so it lands in the standby zone.
		this.CalcTargetRelativeLocation();
	}

	protected override void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType)
	{
		if (this.ActiveState != State.Attacking)
		{
			return;
		}

		Actor actor = Hitbox.GetActorFromCollider(collision);
		if (actor == null || actor.type != Actor.ActorType.Player)
		{
			return;
		}

		if (this.attackHitActors.Contains(actor))
		{
			return;
		}

		// Damage lands only on the player, once per swing, and only when the player's extent
		// overlaps one built from this position and attackRange.y.
		DepthExtent extent = new DepthExtent(this.transform.position, this.attackRange.y);
		if (extent.Overlaps(actor.GetActorExtent()))
		{
			this.attackHitActors.Add(actor);
			actor.TakeDamage(this.currentAttack, this.transform);
		}
	}

	protected virtual bool IsWithinAttackRange()
	{
		Vector2 distance = this.Player.Position2D - this.Position2D;
		DepthExtent playerExtent = this.Player.GetActorExtent();

		// Half the player's extent size is taken off the vertical gap. For example, a dy of 4 with
		// a size of 2 gives 3, which passes a range y of 3.
		return (
			Mathf.Abs(distance.y) - (playerExtent.Size / 2f) <= this.attackRange.y
			&& Mathf.Abs(distance.x) <= this.attackRange.x
		);
	}

	protected virtual void PerformAttack()
	{
		// With no attack clips nothing happens, although the caller has already restarted the
		// cooldown and cleared skippedAttacks.
		if (this.attackAnimationNames.Length == 0)
		{
			return;
		}

		this.ActiveState = State.Attacking;
		// The attack stays uninterruptable until the AttackEnd event.
		this.isStateInterruptable = false;

		NormalEnemyMinion.attackingEnemies.Add(this);

		this.currentAttack = this.attack;
		this.activeEntry = this.skeleton.state.SetAnimation(0, this.attackAnimationNames[UnityEngine.Random.Range(0, this.attackAnimationNames.Length)], false);
		this.activeEntry.mixDuration = 0.05f;
	}

	public override void TakeDamage(Attack attack, Transform attacker)
	{
		base.TakeDamage(attack, attacker);

		// Uses the default ratio of 0.5, so after a hit this minion takes a slot if it is within
		// half of the nearest queued minion's distance to the player.
		this.AttemptCombatQueueSwap();
	}

	protected override void Die(bool shouldDestroy = true)
	{
		// Shared slots are released here, before the corpse takes over.
		NormalEnemyMinion.enemiesTypeList.Remove(this);
		NormalEnemyMinion.attackingEnemies.Remove(this);
		NormalEnemyMinion.combatQueue.Remove(this);

		base.Die(shouldDestroy);
	}

	protected virtual void AttemptCombatQueueSwap(float swapDistanceRatio = 0.5f)
	{
		Enemy closestEnemy = null;
		float closestDist = 0;

		// Finds the queued minion nearest to the player. An empty queue leaves closestEnemy null
		// and nothing is swapped.
		for (int i = 0; i < NormalEnemyMinion.combatQueue.queuedEnemies.Count; i++)
		{
			Vector2 distance = this.Player.Position2D - NormalEnemyMinion.combatQueue.queuedEnemies[i].Position2D;
			if (closestEnemy == null || distance.magnitude < closestDist)
			{
				closestEnemy = NormalEnemyMinion.combatQueue.queuedEnemies[i];
				closestDist = distance.magnitude;
			}
		}

		if (closestEnemy == null)
		{
			return;
		}

		// For example, with the nearest queued minion 8 away and a ratio of 0.25, this minion must
		// be within 2 of the player.
		if ((this.Player.Position2D - this.Position2D).magnitude <= closestDist * swapDistanceRatio)
		{
			((NormalEnemyMinion)closestEnemy).ExitCombatMode();
			this.EnterCombatMode();
		}
	}

	protected virtual void CalcTargetRelativeLocation()
	{
		Bounds2D bounds = this.GetTargetZoneBounds(true);
		// The offset is uniform inside the zone measured from the player, and is later added to
		// the player's position.
		this.targetRelativeLocation = new Vector2(UnityEngine.Random.Range(bounds.Min.x, bounds.Max.x), UnityEngine.Random.Range(bounds.Min.y, bounds.Max.y));
	}

	protected virtual Bounds2D GetTargetZoneBounds(bool relativeToPlayer = false)
	{
		if (this.Player == null)
		{
			// Without a player an empty default bounds is returned.
			return new Bounds2D();
		}

		Vector2 size = this.standbyZoneSize;
		float center = this.combatZoneSize.x;
		if (NormalEnemyMinion.combatQueue.IsInQueue(this))
		{
			size = this.combatZoneSize;
			center = 0;
		}

		// With the default values, the standby zone is centred at side times 5.5 (2 + 1.5 + 2) and
		// spans 3.5 to 7.5 on x. The combat zone is centred at side times 2.75 and spans 2 to 3.5,
		// so the two zones touch. Both are 0-centred on y.
		float targetX = this.targetSide * (this.minXDist + center + (size.x / 2f));
		Vector2 centerPos = new Vector2(targetX, 0);

		if (!relativeToPlayer)
		{
			centerPos += this.Player.Position2D;
		}

		return new Bounds2D(centerPos, size);
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();

		if (this.Player != null)
		{
			Gizmos.color = Color.green;
			// Green standby zones and yellow combat zones are drawn on both sides, whatever this
			// minion's queue state.
			Gizmos.DrawWireCube(this.Player.Position2D - new Vector2(this.minXDist + this.combatZoneSize.x + (this.standbyZoneSize.x / 2f), 0), this.standbyZoneSize);
			Gizmos.DrawWireCube(this.Player.Position2D + new Vector2(this.minXDist + this.combatZoneSize.x + (this.standbyZoneSize.x / 2f), 0), this.standbyZoneSize);

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube(this.Player.Position2D - new Vector2(this.minXDist + (this.combatZoneSize.x / 2f), 0), this.combatZoneSize);
			Gizmos.DrawWireCube(this.Player.Position2D + new Vector2(this.minXDist + (this.combatZoneSize.x / 2f), 0), this.combatZoneSize);
		}

		if (this.targetRelativeLocation != Vector2.zero)
		{
			if (this.Player != null)
			{
				Gizmos.color = Color.cyan;
				// Cyan marks the offset applied to the player's current position; red marks the
				// stored target point.
				Gizmos.DrawWireSphere(this.Player.Position2D + this.targetRelativeLocation, this.locationReachRadius);
			}

			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(this.targetLocation, this.locationReachRadius);
		}
	}
}
