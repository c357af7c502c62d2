/*
 * Maps the outro's Spine sound events to inspector AudioClips, which are played through the base
 * class PlaySound. The base class handles "Finish" before reaching this switch.
 */
using UnityEngine;
using Spine;

public class OutroCinematic : Cinematic
{
	#region Audio clips

	[Header ("Audio")]
	public AudioClip runeInsert;
	public AudioClip gateStoneFadeIn;
	public AudioClip rumbleOuterGate;
	public AudioClip rumbleInnerGate;
	public AudioClip rumbleDoorDrop;
	public AudioClip swordSwoosh;
	public AudioClip holySound;

	#endregion

	/// <summary>
	/// Event names must match the animation exactly. Unlisted events log a warning and play
	/// nothing.
	/// </summary>
	override protected void EventHandler(TrackEntry entry, Spine.Event e)
	{
		switch (e.data.name) {
		case "Sound - RuneInsert":
			this.PlaySound (runeInsert);
			break;
		case "Sound - GateStoneFadeIn":
			this.PlaySound (gateStoneFadeIn);
			break;
		case "Sound - RumbleOuterGate":
			this.PlaySound (rumbleOuterGate);
			break;
		case "Sound - RumbleInnerGate":
			this.PlaySound (rumbleInnerGate);
			break;
		case "Sound - RumbleDoorDrop":
			this.PlaySound (rumbleDoorDrop);
			break;
		case "Sound - SwordSwoosh":
			this.PlaySound (swordSwoosh);
			break;
		case "Sound - HolySound":
			this.PlaySound (holySound);
			break;
		default:
			Debug.LogWarning ("Cinematic: uncaught animation event " + e.data.Name);
			break;
		}
	}
}
