using UnityEngine;

// A shockwave that travels along its direction.
public class MovingShockwave : Shockwave {
	public float speed = 10f;
	
	public Vector2 Direction { get; set; }
	
	protected override void Update() {
		transform.position += (Vector3)(Direction * speed * Time.deltaTime);
		
		base.Update();
	}
}
