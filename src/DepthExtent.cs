using UnityEngine;

// A span on the depth (y) axis, centred on a position.
public struct DepthExtent {
	private float center;
	private float size;
	
	public DepthExtent(Vector2 position, float size) {
		center = position.y;
		this.size = size;
	}
	
	public float Size {
		get { return size; }
	}
	
	public float Min {
		get { return center - size / 2f; }
	}
	
	public float Max {
		get { return center + size / 2f; }
	}
	
	// Touching edges overlap.
	public bool Overlaps(DepthExtent other) {
		return Min <= other.Max && other.Min <= Max;
	}
}
