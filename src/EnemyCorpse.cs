/*
 * Turns a copy of an enemy into a lifeless display. It removes its bounding-box followers,
 * physics, colliders and hitbox parts, then plays the Death animation once on track 0.
 */
using UnityEngine;
using Spine.Unity;

// A corpse of an enemy to display when playing game over.
public class EnemyCorpse : MonoBehaviour
{
	// References
	protected SkeletonAnimation spineSkeleton;
	
	// Use this for initialization
	void Start ()
	{
		// Clear prefab components
		Component[] actorComponents = gameObject.GetComponentsInChildren(typeof(Spine.Unity.BoundingBoxFollower), true);
		// Destroys the whole GameObject of each bounding-box follower, not just the component.
		PurgeComponentArray(actorComponents, true);
		
		Component[] movementComponents = gameObject.GetComponentsInChildren(typeof(Rigidbody2D), true);
		PurgeComponentArray(movementComponents);
		
		Component[] collisionComponents = gameObject.GetComponentsInChildren(typeof(Collider2D), true);
		PurgeComponentArray(collisionComponents);
		
		Component[] hitboxComponents = gameObject.GetComponentsInChildren(typeof(Hitbox), true);
		PurgeComponentArray(hitboxComponents);
		
		Component[] hitboxHelperComponents = gameObject.GetComponentsInChildren(typeof(HitboxHelper), true);
		PurgeComponentArray(hitboxHelperComponents);
		
		// Set the skeleton animation to playing.
		spineSkeleton = gameObject.GetComponentInChildren<SkeletonAnimation>();
		spineSkeleton.state.SetAnimation(0, "Death", false);
	}
	
	/// <summary>
	/// Destroy is deferred to the end of the frame. Components found above still exist during the
	/// rest of Start.
	/// </summary>
	private void PurgeComponentArray(Component[] components, bool destroyGameObject = false) {
		for (int i = 0; i < components.Length; i++) {
			if (destroyGameObject) {
				Object.Destroy(components[i].gameObject);
			} else {
				Object.Destroy(components[i]);
			}
		}
	}
}
