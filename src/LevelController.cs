/*
 * Starts the music named in the inspector when this scene starts.
 */
using UnityEngine;
using CustomAudio;

public class LevelController : MonoBehaviour {
	public string musicName = "";
	
	private void Start() {
		AudioManager.Instance.PlayMusic(musicName, true);
	}
}
