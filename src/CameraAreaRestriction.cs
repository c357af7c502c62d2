using UnityEngine;

[System.Serializable]
public class CameraAreaRestriction
{
	/// <summary>
	/// Minimum value.
	/// </summary>
	[SerializeField]
	float min;

	/// <summary>
	/// Maximum value.
	/// </summary>
	[SerializeField]
	float max;

	/// <summary>
	/// The origin of this restriction, which the min and max will be offset by. This
	/// allows for setting or changing the restriction independent of the GameObject.
	/// </summary>
	public Vector2 origin = Vector2.zero;

	/// <summary>
	/// Values are stored unshifted and the getters add origin.x on every read. With min 5 and
	/// origin.x 3, Min reads 8. origin.y is never used.
	/// </summary>
	public CameraAreaRestriction(float min, float max)
	{
		Min = min;
		Max = max;
	}

	/// <summary>
	/// The minimum value.
	/// </summary>
	public float Min {
		get {
			return min + origin.x;
		}
			
		set {
			min = value;
		}
	}

	/// <summary>
	/// The maximum value.
	/// </summary>
	public float Max {
		get {
			return max + origin.x;
		}
		
		set {
			max = value;
		}
	}
}
