/*
 * Drives a minion that keeps to a randomly chosen spot beside the player, on whichever side has
 * room on screen, and attacks from there. StateLogic picks the side and target point each frame,
 * steps the attack timers, and moves through Idle and Running. After two fist attacks it performs
 * a bash, which may start from farther away. Animation events clear the per-swing hit list, spawn
 * the bash shockwaves and play sounds. HitboxHandler applies fist or bash damage to the player
 * once per swing, and AnimationHandler sets Idle when the attack or hit animation completes.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using CustomAudio;

public class StoneGolem : EnemyMinion {
  [Header("Attacking")]
  public Attack fistAttack;
  [Space]
  public Attack bashAttack;
  public GameObject bashShockwavePrefab;
  public GameObject movingShockwavePrefab;
  /// <summary>
  /// Steps only while not attacking, and must be Done together with attackFuse before a new attack
  /// starts.
  /// </summary>
  protected Timer attackCooldown = new Timer(2f);
  /// <summary>
  /// Steps only while the golem is in position to attack and restarts whenever it is not, so the
  /// golem must hold position for the whole fuse.
  /// </summary>
  protected Timer attackFuse = new Timer(0.7f, 0.2f);
  protected float fistAttackWidth = 2f;
  /// <summary>
  /// Counts fist attacks started, not landed; when it reaches attackHitsBeforeBash the next attack
  /// is a bash and it resets to 0.
  /// </summary>
  protected float attackHits = 0;
  protected float attackHitsBeforeBash = 2;
  protected Attack currentAttack;
  protected float currentAttackWidth;
  /// <summary>
  /// Players already damaged by the current swing; cleared on the AttackBegin event so each swing
  /// hits an actor at most once.
  /// </summary>
  protected List<Actor> attackHitActors = new List<Actor>();
  protected float minCameraEdgePadding = 5f;

  /// <summary>
  /// World-space point the golem walks to; it is moved only when it leaves the target zone around
  /// the player.
  /// </summary>
  protected Vector2 targetLocation = Vector2.zero;
  /// <summary>
  /// Offset from the player, picked at random inside the target zone; Vector2.zero means none has
  /// been picked yet.
  /// </summary>
  protected Vector2 targetRelativeLocation = Vector2.zero;
  protected float minXDist = 2f;
  protected Vector2 targetLocationSize = new Vector2(3f, 2f);
  protected float bashMaxXDist = 15f;
  protected float locationReachRadius = 0.5f;
  /// <summary>
  /// Side of the player the golem aims for: 1 is right of the player, -1 left.
  /// </summary>
  protected int targetSide = 1;

  [Header("Audio")]
  public AudioClip bashHitFloorSound;

  /*
   * -------------------------------------
   * Unity Methods
   * -------------------------------------
   */

  protected override void Start() {
    base.Start();
    autoDie = false;
    targetLocation = this.Position2D;
    if (Player != null) {
      // Starts on the side the golem already occupies relative to the player, so it doesn't cross
      // over on the first frame.
      this.targetSide = this.Position2D.x < Player.Position2D.x ? -1 : 1;
    }
  }

  protected override void StateLogic() {
    if (IsDead) return;

    Bounds2D targetZone = this.GetTargetZoneBounds();

    // Measured against the target from before this frame's updates below.
    bool atTargetLocation = (this.targetLocation - this.Position2D).magnitude <= this.locationReachRadius;
    Bounds2D cameraBounds = GameCamera.Instance.GetViewBounds();

    // If the point 5 units left of the player is off camera, the left target zone would sit at or
    // past the screen edge, so the golem switches to the right side and picks a new offset; the
    // next check mirrors this.
    if (!cameraBounds.ContainsX(this.Player.Position.x - this.minCameraEdgePadding)
        && this.targetSide != 1) {
      this.targetSide = 1;
      this.CalcTargetRelativeLocation();
    }
    if (!cameraBounds.ContainsX(this.Player.Position.x + this.minCameraEdgePadding)
        && this.targetSide != -1) {
      this.targetSide = -1;
      this.CalcTargetRelativeLocation();
    }

    // 1 when the golem stands right of the player. If it is aiming for the other side and its
    // current side has room on camera, it switches to its current side instead of walking past the
    // player.
    int playerSide = this.Player.Position.x < this.Position2D.x ? 1 : -1;
    if (this.targetSide != playerSide && cameraBounds.ContainsX(this.Player.Position.x + playerSide * this.minCameraEdgePadding)) {
      this.targetSide = playerSide;
      this.CalcTargetRelativeLocation();
    }

    // Covers the first frame, when no offset has been picked.
    if (this.targetRelativeLocation == Vector2.zero) {
      this.CalcTargetRelativeLocation();
    }
    // Each axis is retargeted on its own, and only when the old point falls outside the zone, so
    // small player movements don't move the goal. Example: a player at x 10 on side 1 gives a zone
    // x of 12 to 15; with an offset of 3, a stale target at x 11 moves to x 13.
    if (!targetZone.ContainsX(this.targetLocation.x)) {
      this.targetLocation.x = this.targetRelativeLocation.x + this.Player.Position.x;
    }
    if (!targetZone.ContainsY(this.targetLocation.y)) {
      this.targetLocation.y = this.targetRelativeLocation.y + this.Player.Position.y;
    }

    // Attacking
    if (this.ActiveState != State.Attacking) {
      this.attackCooldown.Step();
    }
    // A fist attack needs the golem at its target point. Once two fists are done, a bash can also
    // start from anywhere level with the zone and within bashMaxXDist of the player horizontally.
    if (atTargetLocation
        || (this.attackHits >= this.attackHitsBeforeBash
          && targetZone.ContainsY(this.Position2D.y)
          && Mathf.Abs(this.Player.Position2D.x - this.Position2D.x) <= this.bashMaxXDist)) {

      // Prepare for attack
      this.attackFuse.Step();
      if (this.attackCooldown.Done && this.attackFuse.Done) {
        this.attackFuse.Restart();
        this.attackCooldown.Restart();
        this.ActiveState = State.Attacking;
        // Example sequence: attackHits of 0 and 1 give fists (rising to 1 and 2), and at 2 a bash
        // resets it to 0.
        if (this.attackHits < this.attackHitsBeforeBash) {
          this.attackHits++;
          this.currentAttack = this.fistAttack;
          this.currentAttackWidth = this.fistAttackWidth;
          this.activeEntry = this.skeleton.state.SetAnimation(0, "Fist Attack", false);
          this.activeEntry.mixDuration = 0;
        } else {
          this.attackHits = 0;
          this.currentAttack = this.bashAttack;
          // The bash's melee depth width is zero; its shockwaves also carry bashAttack.
          this.currentAttackWidth = 0;
          this.activeEntry = this.skeleton.state.SetAnimation(0, "Bash Attack", false);
          this.activeEntry.mixDuration = 0;
        }
      }
    } else {
      this.attackFuse.Restart();
    }

    // Movement
    if (!atTargetLocation) {
      Vector2 targetVector = this.targetLocation - this.Position2D;
      this.desiredMovement = targetVector.normalized * this.moveSpeed;
    } else {
      this.desiredMovement = Vector3.zero;
    }

    switch (this.ActiveState) {
      case State.Idle:
        // Change state
        if (desiredMovement.magnitude > 0) {
          this.ActiveState = State.Running;
          break;
        }

        // Look at player
        if (Player != null) {
          // Faces the player only while standing; while running it faces its direction of
          // movement.
          this.flipFacingDirection = Player.Position2D.x < Position2D.x;
        }

        // Set only when Idle isn't already playing, so the looping animation isn't restarted every
        // frame.
        if (activeEntry == null || this.activeEntry.Animation == null ||
            activeEntry.Animation.Name != "Idle") {
          this.activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
        }
        break;

      case State.Running:
        // Change state
        if (this.desiredMovement.magnitude <= 0) {
          this.ActiveState = State.Idle;
          break;
        }

        // Moving
        this.velocityVector = this.desiredMovement;
        
        // Turn to face correct way
        if (this.desiredMovement.x != 0) {
          // Keeps the previous facing when moving purely vertically.
          this.flipFacingDirection = this.desiredMovement.x < 0;
        }

        // Apply new animation
        if (activeEntry == null || this.activeEntry.Animation == null ||
            activeEntry.Animation.Name != "Run") {
          this.activeEntry = skeleton.state.SetAnimation(0, "Run", true);
        }
        break;
    }
  }

  protected override void StateCleanup(State oldState, State newState) {
    switch (oldState) {
      case State.Attacking:

        break;
    }
  }

  protected override void AnimationHandler(TrackEntry entry, bool didComplete) {
    // Only a completed run of the current track-0 entry ends an attack or hit; other entries, such
    // as the Hit Color flash on track 1, are ignored.
    if (!didComplete) return;
    if (entry != this.activeEntry) return;
    switch (this.ActiveState) {
      case State.Attacking:
        this.ActiveState = State.Idle;
        break;
      case State.Hit:
        this.ActiveState = State.Idle;
        break;
    }
  }

  protected override void AnimationEventHandler(TrackEntry entry, Spine.Event e) {
    switch (e.Data.Name) {
      case "AttackBegin":
        this.attackHitActors.Clear();
        break;
      case "AttackEnd":
        this.isStateInterruptable = true;
        break;
      // Impact of the bash: one stationary shockwave plus moving shockwaves sent left (d = -1) and
      // right (d = 1), all 0.2 units above the golem's position and all carrying bashAttack.
      case "BashHitFloor":
        AudioManager.Instance.Play(this.bashHitFloorSound);
        GameCamera.Instance.ShakeScreen(new TimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration));
        GameObject swObj = GameObject.Instantiate(
          this.bashShockwavePrefab,
          this.transform.position + new Vector3(0, 0.2f),
          Quaternion.identity);
        Shockwave sw = swObj.GetComponent<Shockwave>();
        sw.attack = this.bashAttack;
        for (int d = -1; d < 2; d += 2) {
          GameObject msObj = GameObject.Instantiate(
            this.movingShockwavePrefab,
            this.transform.position + new Vector3(0, 0.2f),
            Quaternion.identity);
          MovingShockwave ms = msObj.GetComponent<MovingShockwave>();
          ms.Direction = new Vector2(d, 0f);
          ms.attack = this.bashAttack;
        }
        break;
      case "SoundEvent - SwipeAttack":
        AudioManager.Instance.Play(this.attackAudioClip);
        break;
      case "Footstep":
        break;
      case "DeathHitFloor":
        GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.HeavyIntensity, ScreenShake.MediumDuration));
        break;
      default:
        Debug.LogWarning("EnemyMinion: uncaught animation event " + e.Data.Name);
        break;
    }
  }

  protected override void HitboxHandler(Hitbox hitbox, Collider2D collision,
                                        CollisionEventType eventType) {
    // Damages only the player, only during Attacking, once per actor per swing, and only when the
    // golem's depth extent of currentAttackWidth overlaps the player's.
    if (this.ActiveState != State.Attacking) return;
    Actor actor = Hitbox.GetActorFromCollider(collision);
    if (actor == null || actor.type != Actor.ActorType.Player) return;
    if (this.attackHitActors.Contains(actor)) return;
    DepthExtent extent = new DepthExtent(this.transform.position, this.currentAttackWidth);
    if (extent.Overlaps(actor.GetActorExtent())) {
      this.attackHitActors.Add(actor);
      actor.TakeDamage(this.currentAttack, this.transform);
    }
  }

  public override void TakeDamage(Attack attack, Transform attacker) {
    if (this.health <= 0) return;
    this.health -= attack.Damage;
    // Track 1 plays alongside track 0, so the flash doesn't replace the current body animation.
    TrackEntry debugEntry = this.skeleton.state.SetAnimation(1, "Hit Color", false);
    debugEntry.mixDuration = 0;
    AudioManager.Instance.Play(hitSound).Pitch += Random.Range(-0.2f, 0.2f);

    if (this.health > 0) {
      // Damage doesn't interrupt an attack; only a golem that isn't attacking switches to Hit and
      // turns to face the attacker.
      if (this.ActiveState != State.Attacking) {
        this.ActiveState = State.Hit;
        this.flipFacingDirection = attacker.position.x < this.transform.position.x;
        this.activeEntry = this.skeleton.state.SetAnimation(0, "Hit", false);
        this.activeEntry.mixDuration = 0;
      }
    } else {
      // The death animation starts and Die runs right away, not after the animation ends.
      this.ActiveState = State.Dead;
      this.flipFacingDirection = attacker.position.x < this.transform.position.x;
      this.activeEntry = this.skeleton.state.SetAnimation(0, "Death", false);
      this.activeEntry.mixDuration = 0;
      this.Die();
    }
  }

  protected override void Die(bool shouldDestroy = true) {
    // Marks death and raises OnDeath without calling base.Die, so shouldDestroy has no effect and
    // nothing here destroys the object.
    this.IsDead = true;
    if (this.OnDeath != null) {
      this.OnDeath(this);
    }
  }

  /*
   * -------------------------------------
   * Targetting
   * -------------------------------------
   */

  protected virtual void CalcTargetRelativeLocation() {
    // Random offset inside the player-relative zone for the current targetSide; with a 3 by 2 size
    // and minXDist 2 on side 1, x falls in 2 to 5 and y in -1 to 1.
    Bounds2D targetZone = this.GetTargetZoneBounds(true);
    this.targetRelativeLocation = new Vector2(
      Random.Range(targetZone.Min.x, targetZone.Max.x),
      Random.Range(targetZone.Min.y, targetZone.Max.y));
  }

  protected virtual Bounds2D GetTargetZoneBounds(bool relativeToPlayer = false) {
    if (Player == null) return new Bounds2D();
    // The zone centre sits minXDist plus half the width from the player, so its near edge is
    // exactly minXDist away: 1 * (2 + 1.5) = 3.5.
    float targetX = this.targetSide * (this.minXDist + this.targetLocationSize.x / 2);
    Vector2 center = new Vector2(targetX, 0);
    if (!relativeToPlayer) {
      center += Player.Position2D;
    }
    return new Bounds2D(center, this.targetLocationSize);
  }

  /*
   * -------------------------------------
   * Other
   * -------------------------------------
   */

  protected override void OnDrawGizmosSelected() {
    base.OnDrawGizmosSelected();
    if (Player != null) {
      Gizmos.color = Color.yellow;
      // The yellow boxes are both possible target zones and the lines show bash reach on each
      // side; cyan marks the chosen offset from the player and red the current world target.
      Gizmos.DrawWireCube(Player.Position2D - new Vector2(this.minXDist + this.targetLocationSize.x / 2, 0), this.targetLocationSize);
      Gizmos.DrawWireCube(Player.Position2D + new Vector2(this.minXDist + this.targetLocationSize.x / 2, 0), this.targetLocationSize);
      Gizmos.color = Color.yellow;
      Gizmos.DrawLine(Player.Position2D, Player.Position2D - new Vector2(this.bashMaxXDist, 0));
      Gizmos.DrawLine(Player.Position2D, Player.Position2D + new Vector2(this.bashMaxXDist, 0));
    }
    if (this.targetRelativeLocation != Vector2.zero) {
      if (Player != null) {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(Player.Position2D + this.targetRelativeLocation, this.locationReachRadius);
      }
      Gizmos.color = Color.red;
      Gizmos.DrawWireSphere(this.targetLocation, this.locationReachRadius);
    }
  }
}
