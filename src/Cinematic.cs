using UnityEngine;
using Spine.Unity;
using Spine;

using CustomAudio;

// Base cinematic class. This base class is designed to run Spine cinematics.
//  Every cinematic will need at least one event to end it, which should be
//  named "Finish". All subevents will be sent to EventHandler, which can handle
//  the event appropriately.
public class Cinematic : MonoBehaviour
{
	#region Inspector Fields
	public GameObject skipKey;
	#endregion

	// Reference to skeleton, which will be used to hook up events/controls.
	protected SkeletonAnimation skeleton;
	protected bool finished = false;

	// Stores the timer to show the skip key after a few seconds.
	protected Timer skipKeyTimer = new Timer(3.5f, 0f);

	// Called on the first frame of the cinematic. This is where we set up the flow.
	protected virtual void Start ()
	{
		// Get the internal skeleton.
		skeleton = gameObject.GetComponentInChildren <SkeletonAnimation> ();

		// Hook up the event handlers.
		skeleton.state.Event += EventHandlerMain;
		// Complete covers animations without a "Finish" event. The finished flag keeps both paths
		// from loading the next scene twice.
		skeleton.state.Complete += CompleteHandler;

		// Skeletons in spine can have multiple animations, but track 0 is the default. Play the animation named Animation.
		skeleton.state.SetAnimation(0, "Animation", false);
	}

	// When this object gets destroyed, remove the event handlers.
	protected virtual void OnDestroy ()
	{
		skeleton.state.Event -= EventHandlerMain;
		skeleton.state.Complete -= CompleteHandler;
	}

	// Called every frame. Shows the skip key after a delay and handles skipping.
	protected void Update ()
	{
		// Nothing runs during a scene transition, including the skip input.
		if (SceneTransitioner.IsTransitioning()) {
			return;
		}

		// Check to see if the skipKeyTimer is done first, since if the timer is done
		// we can stop checking it and just set the skip key to active.
		if (this.skipKeyTimer.Done) {
			this.skipKey.SetActive (true);
		} else {
			this.skipKeyTimer.Step();
		}

		// Check to see if the player pressed the button to skip the cinematic.
		// If so, skip.
		if (Input.GetButton ("M_Select")) {
			Debug.Log ("Skipping");
			this.Skip ();
		}
	}

	// Handler that gets called for every event of the cinematic.
	protected void EventHandlerMain(TrackEntry entry, Spine.Event e)
	{
		switch (e.data.name)
		{
		case "Finish":
			this.Finish ();
			break;
		default:
			this.EventHandler (entry, e);
			break;
		}
	}

	/// <summary>
	/// Handler that must be overridden for cinematics with audio or other events. Be sure to call this base
	/// method with the signature:
	/// 	protected override void EventHandler(TrackEntry entry, Spine.Event e)
	///	</summary>
	protected virtual void EventHandler(TrackEntry entry, Spine.Event e)
	{
		
	}

	// Handler that gets called for every completion of the cinematic.
	protected virtual void CompleteHandler(TrackEntry entry)
	{
		// If finished has already been set to true, then we are sure that the Finish() method has already
		// been handled, so we don't need to do anything else.
		if (this.finished) {
			return;
		}

		this.Finish ();
	}

	/// <summary>
	/// Skip the cinematic. Does pretty much the same thing as if the cinematic had finished.
	/// </summary>
	protected void Skip() {
		if (SceneTransitioner.IsTransitioning()) {
			return;
		}

		// All audio is stopped before finishing so that sounds started by the cinematic do not
		// keep playing on the persistent AudioManager.
		AudioManager.Instance.StopAll ();
		this.Finish ();
	}

	/// <summary>
	/// Finish the cinematic.
	/// </summary>
	protected void Finish ()
	{
		// During a transition this returns without setting finished, so a later call can still
		// finish the cinematic.
		if (SceneTransitioner.IsTransitioning()) {
			return;
		}

		if (this.finished) {
			return;
		}

		// Set before NextScene so that a re-entrant call from the Complete event or a held skip
		// button returns early.
		this.finished = true;

		LevelsManager.Instance.NextScene ();
	}

	protected void PlaySound(AudioClip sound)
	{
		// Without an AudioManager the sound is dropped silently.
		if (AudioManager.Instance == null) {
			return;
		}
		AudioManager.Instance.Play (sound);
	}
}
