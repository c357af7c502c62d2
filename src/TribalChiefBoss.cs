/*
 * Drives a boss that alternates between a ground phase and a dash phase, all from StateLogic every
 * frame. On the ground it walks to a spot beside the player and swings its axe once a fuse and a
 * cooldown allow. It bashes the floor whenever the bash cooldown and the bash delay are both done.
 * After three bashes it enters the dash phase: it runs to the nearer arena edge, then three times
 * waits, snaps to the player's height and charges to the opposite edge. Spine animation
 * completions and events end attacks, open hit windows and spawn effects, while HitboxHandler
 * applies the current attack once per victim per window.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using Prime31;
using CustomAudio;

public class TribalChiefBoss : EnemyBoss
{
    [Header("Attacks")]
    public Attack axeAttack;

    [Space]
    public Attack bashAttack;

    /// <summary>
    /// Number of bashes after which StateLogic switches to the dash phase; compared against the
    /// float bashAttackCount.
    /// </summary>
    protected const float BashAttackIterations = 3;
    protected float bashAttackCount;
    public GameObject bashShockwaveObject;

    [Space]
    public Attack dashAttack;

    /// <summary>
    /// True from the third bash until the third charge ends. While it is set, the ground timers are
    /// not stepped, hits cannot stagger the boss, and walking uses runMoveSpeed.
    /// </summary>
    protected bool dashAttackPhase;
    protected enum DashPhase
    {
        Positioning, Dashing, Waiting
    }

    protected const float DashAttackIterations = 3;
    protected float dashAttackCount;

    public GameObject dashDustTrail;
    /// <summary>
    /// World x of the two edges the boss charges between; a charge ends once Position2D.x reaches
    /// or passes the target edge.
    /// </summary>
    public float dashMinPos;
    public float dashMaxPos;
    protected DashPhase dashPhase;
    /// <summary>
    /// Always holds exactly dashMinPos or dashMaxPos, because it is compared with == to choose the
    /// next side and to detect the end of a charge.
    /// </summary>
    protected float dashTargetSide;

    /// <summary>
    /// Set when an attack starts; HitboxHandler deals currentAttack and uses currentAttackWidth in
    /// its overlap test.
    /// </summary>
    protected Attack currentAttack;
    protected float currentAttackWidth;
    /// <summary>
    /// Hit window: opened by the AttackBegin animation event or at the start of a charge, and
    /// closed when a charge ends or the Attacking state is left.
    /// </summary>
    protected bool attackActive;

    protected float axeAttackWidth = 3f;
    protected Timer axeAttackCooldown = new Timer(2.5f, 0.5f);
    protected Timer axeAttackFuse = new Timer(0.5f, 0.2f);
    /// <summary>
    /// x is the horizontal distance the boss keeps from the player before swinging; y is how far
    /// its height may differ from the player's.
    /// </summary>
    protected Vector2 axeAttackRange = new Vector2(4f, 0.35f);

    protected float bashAttackWidth = 2f;
    protected Timer bashCooldown = new Timer(6, 1f);
    /// <summary>
    /// Restarted by each axe swing, so a bash cannot follow a swing until this timer is done again.
    /// </summary>
    protected Timer bashDelayTimer = new Timer(0.5f, 0f);
    protected float dashAttackWidth = 3f;
    protected Timer dashCooldown = new Timer(1.5f, 0.0f);
    protected Timer dashDustTimer = new Timer(0.02f, 0.0f);

    protected float dashMoveSpeed = 30f;

    protected Timer dashRumbleTimer = new Timer(0.1f, 0f);

    /// <summary>
    /// Victims already damaged in the current hit window, so each is hit at most once per swing,
    /// bash or charge.
    /// </summary>
    protected List<Actor> attackHitActors = new List<Actor>();

    [Header("Audio")]
    public AudioClip footstepSoundA;
    public AudioClip footstepSoundB;
    public AudioClip attackSwipeSound;
    public AudioClip hitSound;
    public AudioClip deathSound;
    public AudioClip bashHitFloorSound;
    public AudioClip deathHitFloorSound;
    public AudioClip runRumbleSound;
    /// <summary>
    /// Toggles between 0 and 1 to alternate the two footstep clips.
    /// </summary>
    protected int footstepSoundIndex;

    /// <summary>
    /// Used instead of moveSpeed for walking during the dash phase, such as when positioning at an
    /// edge.
    /// </summary>
    protected float runMoveSpeed = 10;
    protected Vector2 targetLocation = Vector2.zero;
    protected float locationReachRadius = 0.5f;

    protected override void Start()
    {
        base.Start();

        // Starting on its own position makes ReachedTargetLocation true, so the boss does not move
        // until StateLogic sets a target.
        targetLocation = this.Position2D;
    }

    protected override void StateLogic()
    {
        // These ground timers are stepped only here, so they pause during attacks and for the
        // whole dash phase.
        if (ActiveState != State.Attacking && !dashAttackPhase)
        {
            axeAttackCooldown.Step();
            bashCooldown.Step();
            bashDelayTimer.Step();
        }

        if (Player != null && !dashAttackPhase && ActiveState != State.Attacking && bashAttackCount >= BashAttackIterations)
        {
            Debug.Log("TribalChiefBoss: Entering Dash Attack Phase");

            bashCooldown.Restart();
            bashAttackCount = 0f;
            dashAttackPhase = true;
            dashPhase = DashPhase.Positioning;
            // Vector2.zero marks that no dash edge has been chosen yet; the Positioning case
            // replaces it with the nearer edge.
            this.targetLocation = Vector2.zero;
        }

        if (Player != null && !dashAttackPhase)
        {
            // Bash Attack
            if (bashCooldown.Done && bashDelayTimer.Done)
            {
                // Enters Attacking with the bash; the fuse is restarted so any later axe swing
                // needs a fresh wait in position.
                Debug.Log("TribalChiefBoss: Bash Attack");

                ActiveState = State.Attacking;
                bashAttackCount++;
                bashCooldown.Restart();
                axeAttackFuse.Restart();
                currentAttack = bashAttack;
                currentAttackWidth = bashAttackWidth;

                activeEntry = skeleton.state.SetAnimation(0, "Bash Attack", false);
            }
            else if (!bashCooldown.Done)
            {
                // Keeps the boss on the side of the player it already occupies. For example, with
                // the player at (10, 2) and the boss at (14, 3), the player is on the left and
                // side is 1. The target becomes (14, 2.35), with y clamped to 2 ± 0.35.
                bool playerOnLeft = Player.Position2D.x < Position2D.x;

                int side = playerOnLeft ? 1 : -1;
                this.targetLocation = new Vector2(Player.Position2D.x + axeAttackRange.x * side, Mathf.Clamp(this.Position2D.y, Player.Position2D.y - axeAttackRange.y, Player.Position2D.y + axeAttackRange.y));

                // Axe Attack
                if (ReachedTargetLocation)
                {
                    // The fuse advances only while the boss stays in position; leaving the spot
                    // restarts it below, so a swing needs an unbroken wait.
                    axeAttackFuse.Step();
                    if (axeAttackFuse.Done && axeAttackCooldown.Done &&
                        ActiveState != State.Attacking)
                    {
                        Debug.Log("TribalChiefBoss: Axe Attack");

                        ActiveState = State.Attacking;
                        axeAttackCooldown.Restart();
                        axeAttackFuse.Restart();
                        bashDelayTimer.Restart();
                        currentAttack = axeAttack;
                        currentAttackWidth = axeAttackWidth;

                        activeEntry = skeleton.state.SetAnimation(0, "Axe Attack", false);
                    }
                }
                else
                {
                    axeAttackFuse.Restart();
                }
            }
        }
        else
        {
            // With no player the boss idles in place, unless a charge is already under way, in
            // which case the charge carries on.
            if (Player == null && this.dashPhase != DashPhase.Dashing)
            {
                ActiveState = State.Idle;
                targetLocation = Position2D;
            }

            switch (dashPhase)
            {
                case DashPhase.Positioning:
                    // Picks the nearer edge. For example, at x = 3 with dashMinPos -5 and
                    // dashMaxPos 8, the distances are 8 and 5, so the boss heads for x = 8 at its
                    // current height.
                    if (targetLocation == Vector2.zero)
                    {
                        if (Mathf.Abs(Position2D.x - dashMinPos) < Mathf.Abs(Position2D.x - dashMaxPos))
                        {
                            dashTargetSide = dashMinPos;
                        }
                        else
                        {
                            dashTargetSide = dashMaxPos;
                        }

                        targetLocation = new Vector2(dashTargetSide, Position2D.y);
                    }

                    if (ReachedTargetLocation)
                    {
                        dashPhase = DashPhase.Waiting;
                        dashCooldown.Restart();
                    }
                    break;
                case DashPhase.Waiting:
                    dashCooldown.Step();
                    // Pinning the target to the current position keeps desiredMovement at zero, so
                    // the boss stands idle, facing the player, during the wait.
                    this.targetLocation = this.Position2D;
                    this.ActiveState = State.Idle;
                    if (dashCooldown.Done && Player != null)
                    {
                        dashPhase = DashPhase.Dashing;
                        // Before charging, the rigidbody jumps straight to the player's y so the
                        // horizontal charge crosses the player's row; the target then switches to
                        // the opposite edge.
                        var desiredPosition = this.rigidBody.position;
                        desiredPosition.y = Player.Position2D.y;
                        this.rigidBody.position = desiredPosition;
                        dashTargetSide = dashTargetSide == dashMinPos ? dashMaxPos : dashMinPos;
                        targetLocation = new Vector2(dashTargetSide, Player.Position2D.y);
                        currentAttack = dashAttack;
                        currentAttackWidth = dashAttackWidth;
                        attackActive = true;
                        attackHitActors.Clear();
                        dashDustTimer.Restart();
                        this.ActiveState = State.Special;
                    }
                    break;
                case DashPhase.Dashing:
                    dashRumbleTimer.Step();
                    if (dashRumbleTimer.Done)
                    {
                        dashRumbleTimer.Restart();
                    }

                    // The end of a charge is tested against the edge itself rather than through
                    // ReachedTargetLocation; it ends once x reaches or passes the target edge.
                    if ((this.dashTargetSide == dashMinPos && this.Position2D.x <= dashMinPos)
                        || (this.dashTargetSide == dashMaxPos && this.Position2D.x >= dashMaxPos))
                    {
                        dashAttackCount++;
                        this.attackActive = false;
                        this.attackHitActors.Clear();
                        // After the third charge, control returns to the ground pattern;
                        // bashAttackCount was already reset on entry. Otherwise the boss waits at
                        // this edge before the next charge.
                        if (dashAttackCount >= DashAttackIterations)
                        {
                            this.ActiveState = State.Idle;
                            this.dashAttackPhase = false;
                            dashAttackCount = 0f;
                        }
                        else
                        {
                            dashPhase = DashPhase.Waiting;
                            dashCooldown.Restart();
                        }

                    }
                    break;
            }
        }

        if (!ReachedTargetLocation)
        {
            var diffVector = (targetLocation - Position2D).normalized;
            // Walks in a straight line toward the target at moveSpeed, or at runMoveSpeed during
            // the dash phase; within locationReachRadius, movement stops.
            this.desiredMovement = diffVector * (this.dashAttackPhase ? runMoveSpeed : moveSpeed);
        }
        else
        {
            this.desiredMovement = Vector3.zero;
        }


        switch (ActiveState)
        {
            case State.Idle:
                if (desiredMovement.magnitude > 0)
                {
                    ActiveState = State.Running;
                }
                else
                {
                    if (this.Player != null)
                    {
                        flipFacingDirection = Player.Position2D.x < this.Position2D.x;
                    }

                    // The animation is set only when it is not already playing, so the looping
                    // Idle does not restart every frame; Run and Dash use the same guard.
                    if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Idle")
                    {
                        activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
                    }
                }
                break;

            case State.Running:
                if (desiredMovement.magnitude <= 0)
                {
                    ActiveState = State.Idle;
                }
                else
                {
                    // Running is the only state that copies desiredMovement into velocityVector.
                    velocityVector = desiredMovement;
                    if (desiredMovement.x != 0)
                    {
                        flipFacingDirection = desiredMovement.x < 0;
                    }

                    if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Run")
                    {
                        activeEntry = skeleton.state.SetAnimation(0, "Run", true);
                    }
                }

                break;

            case State.Special:
                if (this.dashAttackPhase)
                {
                    // During a charge, velocity is set directly toward the target at
                    // dashMoveSpeed, bypassing desiredMovement.
                    this.velocityVector = (targetLocation - Position2D).normalized * dashMoveSpeed;

                    this.flipFacingDirection = Position2D.x > targetLocation.x;

                    if (activeEntry == null || activeEntry.Animation == null || activeEntry.Animation.Name != "Dash")
                    {
                        activeEntry = skeleton.state.SetAnimation(0, "Dash", true);
                    }

                    dashDustTimer.Step();
                    if (dashDustTimer.Done)
                    {
                        dashDustTimer.Restart();
                        // Each time dashDustTimer completes, a dust trail spawns 1.5 units toward
                        // the target side and slightly below, and its Direction is set to match.
                        var trail = Instantiate(dashDustTrail, transform.position + new Vector3(this.flipFacingDirection ? -1.5f : 1.5f, -0.1f, 0), Quaternion.identity);
                        trail.GetComponent<DustTrail>().Direction = this.flipFacingDirection ? -1 : 1;
                    }
                }
                break;
        }
    }

    protected override void StateCleanup(State oldState, State newState)
    {
        // Leaving Attacking closes the hit window and forgets earlier victims, so an interrupted
        // swing cannot keep dealing damage.
        if (oldState == State.Attacking)
        {
            if (newState != State.Attacking)
            {
                attackActive = false;
                attackHitActors.Clear();
            }
        }
    }

    protected override void AnimationHandler(TrackEntry entry, bool didComplete)
    {
        // Only a completed run of the current entry counts, so the completion of a replaced
        // animation cannot end the state that replaced it.
        if (!didComplete)
        {
            return;
        }

        if (entry != this.activeEntry)
        {
            return;
        }


        switch (ActiveState)
        {
            case State.Attacking:
                ActiveState = State.Idle;
                break;
            case State.Hit:
                ActiveState = State.Idle;
                break;
            // Completion of the Death animation is what calls Die.
            case State.Dead:
                Debug.Log("Die");
                Die();
                break;
        }
    }

    protected override void AnimationEventHandler(TrackEntry entry, Spine.Event e)
    {
        switch (e.data.Name)
        {
            case "AttackBegin":
                // Opens the hit window at the frame the animation marks, and clears earlier
                // victims.
                this.attackActive = true;
                this.attackHitActors.Clear();
                break;
            // The window is not closed here; it closes when the state leaves Attacking.
            case "AttackEnd":
                break;
            case "BashHitFloor":
                AudioManager.Instance.Play(bashHitFloorSound, 1f, "Effects");
                GameCamera.Instance.ShakeScreen(new TimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration, true));
                // The shockwave is spawned 0.2 units above the boss and given bashAttack as its
                // attack.
                GameObject wave = Instantiate(bashShockwaveObject, transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity);
                Shockwave shockWave = wave.GetComponent<Shockwave>();
                shockWave.attack = bashAttack;
                break;
            case "SoundEvent - SwipeAttack":
                AudioManager.Instance.Play(attackSwipeSound, 1f, "Effects");
                break;
            case "Footstep":
                GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.LightIntensity, ScreenShake.QuickDuration));
                AudioManager.Instance.Play(footstepSoundIndex == 0 ? footstepSoundA : footstepSoundB, 1f, "Effects");
                footstepSoundIndex = 1 - footstepSoundIndex;
                break;
            case "DeathHitFloor":
                GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.HeavyIntensity, ScreenShake.MediumDuration));
                AudioManager.Instance.Play(deathHitFloorSound, 1f, "Effects");
                break;
            // Unknown event names are only logged.
            default:
                Debug.LogWarning("EnemyBoss: uncaught animation event " + e.data.Name);
                break;
        }
    }

    protected override void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType)
    {
        // Deals damage only during an attack or a charge, and only while the window is open. Each
        // victim is hit once, and only if the DepthExtent built from the boss position and
        // currentAttackWidth overlaps the victim's extent. The event type is not checked, so an
        // enter, stay or exit can each land the hit.
        if (this.ActiveState != State.Attacking && this.ActiveState != State.Special)
        {
            return;
        }

        if (!attackActive)
        {
            return;
        }

        Actor victim = Hitbox.GetActorFromCollider(collision);
        if (victim == null)
        {
            return;
        }

        if (attackHitActors.Contains(victim))
        {
            return;
        }

        DepthExtent attackExtent = new DepthExtent(transform.position, currentAttackWidth);
        if (attackExtent.Overlaps(victim.GetActorExtent()))
        {
            attackHitActors.Add(victim);

            victim.TakeDamage(currentAttack, transform);
        }
    }

    public override void TakeDamage(Attack attack, Transform attacker)
    {
        // Hits on an already dead boss are ignored, so the death sequence starts only once.
        if (health <= 0)
        {
            return;
        }

        health -= attack.Damage;

        if (health > 0)
        {
            // Play hit sound
            AudioManager.Instance.Play(hitSound, 1f, "Effects").Pitch += UnityEngine.Random.Range(-0.15f, 0.15f);

            // A hit staggers the boss only when it is not attacking, is interruptable and is
            // outside the dash phase; otherwise only the health and the sound change.
            if (ActiveState != State.Attacking && isStateInterruptable && !this.dashAttackPhase)
            {
                ActiveState = State.Hit;
                flipFacingDirection = attacker.position.x < transform.position.x;

                activeEntry = skeleton.state.SetAnimation(0, "Hit", false);
                // A zero mix makes the new animation replace the current one at once.
                activeEntry.mixDuration = 0;
            }
        }
        else
        {
            // At zero health or below, the music stops and the Death animation plays; its
            // completion reaches Die through AnimationHandler.
            AudioManager.Instance.StopMusic();
            AudioManager.Instance.Play(hitSound, 1f, "Effects");
            ActiveState = State.Dead;
            flipFacingDirection = attacker.position.x < transform.position.x;

            activeEntry = skeleton.state.SetAnimation(0, "Death", false);
            activeEntry.mixDuration = 0;
        }
    }

    protected override void Die(bool shouldDestroy = true)
    {
        // Always forwards false to the base, whatever the caller passes.
        base.Die(false);
    }

    protected virtual bool ReachedTargetLocation
    {
        get
        {
            // Being within locationReachRadius (0.5) counts as having arrived.
            return (this.targetLocation - this.Position2D).magnitude <= this.locationReachRadius;
        }
    }

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(this.targetLocation, this.locationReachRadius);

        // The dash edges are drawn as vertical lines from y -50 to 50.
        Gizmos.DrawLine(new Vector2(dashMinPos, -50.0f), new Vector2(dashMinPos, 50.0f));
        Gizmos.DrawLine(new Vector2(dashMaxPos, -50.0f), new Vector2(dashMaxPos, 50.0f));
    }
}
