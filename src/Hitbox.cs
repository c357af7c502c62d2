/*
 * Turns Unity's 2D trigger enter, stay and exit callbacks on this object into C# events. All three
 * callbacks go through one handler. That handler does nothing when reportEvents is off and, with
 * hitboxOnlyCollisions set, ignores colliders that carry no Hitbox of their own. It then raises
 * the generic OnHitbox event followed by the event for that contact kind. A HitboxHelper higher in
 * the hierarchy sets itself as Parent and subscribes, which lets ParentGameObject and
 * GetActorFromCollider trace a hit collider back to its owning Actor.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class Hitbox : MonoBehaviour
{
    /// <summary>
    /// When true, contacts from colliders whose own GameObject has no Hitbox are dropped before any
    /// event fires.
    /// </summary>
    public bool hitboxOnlyCollisions = true;
    /// <summary>
    /// When false, every trigger callback is ignored and no event is raised.
    /// </summary>
    public bool reportEvents = true;

    public delegate void GenericTriggerEvent(Hitbox hitbox, Collider2D collision, CollisionEventType eventType);
    public event GenericTriggerEvent OnHitbox;

    public delegate void TriggerEvent(Hitbox hitbox, Collider2D collision);
    public event TriggerEvent OnHitboxEnter;
    public event TriggerEvent OnHitboxExit;
    public event TriggerEvent OnHitboxStay;
    private BoundingBoxFollower boundingBoxFollower;
    /// <summary>
    /// Assigned by HitboxHelper in its Start; stays null for a hitbox that no helper has claimed.
    /// </summary>
    private HitboxHelper parent;

    public BoundingBoxFollower BoundingBoxFollower
    {
        get
        {
            return boundingBoxFollower;
        }
    }

    public string Name
    {
        get
        {
            return this.gameObject.name;
        }
    }

    public HitboxHelper Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    /// <summary>
    /// Falls back to this hitbox's own GameObject when no helper has claimed it, so a standalone
    /// hitbox resolves to itself.
    /// </summary>
    public GameObject ParentGameObject
    {
        get
        {
            if (parent == null)
            {
                return gameObject;
            }
            return parent.gameObject;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Null when this object has no BoundingBoxFollower; the property also reads null before
        // Start has run.
        boundingBoxFollower = this.gameObject.GetComponent<BoundingBoxFollower>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        OnTriggerHandler(collision, CollisionEventType.Enter);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        OnTriggerHandler(collision, CollisionEventType.Exit);
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        OnTriggerHandler(collision, CollisionEventType.Stay);
    }

    private void OnTriggerHandler(Collider2D collision, CollisionEventType eventType)
    {
        if (!reportEvents)
        {
            return;
        }

        if (hitboxOnlyCollisions)
        {
            Hitbox hitbox = collision.GetComponent<Hitbox>();
            if (hitbox == null)
            {
                return;
            }
        }

        // The generic event fires before the per-kind event, so OnHitbox subscribers such as
        // HitboxHelper see each contact first.
        if (OnHitbox != null)
        {
            OnHitbox(this, collision, eventType);
        }

        switch (eventType)
        {
            case CollisionEventType.Enter:
                if (OnHitboxEnter != null)
                {
                    OnHitboxEnter(this, collision);
                }
                break;
            case CollisionEventType.Exit:
                if (OnHitboxExit != null)
                {
                    OnHitboxExit(this, collision);
                }
                break;
            case CollisionEventType.Stay:
                if (OnHitboxStay != null)
                {
                    OnHitboxStay(this, collision);
                }
                break;
        }
    }

    /// <summary>
    /// Resolves a collider to its Actor. An Actor on the collider's own GameObject wins; otherwise
    /// a Hitbox on that object leads to the Actor on its ParentGameObject. Returns null when the
    /// collider has neither, or when the parent object has no Actor.
    /// </summary>
    public static Actor GetActorFromCollider(Collider2D collider)
    {
        // First - try to get the actor from the actor's object
        Actor actor = collider.gameObject.GetComponent<Actor>();
        if (actor != null)
        {
            return actor;
        }

        // Otherwise, try to find a hitbox
        Hitbox hitbox = collider.GetComponent<Hitbox>();
        if (hitbox == null)
        {
            return null;
        }
        GameObject hitParent = hitbox.ParentGameObject;
        if (hitParent == null)
        {
            return null;
        }
        return hitParent.GetComponent<Actor>();
    }

}
