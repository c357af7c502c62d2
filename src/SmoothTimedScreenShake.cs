using UnityEngine;

// This class is the exact same as the TimedScreenShake, except that it will decrease
// the intensity of the shake over time instead of simply turning it off.
public class SmoothTimedScreenShake : TimedScreenShake
{
	public SmoothTimedScreenShake(float intensity, float duration) : base(intensity, duration, true) {}

	public override float Intensity {
		get {
			// Gives the same result as the base class with shouldSmooth true, which the
			// constructor always passes.
			return (progress / duration) * intensity;
		}
	}
}
