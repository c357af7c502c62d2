/*
 * Runs a spike trap as a state machine stepped in Update. Cooldown counts down to Ready; Activate
 * starts Extrude; the spikes rise to extrudeDistance, hold for extrudeIdleTime, then retract back
 * to Cooldown. Each frame every spike is placed at its recorded local origin, raised by
 * extrudeProgress. OnTriggerStay2D handles contacts: while the spikes are held out it damages each
 * qualifying actor once per cycle, and while Ready it lets a player, or an enemy if allowed, fire
 * a non-periodic trap. Periodic traps fire themselves as soon as they are Ready.
 */
using System.Collections.Generic;
using UnityEngine;
using CustomAudio;

public class SpikeTrap : MonoBehaviour
{
    [Header("Trap Settings")]
    public Attack attack;

    // periodic is not triggered as an event, simply automatically cycles when ready
    public bool IsPeriodic = false;

    enum State
    {
        Cooldown, Ready, Extrude, ExtudeIdle, Retract
    }

    /// <summary>
    /// Starts as Cooldown, the enum's first value, so with the cooldownProgress set in Start the
    /// trap waits cooldownDelay before its first Ready.
    /// </summary>
    private State state;

    public bool activatedByEnemies;
    public bool damagesEnemies;

    /// <summary>
    /// Counted down only in Cooldown; Activate and each landed hit set it, and it decides how long
    /// the trap stays in Cooldown after retracting.
    /// </summary>
    private float cooldownProgress;
    public float cooldownDelay = 0.3f;

    [Header("Audio")]
    public AudioClip triggerSound;
    /// <summary>
    /// No trigger sound plays beyond this distance from the camera.
    /// </summary>
    private float maxSoundDistance = 20.0f;

    [Header("Spike Objects")]
    public GameObject[] spikes;
    private Vector2[] spikesOrigin;
    private float extrudeProgress = 0;
    private float extrudeIdleProgress = 0;

    /// <summary>
    /// Actors already damaged this cycle; cleared when retraction begins, so the next cycle can hit
    /// them again.
    /// </summary>
    private List<Actor> attackHitActors = new List<Actor>();

    /// <summary>
    /// With these values a cycle takes about 0.083 s to extrude (0.5 / 6), 0.5 s held, 0.1 s to
    /// retract (0.5 / 5) and then cooldownDelay in Cooldown, roughly 1 s in all for a periodic trap
    /// with the default 0.3 s delay.
    /// </summary>
    private float extrudeDistance = 0.5f;
    private float extrudeSpeed = 6f;
    private float retractSpeed = 5f;
    private float extrudeIdleTime = 0.5f;
    
    // Start is called before the first frame update
    void Start()
    {
        //Record spikes origins
        spikesOrigin = new Vector2[spikes.Length];
        // Null entries are skipped here and in Update, and their origin slot stays at zero.
        for (int i = 0; i < spikes.Length; ++i)
        {
            if (spikes[i] == null)
            {
                continue;
            }
            spikesOrigin[i] = spikes[i].transform.localPosition;
        }

        // allow periodic traps to fire when starting
        cooldownProgress = cooldownDelay;
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.Cooldown:
                cooldownProgress -= Time.deltaTime;
                if (cooldownProgress <= 0)
                {
                    state = State.Ready;
                }
                break;
            case State.Ready:
                // A periodic trap fires on its first Ready frame; any other trap waits in Ready
                // until OnTriggerStay2D activates it.
                if(IsPeriodic){
                    Activate();
                }
                break;
            case State.Extrude:
                extrudeProgress += extrudeSpeed * Time.deltaTime;
                if (extrudeProgress >= extrudeDistance)
                {
                    // Clamped so the spikes stop exactly at extrudeDistance instead of
                    // overshooting by one frame's step.
                    extrudeProgress = extrudeDistance;
                    state = State.ExtudeIdle;
                    extrudeIdleProgress = extrudeIdleTime;
                }
                break;
            case State.ExtudeIdle:
                extrudeIdleProgress -= Time.deltaTime;
                if (extrudeIdleProgress <= 0)
                {
                    state = State.Retract;
                    attackHitActors.Clear();
                }
                break;
            case State.Retract:
                extrudeProgress -= retractSpeed * Time.deltaTime;
                if (extrudeProgress <= 0)
                {
                    extrudeProgress = 0;
                    state = State.Cooldown;
                }
                break;
        }

        for (int i = 0; i < spikes.Length; ++i)
        {
            if (spikes[i] == null)
            {
                continue;
            }
            // Spikes move only along local y, raised by extrudeProgress above their recorded
            // origin, in every state.
            spikes[i].transform.localPosition = spikesOrigin[i] + new Vector2(0, extrudeProgress);
        }
    }


    /// <summary>
    /// Starts a cycle with extrusion at zero. A periodic trap gets cooldownDelay for its later
    /// Cooldown. A triggered trap gets 0, so unless a hit resets it, it is Ready again on the first
    /// Cooldown frame.
    /// </summary>
    void Activate()
    {
        state = State.Extrude;
        extrudeProgress = 0;

        if (IsPeriodic)
        {
            cooldownProgress = cooldownDelay;
        }
        else 
        {
            cooldownProgress = 0;
        }
        // play spike trap trigger sound
        Vector2 playerOffset = GameCamera.Instance.transform.position - transform.position;
        // Distance is taken from the game camera's position, with z dropped by the conversion to
        // Vector2.
        if (playerOffset.magnitude <= maxSoundDistance)
        {
            // Volume falls in a straight line from 1 at the camera to 0.5 at maxSoundDistance; for
            // example, 10 units away gives 1 - 10/40 = 0.75, so the clamp never changes a value
            // inside that range.
            AudioManager.Instance.Play(triggerSound, Mathf.Clamp(1.0f - playerOffset.magnitude / (maxSoundDistance * 2), 0.0f, 1.0f), "Effects");
        }
    }

    /// <summary>
    /// Called every physics step for each overlapping collider; the actor is found either on the
    /// collider's own object or through its Hitbox.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        Actor actor = collision.gameObject.GetComponent<Actor>();
        if (actor == null)
        {
            actor = Hitbox.GetActorFromCollider(collision);
        }

        if (actor == null)
        {
            return;
        }

        // Damage lands only while the spikes are held fully out, not while they rise or retract.
        if (state == State.ExtudeIdle)
        {
            if (actor.type == Actor.ActorType.Player || (damagesEnemies && actor.type == Actor.ActorType.Enemy))
            {
                if (attackHitActors.Contains(actor))
                {
                    return;
                }

                // A hit pushes the post-retract cooldown back to cooldownDelay, so a triggered
                // trap that lands a hit also waits before rearming.
                cooldownProgress = cooldownDelay;

                attackHitActors.Add(actor);
                actor.TakeDamage(attack, transform);
            }
        }
        else if (state == State.Ready && !this.IsPeriodic)
        {
            // Players always fire a Ready non-periodic trap; enemies fire it only when
            // activatedByEnemies is set.
            if (actor.type == Actor.ActorType.Player || (activatedByEnemies && actor.type == Actor.ActorType.Enemy))
            {
                Activate();
            }
        }
    }
}
