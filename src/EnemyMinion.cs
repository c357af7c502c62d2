/*
 * Base enemy driven by a Spine skeleton. Start routes Spine animation End, Complete and Event
 * callbacks, and hitbox contacts, to virtual hooks that subclasses override. Each Update rebuilds
 * velocityVector from zero. It then handles pause, death and a missing player, runs a jittered
 * think tick and the subclass StateLogic, and adds decaying knockback. FixedUpdate copies that
 * velocity to the Rigidbody2D. Every change of ActiveState first passes through StateCleanup.
 * TakeDamage can force the Hit state unless the current state is marked uninterruptable.
 */
using System;
using UnityEngine;

using Spine;
using Spine.Unity;

using CustomAudio;

public class EnemyMinion : Enemy
{
	protected Rigidbody2D rigidBody;
	protected SkeletonAnimation skeleton;
	protected HitboxHelper hitboxHelper;
	protected Collider2D groundCollider;

	protected TrackEntry activeEntry;
	protected bool flipFacingDirection = false;

	protected enum State
	{
		Idle = 0,
		Running,
		Hit,
		Attacking,
		Dead
	}

	/// <summary>
	/// Every assignment, even to the same state, first calls StateCleanup with the old and new
	/// values. Writing activeState directly skips that hook.
	/// </summary>
	protected State ActiveState
	{
		get
		{
			return activeState;
		}
		set
		{
			StateCleanup(activeState, value);
			activeState = value;
		}
	}
	protected State activeState = State.Idle;

	protected bool isOutsideCameraView = false;

	/// <summary>
	/// Seconds left until the next ThinkTicLogic call. It starts at 0, so the first think happens
	/// on the first Update that has a player.
	/// </summary>
	protected float thinkTicProgress = 0;

	[Header("Audio")]
	public AudioClip attackAudioClip;
	public AudioClip hitSound;

	/// <summary>
	/// When false, TakeDamage still subtracts health and plays the hit sound, but it skips the Hit
	/// state, the knockback and the Hit animation.
	/// </summary>
	protected bool isStateInterruptable = true;

	//AI Logic
	[Header("AI Logic")]
	public float thinkTicDelay = 1f;
	/// <summary>
	/// Random jitter added to each think delay. With 1 and 0.1, the next interval falls between 0.9
	/// and 1.1 seconds.
	/// </summary>
	public float thinkTicFlux = 0.1f;

	//Movement
	[Header("Movement")]
	public float moveSpeed = 12f;
	public float verticalMoveRatio = 0.65f;

	protected Vector3 velocityVector = Vector3.zero;
	protected Vector3 knockbackVector = Vector3.zero;
	protected Vector3 desiredMovement = new Vector3(0, 0, 0);

	/// <summary>
	/// Subtracted from the knockback magnitude once per frame, not scaled by deltaTime. A knockback
	/// of 25 becomes 15, then 5, then 0 on successive frames.
	/// </summary>
	protected float knockbackDecay = 10f;

	protected override void Start()
	{
		base.Start();

		this.skeleton = this.gameObject.GetComponentInChildren<SkeletonAnimation>();
		// These subscriptions are removed again in OnDestroy.
		this.skeleton.state.End += AnimationEndHandler;
		this.skeleton.state.Complete += AnimationCompleteHandler;
		this.skeleton.state.Event += AnimationEventHandler;

		this.rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
		this.groundCollider = this.gameObject.GetComponent<Collider2D>();

		this.hitboxHelper = this.gameObject.GetComponent<HitboxHelper>();
		this.hitboxHelper.OnHitbox += HitboxHandler;
	}

	protected override void OnDestroy()
	{
		this.skeleton.state.End -= AnimationEndHandler;
		this.skeleton.state.Complete -= AnimationCompleteHandler;
		this.skeleton.state.Event -= AnimationEventHandler;

		this.hitboxHelper.OnHitbox -= HitboxHandler;

		base.OnDestroy();
	}

	protected virtual void Update()
	{
		// Velocity is rebuilt from zero each frame. On any early return below, FixedUpdate applies
		// zero velocity, which halts a paused, dead or playerless enemy.
		this.velocityVector = new Vector3(0, 0, 0);

		if (Time.timeScale == 0)
		{
			return;
		}

		// Die adds an EnemyCorpse and destroys this component, so this branch runs until the
		// component is gone.
		if (this.autoDie && !this.IsAlive())
		{
			if (this.ActiveState != State.Dead)
			{
				this.Die();
			}

			return;
		}

		// Without a player the enemy holds Idle. The clip is set only when a different one is
		// playing, so the looping Idle is not restarted every frame.
		if (this.Player == null)
		{
			this.ActiveState = State.Idle;
			if (this.activeEntry == null
				|| this.activeEntry.Animation == null
				|| this.activeEntry.Animation.Name != "Idle")
			{
				activeEntry = this.skeleton.state.SetAnimation(0, "Idle", true);
			}

			return;
		}

		Bounds2D cameraBounds = GameCamera.Instance.GetViewBounds();
		Bounds groundBounds = this.groundCollider.bounds;
		// The enemy counts as outside unless both corners of the ground collider lie inside the
		// camera view, so being only partly off-screen already sets this.
		this.isOutsideCameraView = !(
			cameraBounds.Contains(groundBounds.min)
			&& cameraBounds.Contains(groundBounds.max)
		);

		this.thinkTicProgress -= Time.deltaTime;
		if (this.thinkTicProgress <= 0)
		{
			this.thinkTicProgress = this.thinkTicDelay + UnityEngine.Random.Range(-this.thinkTicFlux, this.thinkTicFlux);
			this.ThinkTicLogic();
		}

		// StateLogic may set velocityVector; knockback is then added on top of it.
		this.StateLogic();

		this.skeleton.skeleton.FlipX = flipFacingDirection;

		if (this.knockbackVector.magnitude - this.knockbackDecay > 0)
		{
			this.knockbackVector = this.knockbackVector.normalized * (this.knockbackVector.magnitude - this.knockbackDecay);
		}
		else
		{
			this.knockbackVector = Vector2.zero;
		}

		this.velocityVector += this.knockbackVector;
		// Horizontal speed adds vertical speed through stairsVerticalRatio. For example, an x of
		// 12 with a ratio of 0.5 adds 6 to y.
		this.velocityVector.y += this.velocityVector.x * this.stairsVerticalRatio;
	}

	protected virtual void FixedUpdate()
	{
		// Update builds the velocity; this step only hands it to the physics body.
		this.velocityVector.z = 0;
		this.rigidBody.velocity = this.velocityVector;
	}

	protected virtual void ThinkTicLogic()
	{

	}

	protected virtual void StateLogic()
	{

	}

	protected virtual void StateCleanup(State oldState, State newState)
	{

	}

	/// <summary>
	/// End and Complete both go to AnimationHandler, and didComplete tells which Spine callback
	/// fired.
	/// </summary>
	protected virtual void AnimationEndHandler(TrackEntry entry)
	{
		this.AnimationHandler(entry, false);
	}

	protected virtual void AnimationCompleteHandler(TrackEntry entry)
	{
		this.AnimationHandler(entry, true);
	}

	protected virtual void AnimationHandler(TrackEntry entry, bool didComplete)
	{

	}

	protected virtual void AnimationEventHandler(TrackEntry entry, Spine.Event e)
	{

	}

	protected virtual void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType)
	{

	}

	/// <summary>
	/// Damage and the hit sound always apply, with the pitch shifted randomly by up to 0.1.
	/// Knockback points away from the attacker with magnitude attack.knockback, and
	/// flipFacingDirection turns the enemy toward the attacker.
	/// </summary>
	public override void TakeDamage(Attack attack, Transform attacker)
	{
		this.health -= attack.Damage;
		CustomAudio.Audio hitAudio = AudioManager.Instance.Play(this.hitSound, 1, "Effects");
		hitAudio.Pitch += UnityEngine.Random.Range(-0.1f, 0.1f);

		if (this.isStateInterruptable)
		{
			this.ActiveState = State.Hit;

			Vector2 direction = this.transform.position - attacker.position;
			this.knockbackVector = direction.normalized * attack.knockback;

			this.flipFacingDirection = attacker.position.x < this.transform.position.x;

			this.activeEntry = this.skeleton.state.SetAnimation(0, "Hit", false);
			// A mix duration of zero shows the Hit pose at once instead of blending from the
			// previous clip.
			this.activeEntry.mixDuration = 0;
		}
	}

	/// <summary>
	/// shouldDestroy is not used here. The GameObject stays with an EnemyCorpse added, and only
	/// this behaviour is destroyed.
	/// </summary>
	protected override void Die(bool shouldDestroy = true)
	{
		this.gameObject.AddComponent<EnemyCorpse>();

		base.Die(false);
		Destroy(this);
	}

	/// <summary>
	/// Health of exactly 0 counts as dead.
	/// </summary>
	public virtual bool IsAlive()
	{
		return this.Health > 0;
	}

	protected virtual void OnDrawGizmosSelected()
	{
	}
}
