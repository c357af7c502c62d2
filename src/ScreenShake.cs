using System;

using UnityEngine;

// A basic screen shake that will wind down linearly until completely shook. Extend for changing
// behaviors.
public class ScreenShake
{
	#region Defined Shakes
	public const float LightIntensity = 0.2f;
	public const float MediumIntensity = 0.4f;
	public const float HeavyIntensity = 0.8f;
	public const float ExtremeIntensity = 1;

	public const float QuickDuration = 0.2f;
	public const float MediumDuration = 0.5f;
	public const float LongDuration = 1;
	#endregion

	protected ScreenShakeType type;
	protected float intensity;
	protected float duration;
	protected float progress;
	
	protected bool hasStarted = false;
	protected bool isDone = false;
	
	public delegate void ScreenShakeEvent(ScreenShake shake, bool didFinish);
	public event ScreenShakeEvent OnDone;
	
	public ScreenShake(ScreenShakeType type, float intensity, float duration = 0)
	{
		this.type = type;
		this.intensity = intensity;
		this.duration = duration;
	}
	
	/// <summary>
	/// The current intensity of the screen shake.
	/// </summary>
	public virtual float Intensity {
		get {
			return intensity;
		}
	}
	
	public float Duration {
		get { return duration; }
	}
	
	public float Progress {
		get { return progress; }
	}
	
	public bool IsDone {
		get { return isDone; }
	}

	/// <summary>
	/// Updates the screen shake.
	/// </summary>
	public void Update ()
	{
		// Only Timed shakes count down. Any other type stays active until Stop is called.
		switch (type)
		{
		case ScreenShakeType.Timed:
			// Done is set on the update after progress reaches zero or below, so a shake lasts
			// about its duration plus one frame.
			if (progress <= 0f) {
				isDone = true;
				
				if(OnDone != null)
				{
					OnDone(this, true);
				}
			} else {
				progress = progress - Time.deltaTime;
			}

			break;
			
		default:
			break;
		}
	}
	
	/// <summary>
	/// Starts the screen shake.
	/// </summary>
	public void Start()
	{
		// Guarded so that a second Start does not reset progress. A Timed shake updated before
		// Start has progress 0 and finishes at once.
		if(!hasStarted)
		{
			progress = duration;
			hasStarted = true;
		}
	}
	
	
	/// <summary>
	/// Stops the screen shake.
	/// </summary>
	public void Stop()
	{
		if(!isDone)
		{
			isDone = true;
			
			if(OnDone != null)
			{
				// The second bool will check to see if the shake completed normally, or if
				//  the shake stopped midway.
				OnDone(this, progress <= 0f);
			}
		}
	}
}
