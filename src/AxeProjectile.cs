/*
 * A thrown projectile that faces its travel direction, spins its visual child about the z axis
 * each frame, and destroys itself once it gets farther than maxDist from where it started.
 */
using UnityEngine;

using CustomAudio;

public class AxeProjectile : Projectile
{
	public GameObject visualObject;

	protected Vector3 startPos;
	protected float rotateSpeed = 1000;
	protected float maxDist = 100;

	public override Vector2 Direction
	{
		get
		{
			return this.direction;
		}
		set
		{
			this.direction = value.normalized;

			Vector2 newScale = this.transform.localScale;
			// An x of exactly zero counts as rightward; only the sign of the x scale changes.
			newScale.x = (this.direction.x >= 0 ? 1 : -1);
			this.transform.localScale = newScale;
		}
	}

	protected override void Start()
	{
		base.Start();

		this.startPos = this.transform.position;
	}

	protected override void Update()
	{
		// This check runs before the spin and the base update, so a destroyed axe does no more
		// work this frame.
		if ((this.transform.position - this.startPos).magnitude > this.maxDist)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}

		this.visualObject.transform.Rotate(new Vector3(0, 0, -this.rotateSpeed * Time.deltaTime));

		base.Update();
	}
}
