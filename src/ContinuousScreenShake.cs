using UnityEngine;

// A continuous screen shake does not wind down, so it will constantly shake the screen until turned off.
// The intensity of the shake will remain constant over the entire life of the screen shake.
public class ContinuousScreenShake : ScreenShake
{
	/// <summary>
	/// The duration of 0 is unused. This shake only ends through Stop or ClearScreenShake.
	/// </summary>
	public ContinuousScreenShake(float intensity) : base(ScreenShakeType.Continuous, intensity, 0)
	{
		
	}
}
