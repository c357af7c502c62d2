/*
 * Collectible that heals the player by healthAmount on pickup and plays its sound and a one-shot
 * Collect animation on track 1 above the looping Idle. It destroys itself when Collect completes.
 */
using UnityEngine;
using Spine.Unity;
using CustomAudio;

public class HealthPickup : Pickup
{
    public AudioClip collectSound;

    protected SkeletonAnimation skeleton;

    public int healthAmount = 50;

    protected override void Start()
    {
        base.Start();

        skeleton = gameObject.GetComponentInChildren<SkeletonAnimation>();

        skeleton.state.Complete += AnimationHandler;

        skeleton.state.SetAnimation(0, "Idle", true);
    }

    protected override void OnDestroy()
    {
        // Unsubscribes so the animation state stops calling into this destroyed object.
        skeleton.state.Complete -= AnimationHandler;
    }

    protected override void PickupHandler(Actor actor)
    {
        // The cast holds because Pickup calls this only for player actors.
        PlayerActor playerScript = (PlayerActor)actor;
        playerScript.Heal(healthAmount);

        AudioManager.Instance.Play(collectSound, 1, "Effects");

        skeleton.state.SetAnimation(1, "Collect", false);
    }

    protected virtual void AnimationHandler(Spine.TrackEntry track)
    {
        switch (track.animation.name)
        {
            case "Collect":
                Destroy(gameObject);
                break;
        }
    }
}
