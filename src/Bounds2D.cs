using UnityEngine;

// An axis aligned box on the x and y axes; its edges count as inside.
public struct Bounds2D {
	private Vector2 min;
	private Vector2 max;
	
	public Bounds2D(Vector2 center, Vector2 size) {
		min = center - size * 0.5f;
		max = center + size * 0.5f;
	}
	
	public Vector2 Min {
		get { return min; }
	}
	
	public Vector2 Max {
		get { return max; }
	}
	
	public bool Contains(Vector2 point) {
		return ContainsX(point.x) && ContainsY(point.y);
	}
	
	public bool ContainsX(float x) {
		return x >= min.x && x <= max.x;
	}
	
	public bool ContainsY(float y) {
		return y >= min.y && y <= max.y;
	}
}
