/*
 * Collects every Hitbox on this object and its children at Start, claims each as its Parent and
 * subscribes to its generic event. It then re-raises those contacts as its own OnHitbox and
 * per-kind events, so an owner can listen in one place. Each contact passes two optional filters
 * first: the other collider must itself be a hitbox, and it must not belong to this same
 * hierarchy. The subscriptions are removed in OnDestroy.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class HitboxHelper : MonoBehaviour
{
    /// <summary>
    /// Filled once in Start; hitboxes added to the hierarchy later are neither tracked nor
    /// subscribed.
    /// </summary>
    [System.NonSerialized]
    Hitbox[] hitboxes;

    public delegate void GenericTriggerEvent(Hitbox hitbox, Collider2D collision, CollisionEventType eventType);
    public event GenericTriggerEvent OnHitbox;

    public delegate void TriggerEvent(Hitbox hitbox, Collider2D collision);
    public event TriggerEvent OnHitboxEnter;
    public event TriggerEvent OnHitboxExit;
    public event TriggerEvent OnHitboxStay;

    /// <summary>
    /// Off by default; each Hitbox still applies its own hitboxOnlyCollisions filter before
    /// forwarding to this handler.
    /// </summary>
    public bool hitboxOnlyCollisions = false;

    /// <summary>
    /// When true, contacts with any Collider2D on this object or its children, such as two of its
    /// own hitboxes overlapping, are dropped.
    /// </summary>
    public bool ignoreOwnHitboxes = true;

    // Use this for initialization
    void Start()
    {
        this.hitboxes = this.gameObject.GetComponentsInChildren<Hitbox>();
        for (int i = 0; i < hitboxes.Length; ++i)
        {
            hitboxes[i].OnHitbox += HitboxHandler;
            hitboxes[i].Parent = this;
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < hitboxes.Length; ++i)
        {
            // A child hitbox destroyed before this helper compares equal to null in Unity, so it
            // is skipped instead of being unsubscribed.
            if (hitboxes[i] == null)
            {
                continue;
            }
            hitboxes[i].OnHitbox -= HitboxHandler;
        }
    }

    void HitboxHandler(Hitbox hitbox, Collider2D collision, CollisionEventType eventType)
    {
        if (hitboxOnlyCollisions && collision.GetComponent<Hitbox>() == null)
        {
            return;
        }

        if (ignoreOwnHitboxes)
        {
            // Fetched anew on each contact, so colliders added or removed since Start are taken
            // into account.
            Collider2D[] colliders = this.gameObject.GetComponentsInChildren<Collider2D>();
            for(int i = 0; i < colliders.Length; ++i)
            {
                if (colliders[i] == collision)
                {
                    return;
                }
            }
        }

        if (OnHitbox != null)
        {
            OnHitbox(hitbox, collision, eventType);
        }

        switch (eventType)
        {
            case CollisionEventType.Enter:
                if (OnHitboxEnter != null)
                {
                    OnHitboxEnter(hitbox, collision);
                }
                break;
            case CollisionEventType.Exit:
                if (OnHitboxExit != null)
                {
                    OnHitboxExit(hitbox, collision);
                }
                break;
            case CollisionEventType.Stay:
                if (OnHitboxStay != null)
                {
                    OnHitboxStay(hitbox, collision);
                }
                break;
        }
    }
}
