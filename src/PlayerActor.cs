/*
 * Player-controlled actor. Update reads input to move, face and start attacks, and FixedUpdate
 * hands the velocity built that frame to the rigidbody. Spine animation callbacks drive the attack
 * cycle: AttackBegin opens the hit window, AttackEnd closes it and allows chaining, and completion
 * returns to Idle and restarts the combo timer. During the window, hitbox contacts damage each
 * overlapping non-player actor once per swing, scaled by stat levels and rage. Health, speed and
 * damage scale with levels read from SaveDataManager.ActiveSave, and experience gains write level
 * and experience back to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Spine;
using Spine.Unity;

using CustomAudio;

public class PlayerActor : Actor {
	/// <summary>
	/// Set in Awake by whichever player wakes last; OnDestroy clears it only if it still points at
	/// this one.
	/// </summary>
	public static PlayerActor Instance { get; private set; }

	// A chain of attacks that performs a special attack
	[Serializable]
	public class Combo {
		/// <summary>
		/// Compared exactly against attackHistory.ComboString after each attack press is added.
		/// </summary>
		public string comboString;
		public Attack attack = new Attack();
		public string animationName;
	}

	protected enum State {
		Idle,
		Running,
		Hit,
		Attacking,
		Dead
	}

	// Each stat level adds this much over the base value
	protected const float StatGrowth = 0.1f;
	// Damage that kills anything
	protected const int InstaGibDamage = 1000000;

	// Base references
	protected Rigidbody2D rigidBody;
	protected SkeletonAnimation skeleton;
	protected HitboxHelper hitboxHelper;
	protected TrackEntry activeEntry;

	// Display
	protected bool flipFacingDirection = false;
	public VisualBounds visualBounds = new VisualBounds();

	// State
	protected State activeState = State.Idle;
	protected int level = 1;
	protected int experience = 0;

	[Header("Abilities")]
	[SerializeField] protected bool godMode = false;
	[SerializeField] protected bool instaGib = false;
	[SerializeField] protected bool bashUnlocked = false;
	[SerializeField] protected bool rageModeUnlocked = false;

	[Header("Audio")]
	public AudioClip attackAudioClip;
	public AudioClip hitSound;

	// Movement
	[Header("Movement")]
	public float moveSpeed = 12f;
	public float verticalMoveRatio = 0.65f;

	protected Vector3 velocityVector = Vector3.zero;
	protected Vector3 knockbackVector = Vector3.zero;
	/// <summary>
	/// Units taken off the knockback magnitude on each Update call, not scaled by deltaTime.
	/// </summary>
	protected float knockbackDecay = 10f;

	// Attacking
	[Header("Attacking")]
	public Attack lightAttack = new Attack();
	public Attack heavyAttack = new Attack();
	public Attack bashAttack = new Attack();
	/// <summary>
	/// Height of the y span around the player that a target's ground extent must overlap for a hit
	/// to land.
	/// </summary>
	public float attackDepth = 3f;
	public List<Combo> combos = new List<Combo>();

	protected Attack currentAttack;
	protected bool isHitWindowOpen = false;
	protected bool canChainAttack = false;
	protected List<Actor> attackHitActors = new List<Actor>();
	protected AttackHistory attackHistory = new AttackHistory();
	/// <summary>
	/// Stepped only while the player is free and has attack history; once Done, the history is
	/// cleared. It restarts when an attack animation completes.
	/// </summary>
	protected Timer comboTimer = new Timer(0.5f);

	// Rage and rune power
	[Header("Rage")]
	public float maxRage = 100f;
	public float rageGainPerHit = 10f;
	public float rageDrainRate = 10f;
	public float maxRunePower = 100f;

	protected float rage = 0;
	protected bool isRaging = false;
	protected float runePower = 0;

	public bool GodMode {
		get { return godMode; }
		set { godMode = value; }
	}

	public bool InstaGib {
		get { return instaGib; }
		set { instaGib = value; }
	}

	public bool BashUnlocked {
		get { return bashUnlocked; }
		set { bashUnlocked = value; }
	}

	public bool RageModeUnlocked {
		get { return rageModeUnlocked; }
		set { rageModeUnlocked = value; }
	}

	public int Level {
		get { return level; }
	}

	public int Experience {
		get { return experience; }
	}

	public override int MaxHealth {
		// E.g. base 100 at healthLevel 3: 100 × 1.3 = 130.
		get { return Mathf.RoundToInt(maxHealth * StatMultiplier(SaveDataManager.ActiveSave.healthLevel)); }
	}

	protected void Awake () {
		Instance = this;
	}

	protected override void Start () {
		base.Start();

		type = ActorType.Player;

		// Stats come from the active save
		level = SaveDataManager.ActiveSave.level;
		experience = SaveDataManager.ActiveSave.experience;

		skeleton = gameObject.GetComponentInChildren<SkeletonAnimation>();
		// Unsubscribed in OnDestroy; both handlers ignore anything but the current state and
		// entry.
		skeleton.state.Complete += AnimationCompleteHandler;
		skeleton.state.Event += AnimationEventHandler;

		rigidBody = gameObject.GetComponent<Rigidbody2D>();

		hitboxHelper = gameObject.GetComponent<HitboxHelper>();
		hitboxHelper.OnHitbox += HitboxHandler;

		activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
	}

	protected override void OnDestroy () {
		skeleton.state.Complete -= AnimationCompleteHandler;
		skeleton.state.Event -= AnimationEventHandler;
		hitboxHelper.OnHitbox -= HitboxHandler;

		if (Instance == this) {
			Instance = null;
		}

		base.OnDestroy();
	}

	protected virtual void Update () {
		// Cleared every frame, paused ones included, so FixedUpdate sends zero velocity unless
		// this frame sets it.
		velocityVector = Vector3.zero;

		if (Time.timeScale == 0) {
			return;
		}

		// Rage drains while active
		if (isRaging) {
			rage -= rageDrainRate * Time.deltaTime;
			if (rage <= 0) {
				rage = 0;
				isRaging = false;
			}
		}

		if (activeState != State.Dead) {
			InputLogic();
		}

		skeleton.skeleton.FlipX = flipFacingDirection;

		// E.g. knockback 25 becomes 15, then 5, then 0 on the third frame, because 5 − 10 is not
		// positive.
		if (knockbackVector.magnitude - knockbackDecay > 0) {
			knockbackVector = knockbackVector.normalized * (knockbackVector.magnitude - knockbackDecay);
		} else {
			knockbackVector = Vector2.zero;
		}

		velocityVector += knockbackVector;
		// On stairs, horizontal motion also moves y; e.g. ratio 0.5 and x velocity 12 add 6 to y.
		velocityVector.y += velocityVector.x * stairsVerticalRatio;
	}

	protected virtual void FixedUpdate () {
		// Rigidbody2D velocity is 2D, so z is dropped before the Vector3 is assigned.
		velocityVector.z = 0;
		rigidBody.velocity = velocityVector;
	}

	protected virtual void InputLogic () {
		bool isFree = (activeState == State.Idle || activeState == State.Running);

		// The chain lapses when no attack follows the last one in time
		if (isFree && attackHistory.Length > 0) {
			comboTimer.Step();
			if (comboTimer.Done) {
				attackHistory.Clear();
			}
		}

		// While attacking, a new attack is accepted only after AttackEnd sets canChainAttack.
		// Buttons are checked light, heavy, bash; the first pressed one acts, and the return skips
		// movement.
		if (isFree || (activeState == State.Attacking && canChainAttack)) {
			if (Input.GetButtonDown("Attack")) {
				PerformAttack(PlayerAttackActionType.Light);
				return;
			}
			if (Input.GetButtonDown("HeavyAttack")) {
				PerformAttack(PlayerAttackActionType.Heavy);
				return;
			}
			if (Input.GetButtonDown("Bash") && BashUnlocked) {
				PerformAttack(PlayerAttackActionType.Bash);
				return;
			}
		}

		// Needs a full meter and is checked even while attacking or hit.
		if (Input.GetButtonDown("Rage") && RageModeUnlocked && !isRaging && rage >= maxRage) {
			isRaging = true;
		}

		if (!isFree) {
			return;
		}

		// E.g. full right input, moveSpeed 12, speedLevel 2: x = 1 × 12 × 1.2 = 14.4; vertical
		// input is also scaled by verticalMoveRatio.
		Vector3 movement = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical") * verticalMoveRatio, 0) * moveSpeed * StatMultiplier(SaveDataManager.ActiveSave.speedLevel);
		velocityVector = movement;

		// Facing is kept when there is no horizontal input.
		if (movement.x != 0) {
			flipFacingDirection = movement.x < 0;
		}

		if (movement.magnitude > 0) {
			activeState = State.Running;
			PlayLoop("Run");
		} else {
			activeState = State.Idle;
			PlayLoop("Idle");
		}
	}

	protected void PlayLoop (string animationName) {
		// Restarts the loop only when another animation is playing, so calling this every frame
		// doesn't reset it.
		if (activeEntry == null
			|| activeEntry.Animation == null
			|| activeEntry.Animation.Name != animationName) {
			activeEntry = skeleton.state.SetAnimation(0, animationName, true);
		}
	}

	protected virtual void PerformAttack (PlayerAttackActionType actionType) {
		// The press is recorded before the combo check, so this attack counts toward the match.
		attackHistory.Add(actionType);

		Attack attack = lightAttack;
		string animationName = "Light Attack";
		if (actionType == PlayerAttackActionType.Heavy) {
			attack = heavyAttack;
			animationName = "Heavy Attack";
		} else if (actionType == PlayerAttackActionType.Bash) {
			attack = bashAttack;
			animationName = "Bash Attack";
		}

		// A chain matching a combo performs the combo instead
		for (int i = 0; i < combos.Count; i++) {
			// The first matching combo in list order replaces the base attack and animation.
			if (combos[i].comboString == attackHistory.ComboString) {
				attack = combos[i].attack;
				animationName = combos[i].animationName;
				attackHistory.UsedCombo = true;
				break;
			}
		}

		activeState = State.Attacking;
		currentAttack = attack;
		// Both reset so the new animation's own events must reopen the hit window and chaining.
		isHitWindowOpen = false;
		canChainAttack = false;

		activeEntry = skeleton.state.SetAnimation(0, animationName, false);
		// Short blend, so the swing starts almost at once.
		activeEntry.mixDuration = 0.05f;

		AudioManager.Instance.Play(attackAudioClip, 1, "Effects");
	}

	// The attack as dealt: scaled by the damage level and rage, or lethal with InstaGib
	protected Attack DealtAttack (Attack attack) {
		Attack dealt = new Attack();
		// E.g. damage 20, damageLevel 5, raging: 20 × 1.5 × 2 = 60.
		dealt.damage = Mathf.RoundToInt(attack.damage * StatMultiplier(SaveDataManager.ActiveSave.damageLevel) * (isRaging ? 2 : 1));
		dealt.knockback = attack.knockback;
		dealt.type = attack.type;

		// InstaGib overrides the scaled damage; knockback and type are copied unchanged.
		if (InstaGib) {
			dealt.damage = InstaGibDamage;
		}

		return dealt;
	}

	protected virtual void AnimationCompleteHandler (TrackEntry entry) {
		// Completions from entries that a newer animation has replaced are ignored.
		if (entry != activeEntry) {
			return;
		}

		switch (activeState) {
			case State.Attacking:
				// The combo window starts as the swing ends; attacking before it runs out extends
				// the chain.
				comboTimer.Restart();
				activeState = State.Idle;
				break;
			case State.Hit:
				activeState = State.Idle;
				break;
		}
	}

	protected virtual void AnimationEventHandler (TrackEntry entry, Spine.Event e) {
		if (activeState != State.Attacking) {
			return;
		}

		switch (e.Data.Name) {
			case "AttackBegin":
				// Each new swing may hit every actor once again.
				attackHitActors.Clear();
				isHitWindowOpen = true;
				break;
			case "AttackEnd":
				isHitWindowOpen = false;
				canChainAttack = true;
				break;
		}
	}

	protected virtual void HitboxHandler (Hitbox hitbox, Collider2D collision, CollisionEventType eventType) {
		if (activeState != State.Attacking || !isHitWindowOpen) {
			return;
		}

		Actor actor = Hitbox.GetActorFromCollider(collision);
		// Colliders with no actor, and the player itself, are skipped.
		if (actor == null || actor.type == ActorType.Player) {
			return;
		}

		if (attackHitActors.Contains(actor)) {
			return;
		}

		DepthExtent extent = new DepthExtent(transform.position, attackDepth);
		// Hitbox contact is not enough: the target's depth span must overlap the attackDepth span
		// around the player's y.
		if (extent.Overlaps(actor.GetActorExtent())) {
			attackHitActors.Add(actor);
			actor.TakeDamage(DealtAttack(currentAttack), transform, collision);

			// Landing hits builds up rage
			if (!isRaging) {
				// Capped at maxRage, and no rage builds while raging.
				rage = Mathf.Min(maxRage, rage + rageGainPerHit);
			}
		}
	}

	public override void TakeDamage (Attack attack, Transform attacker) {
		// God mode or an already dead player ignores damage, so Die runs only on the killing blow.
		if (GodMode || !IsAlive()) {
			return;
		}

		health -= attack.Damage;
		AudioManager.Instance.Play(hitSound, 1, "Effects");

		// Being hit breaks the combo chain.
		attackHistory.Clear();

		// Knockback points away from the attacker at attack.knockback speed.
		Vector2 direction = transform.position - attacker.position;
		knockbackVector = direction.normalized * attack.knockback;
		flipFacingDirection = attacker.position.x < transform.position.x;

		if (health <= 0) {
			activeState = State.Dead;
			activeEntry = skeleton.state.SetAnimation(0, "Death", false);
			activeEntry.mixDuration = 0;
			// false keeps the GameObject, with the Death animation left playing.
			Die(false);
			return;
		}

		activeState = State.Hit;
		// The state goes back to Idle when this Hit animation completes.
		activeEntry = skeleton.state.SetAnimation(0, "Hit", false);
		activeEntry.mixDuration = 0;
	}

	public bool IsAlive () {
		return health > 0;
	}

	public void Heal (int amount) {
		if (!IsAlive()) {
			return;
		}
		// Clamped to MaxHealth; a dead player cannot be healed.
		health = Mathf.Min(MaxHealth, health + amount);
	}

	public void HealFull () {
		Heal(MaxHealth);
	}

	public void RageFull () {
		rage = maxRage;
	}

	public void RunePowerFull () {
		runePower = maxRunePower;
	}

	public void GainExperience (int amount) {
		experience += amount;

		// Loops so one gain can raise several levels, each giving a skill point; e.g. if every
		// level needed 100, gaining 250 from 0 gives two levels with 50 left.
		while (experience >= ExperienceHeuristic.ExperienceNeeded(level)) {
			experience -= ExperienceHeuristic.ExperienceNeeded(level);
			level++;
			SaveDataManager.ActiveSave.freeSkillPoints++;
		}
		SaveStats();
	}

	public void SaveStats () {
		SaveDataManager.ActiveSave.level = level;
		SaveDataManager.ActiveSave.experience = experience;
	}

	protected static float StatMultiplier (int statLevel) {
		// Linear growth: level 0 gives 1 and each level adds 0.1; e.g. level 4 gives 1.4.
		return 1f + StatGrowth * statLevel;
	}
}
