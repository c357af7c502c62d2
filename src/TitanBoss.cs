/*
 * Runs a stationary boss that does nothing until its spawn animation fires SpawnFinish. It then
 * loops through three attack phases: three fist slams at the hit point nearer the player, five
 * bashes that throw shockwaves and a fan of shards, and a barrage of nine falling-stone orbs.
 * StateLogic starts each attack by setting a track-0 animation and keeping it in activeEntry.
 * AnimationEventHandler spawns hazards at attackLocation when the animation signals impact, and
 * AnimationHandler returns to Idle when that entry completes. The barrage runs in the Special
 * state through its own sub-phases, and death waits for the Death animation before Die.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using CustomAudio;
using Spine.Unity.Modules;

public class TitanBoss : EnemyBoss {
  protected bool hasSpawned = false;
  protected ScreenShake screenShake;
  /// <summary>
  /// Sub-phases of the stone barrage, advanced in order None, Setup, Shooting, Reset, Waiting and
  /// back to None.
  /// </summary>
  protected enum StoneAttackPhase {
    None,
    Setup,
    Shooting,
    Reset,
    Waiting
  }

  [Header("References")]
  public SkeletonPartsRenderer bodyRenderer;
  public SkeletonPartsRenderer armsRenderer;
  [Space]
  public Hitbox leftArmHitbox;
  public Hitbox rightArmHitbox;

  [Space]
  public GameObject leftHitPoint;
  public GameObject rightHitPoint;
  public GameObject bashPoint;
  public GameObject orbSpawnPoint;

  [Space]
  public GameObject fistShockwavePrefab;
  public GameObject bashShockwavePrefab;
  public GameObject movingShockwavePrefab;
  public GameObject orbInitiatorPrefab;

  [Header("Attacks")]
  public Attack fistAttack;
  [Space]
  public Attack bashShockwaveAttack;
  public Attack bashShardsAttack;
  [Space]
  public Attack fallingStoneAttack;

  protected Timer fistCooldown = new Timer(3f, 0.2f);
  protected int fistAttackCount = 3;
  protected float fistAttackXWidth = 2f;

  protected Timer bashStartDelay = new Timer(1.5f, 0f);
  protected Timer bashCooldown = new Timer(1f);
  protected int bashAttackCount = 5;
  /// <summary>
  /// Shard angles in degrees from straight down; bashes alternate between the two patterns.
  /// </summary>
  protected float[][] bashShardPatterns = {
    new float[] {-85f, -60f, 0, 60f, 85f},
    new float[] {-80f, -45f, 45f, 80f}
  };

  protected int fallingStoneAttackCount = 1;
  protected Timer fallingStoneAttackDelay = new Timer(1.5f);
  protected StoneAttackPhase stoneAttackPhase = StoneAttackPhase.None;
  protected TrackEntry stoneAttackTrack;
  protected int stoneAttackTargetShots = 9;
  protected int stoneAttackShots;

  protected Timer stoneAttackShotDelay = new Timer(0.6f, 0f);

  /// <summary>
  /// 1 is fists, 2 bashes, 3 the stone barrage; attackCount counts attacks started in the current
  /// phase.
  /// </summary>
  protected int attackPhase = 1;
  protected int attackCount;
  protected bool attackActive;
  protected List<Actor> attackHitActors = new List<Actor>();
  protected Attack currentAttack;
  protected float currentAttackWidth;

  protected Transform attackLocation;

  [Header("Audio")]
  public AudioClip spawnRumbleSound;
  public AudioClip spawnArmsBashSound;
  public AudioClip attackSwipeSound;
  public AudioClip hitFloorSound;
  public AudioClip hitSound;
  public AudioClip deathSound;
  public AudioClip orbChargeSound;
  public AudioClip orbFireSound;


  /*
   * -------------------------------------
   * Unity Methods
   * -------------------------------------
   */

  protected override void Start() {
    base.Start();
    // Track 10 loops the orb idle independently of the body animation on track 0.
    this.skeleton.state.SetAnimation(10, "AttackOrb Idle", true).MixDuration = 0;
    this.activeEntry = this.skeleton.state.SetAnimation(0, "Spawn", false);
    this.activeEntry.mixDuration = 0;
  }

  protected override void StateLogic() {
    // Set by the SpawnFinish event; until then the boss only plays Spawn.
    if (!this.hasSpawned) {
      return;
    }
    if (this.Player == null) {
      return;
    }

    // Attacks and phase changes are chosen only between attacks; Special is not Attacking, so the
    // barrage logic runs here every frame.
    if (this.ActiveState != State.Attacking) {
      switch (this.attackPhase) {
        case 1:
          // Switching phase doesn't end the frame: the cooldown below still steps and may start
          // one more fist attack, counted in the new phase.
          if (this.attackCount >= this.fistAttackCount) {
            this.attackPhase = 2;
            this.attackCount = 0;
          }
          this.fistCooldown.Step();
          if (this.fistCooldown.Done) {
            this.fistCooldown.Restart();
            this.ActiveState = State.Attacking;
            attackCount++;
            // True when the left hit point is horizontally closer to the player; that point
            // becomes attackLocation and selects the Left or Right fist animation.
            bool leftOfPlayer = Mathf.Abs(
              this.leftHitPoint.transform.position.x - this.Player.Position2D.x)
                < Mathf.Abs(this.rightHitPoint.transform.position.x - this.Player.Position2D.x);
            this.attackLocation = (leftOfPlayer ? this.leftHitPoint : this.rightHitPoint).transform;
            this.activeEntry = this.skeleton.state.SetAnimation(
              0,
              "Fist Attack " + (leftOfPlayer ? "Left" : "Right"),
              false);
          }
          break;
        case 2:
          // Waits out bashStartDelay before the first bash; the delay is restarted on leaving this
          // phase so the next cycle waits again.
          if (!this.bashStartDelay.Done) {
            this.bashStartDelay.Step();
            break;
          }
          if (this.attackCount >= this.bashAttackCount) {
            this.attackPhase = 3;
            this.attackCount = 0;
            this.bashStartDelay.Restart();
          }
          this.bashCooldown.Step();
          if (this.bashCooldown.Done) {
            this.bashCooldown.Restart();
            this.ActiveState = State.Attacking;
            attackCount++;
            this.attackLocation = this.bashPoint.transform;
            this.activeEntry = this.skeleton.state.SetAnimation(0, "Bash Attack", false);
          }
          break;
        case 3:
          // Enter stone shooting state
          if (this.ActiveState != State.Special) {
            this.ActiveState = State.Special;
          }

          // Hold stone shoot attack state
          switch(this.stoneAttackPhase) {
            // Setup plays once. The Setup and Reset cases poll IsComplete because AnimationHandler
            // does nothing in the Special state.
            case StoneAttackPhase.None:
              this.stoneAttackTrack = this.activeEntry = this.skeleton.state.SetAnimation(0, "Stone Attack Setup", false);
              this.stoneAttackPhase = StoneAttackPhase.Setup;
              break;

            case StoneAttackPhase.Setup:
              if (this.stoneAttackTrack.IsComplete) {
                this.stoneAttackTrack = this.activeEntry = this.skeleton.state.SetAnimation(0, "Stone Attack Shooting", true);
                this.stoneAttackPhase = StoneAttackPhase.Shooting;
              }
              break;

            case StoneAttackPhase.Shooting:
              // Shoot stones
              if (this.stoneAttackShots >= this.stoneAttackTargetShots) {
                this.stoneAttackTrack = this.activeEntry = this.skeleton.state.SetAnimation(0, "Stone Attack Reset", false);
                this.stoneAttackPhase = StoneAttackPhase.Reset;
                break;
              }
              // Spawns one orb initiator per stoneAttackShotDelay while the shooting loop plays,
              // each carrying fallingStoneAttack; after stoneAttackTargetShots (9) the Reset
              // animation starts.
              this.stoneAttackShotDelay.Step();
              if (this.stoneAttackShotDelay.Done) {
                this.stoneAttackShotDelay.Restart();
                this.stoneAttackShots++;
                GameObject obj = GameObject.Instantiate(this.orbInitiatorPrefab,
                  this.orbSpawnPoint.transform.position,
                  Quaternion.identity);
                TitanBossOrbInitiator orb = obj.GetComponent<TitanBossOrbInitiator>();
                orb.attack = this.fallingStoneAttack;
                AudioManager.Instance.Play(this.orbFireSound).Pitch += Random.Range(-0.1f, 0.1f);
              }
              break;

            case StoneAttackPhase.Reset:
              if (this.stoneAttackTrack.IsComplete) {
                this.stoneAttackTrack = this.activeEntry = this.skeleton.state.SetAnimation(0, "Idle", true);
                this.stoneAttackPhase = StoneAttackPhase.Waiting;
              }
              break;

            // The barrage is done: the boss goes back to Idle with its counters cleared and the
            // fist phase next.
            case StoneAttackPhase.Waiting:
              this.ActiveState = State.Idle;
              this.stoneAttackPhase = StoneAttackPhase.None;
              this.stoneAttackShots = 0;
              this.attackPhase = 1;
              break;
          }
          break;
      }
    }

    // Only Idle sets an animation here; Special leaves track 0 to the barrage logic.
    switch (this.ActiveState) {
      case State.Idle:
        if (activeEntry == null || this.activeEntry.Animation == null ||
            activeEntry.Animation.Name != "Idle") {
          this.activeEntry = skeleton.state.SetAnimation(0, "Idle", true);
        }
        break;

      case State.Special:
        // Special State
        break;
    }
  }

  protected override void StateCleanup(State oldState, State newState) {
    switch (oldState) {
      case State.Attacking:
        // Leaving an attack clears attackActive and the hit list.
        if (newState != State.Attacking) {
          this.attackActive = false;
          this.attackHitActors.Clear();
        }
        break;
    }
  }

  protected override void AnimationHandler(TrackEntry entry, bool didComplete) {
    // Only completion of the tracked track-0 entry counts. Attacking and Hit go back to Idle, and
    // Dead calls Die once the Death animation finishes.
    if (!didComplete) return;
    if (entry != this.activeEntry) return;
    switch (this.ActiveState) {
      case State.Attacking:
        this.ActiveState = State.Idle;
        break;
      case State.Hit:
        this.ActiveState = State.Idle;
        break;
      case State.Dead:
        Debug.Log("Die");
        this.Die();
        break;
    }
  }

  protected override void AnimationEventHandler(TrackEntry entry, Spine.Event e) {
    GameObject obj = null;
    Shockwave sw = null;
    MovingShockwave ms = null;
    switch (e.Data.Name) {
      case "AttackBegin":
        this.attackHitActors.Clear();
        break;
      case "AttackEnd":
        this.attackActive = false;
        break;
      case "FistHitFloor":
        AudioManager.Instance.Play(this.hitFloorSound);
        GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration));
        // Spawns the fist shockwave at the hit point chosen when the attack began.
        obj = GameObject.Instantiate(
          this.fistShockwavePrefab,
          this.attackLocation.transform.position,
          Quaternion.identity);
        sw = obj.GetComponent<Shockwave>();
        sw.attack = this.fistAttack;
        break;
      case "BashHitFloor":
        AudioManager.Instance.Play(this.hitFloorSound);
        GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(0.6f, ScreenShake.QuickDuration));
        obj = GameObject.Instantiate(
          this.bashShockwavePrefab,
          this.attackLocation.transform.position,
          Quaternion.identity);
        sw = obj.GetComponent<Shockwave>();
        sw.attack = this.bashShockwaveAttack;
        // Shards
        float[] shards = this.bashShardPatterns[(this.attackCount - 1) % this.bashShardPatterns.Length];
        for (int d = 0; d < shards.Length; d++) {
          obj = GameObject.Instantiate(
            this.movingShockwavePrefab,
            this.attackLocation.transform.position,
            Quaternion.identity);
          ms = obj.GetComponent<MovingShockwave>();
          ms.attack = this.bashShardsAttack;
          // Rotates straight down about the z axis by the shard angle; positive angles turn toward
          // +x, so 0 goes straight down and ±85 almost sideways.
          ms.Direction = (Quaternion.AngleAxis(shards[d], Vector3.forward) * Vector2.down);
        }
        break;
      case "SpawnFinish":
        this.hasSpawned = true;
        break;
      case "BeginScreenShake":
        // Kept so that EndScreenShake can later stop this continuous shake.
        this.screenShake = new ContinuousScreenShake(0.05f);
        GameCamera.Instance.ShakeScreen(screenShake);
        break;
      case "EndScreenShake":
        if (this.screenShake != null) {
          this.screenShake.Stop();
        }
        break;
      case "ScreenShake":
        GameCamera.Instance.ShakeScreen(new SmoothTimedScreenShake(ScreenShake.MediumIntensity, ScreenShake.QuickDuration));
        break;
      case "ArmsOver":
        // Moves the arms in front of or behind other sprites by changing their sorting layer.
        this.armsRenderer.MeshRenderer.sortingLayerName = "Default";
        break;
      case "ArmsBehind":
        this.armsRenderer.MeshRenderer.sortingLayerName = "Background";
        break;
      case "StartDeathShake":
        break;
      case "SoundEvent - SwipeAttack":
        AudioManager.Instance.Play(this.attackSwipeSound);
        break;
      case "SoundEvent - SpawnRumble":
      case "SoundEvent - DeathRumble":
        AudioManager.Instance.Play(this.spawnRumbleSound);
        break;
      case "SoundEvent - SpawnArmsBash":
        AudioManager.Instance.Play(this.spawnArmsBashSound);
        break;
      case "SoundEvent - OrbCharge":
        AudioManager.Instance.Play(this.orbChargeSound);
        break;
      default:
        Debug.LogWarning("EnemyBoss: uncaught animation event " + e.Data.Name);
        break;
    }
  }

  public override void TakeDamage(Attack attack, Transform attacker, Collider2D collision) {
    // Hits before spawning finishes, or after death, are ignored.
    if (this.health <= 0 || !this.hasSpawned) return;
    this.health -= attack.Damage;
    // The struck collider decides which arm flash plays on track 1, alongside the body animation.
    Hitbox hitbox = collision.gameObject.GetComponent<Hitbox>();
    if (hitbox != null) {
      if (hitbox == this.leftArmHitbox) {
        TrackEntry debugEntry = this.skeleton.state.SetAnimation(1, "Hit Left Arm", false);
        debugEntry.mixDuration = 0;
      } else if (hitbox == this.rightArmHitbox) {
        TrackEntry debugEntry = this.skeleton.state.SetAnimation(1, "Hit Right Arm", false);
        debugEntry.mixDuration = 0;
      }
    }
    if (this.health > 0) {
      AudioManager.Instance.Play(this.hitSound).Pitch += Random.Range(-0.2f, 0.2f);
    } else {
      AudioManager.Instance.StopMusic();
      AudioManager.Instance.Play(this.hitSound);
      // Die waits until the Death animation completes in AnimationHandler; meanwhile DeathShake
      // loops on track 3.
      this.ActiveState = State.Dead;
      this.activeEntry = this.skeleton.state.SetAnimation(0, "Death", false);
      this.activeEntry.mixDuration = 0;
      TrackEntry deathTrack = this.skeleton.state.SetAnimation(3, "DeathShake", true);
      deathTrack.MixDuration = 0f;
    }
  }

  protected override void Die(bool shouldDestroy = true) {
    // Always passes false for shouldDestroy, whatever the caller passed.
    base.Die(false);
  }

  protected void OnDrawGizmos() {
    Gizmos.color = Color.yellow;
  }
}
