using UnityEngine;

public class TimedScreenShake : ScreenShake
{
	protected bool shouldSmooth;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="TimedScreenShake"/> class. Timed screen shakes will wind
	/// shake until it progress reaches zero.
	/// </summary>
	/// <param name='intensity'>
	/// Intensity: maximum intensity for this shake.
	/// </param>
	/// <param name='duration'>
	/// Duration: duration of the wind down effect, in seconds.
	/// </param>
	/// <param name='shouldSmooth'>
	/// Should smooth: When true, gives the shake a wind-down effect.
	/// </param>
	public TimedScreenShake(float intensity, float duration, bool shouldSmooth = true) : base(ScreenShakeType.Timed, intensity, duration)
	{
		// shouldSmooth defaults to true, so a plain timed shake also fades unless false is passed.
		this.shouldSmooth = shouldSmooth;
	}

	// Overrides the intensity getter. 
	public override float Intensity {
		get {
			if(shouldSmooth)
			{
				// Scales down linearly with the time left. Example: intensity 0.8, duration 1 and
				// progress 0.25 give 0.2.
				return (progress / duration) * intensity;
			}
			else
			{
				// Without smoothing, the full intensity holds until the shake is done.
				return intensity;
			}
		}
	}
}
