/*
 * Plays the intro's sound effects by mapping named Spine animation events to AudioClips set in the
 * inspector. The base class sends every event except "Finish" here and plays clips through
 * PlaySound.
 */
using UnityEngine;
using Spine;

public class IntroCinematic : Cinematic
{
	#region Audio clips

	[Header ("Audio")]
	public AudioClip holySound;
	public AudioClip swordSwoosh;
	public AudioClip pop;
	public AudioClip swooshIn;
	public AudioClip swooshOut;
	public AudioClip tinySwoosh;
	public AudioClip lockRattle;
	public AudioClip scaryAmbience;

	#endregion

	/// <summary>
	/// Case labels must match the animation's event names exactly, spaces included. Any other name
	/// only logs a warning.
	/// </summary>
	override protected void EventHandler(TrackEntry entry, Spine.Event e)
	{
		switch (e.data.name) {
		case "Sound - Sword Swing Swoosh":
			this.PlaySound (swordSwoosh);
			break;
		case "Sound - HolySound":
			this.PlaySound (holySound);
			break;
		case "Sound - Pop":
			this.PlaySound (pop);
			break;
		case "Sound - SwooshIn":
			this.PlaySound (swooshIn);
			break;
		case "Sound - Swoosh Out":
			this.PlaySound (swooshOut);
			break;
		case "Sound - TinySwoosh":
			this.PlaySound (tinySwoosh);
			break;
		case "Sound - LockRattle":
			this.PlaySound (lockRattle);
			break;
		case "Sound - ScaryAmbience":
			this.PlaySound (scaryAmbience);
			break;
		default:
			Debug.LogWarning ("Cinematic: uncaught animation event " + e.data.Name);
			break;
		}
	}
	
}
