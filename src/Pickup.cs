/*
 * Base collectible: a trigger overlap with a player actor calls PickupHandler once, guarded by
 * pickedUp.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    protected bool pickedUp;

    protected virtual void Start()
    {

    }
    protected virtual void OnDestroy()
    {

    }

    protected virtual void OnTriggerStay2D(Collider2D collision)
    {
        // Get actor script
        Actor actor = Hitbox.GetActorFromCollider(collision);

        if (actor == null) return;
        if (actor.type != Actor.ActorType.Player) return;

        // OnTriggerStay2D repeats every physics step during overlap, so the flag keeps collection
        // to once.
        if (pickedUp) return;

        pickedUp = true;

        PickupHandler(actor);
    }

    protected virtual void PickupHandler(Actor actor)
    {

    }
}
