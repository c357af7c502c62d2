/*
 * A ScriptableObject singleton that moves the player through levels, where each level is a list of
 * scenes. PlayLevel saves the chosen index and loads the first scene, and each later NextScene
 * loads the scene after it. After the last scene, NextScene records the level as completed, saves,
 * and then either chains straight into the next level or returns to the Level Map. Music for a
 * scene is queued before loading and applied in LevelFadeInHandler when SceneTransitioner starts
 * fading in. Instance and that subscription exist only once Start has been called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu]
public class LevelsManager : ScriptableObject {
	[Serializable]
	public class LevelScene {
		public string sceneName;
		public string musicName = "";
	}
	
	[Serializable]
	public class Level {
		public string name = "Unknown";
		public GameLevelType type;
		public LevelsManager.LevelScene[] targetScenes;
		public bool autoContinue;
		public float level1ExpMod = 1;
		public float level2ExpMod = 1;
	}
	
	// Static properties
	public static LevelsManager Instance { get; private set; }
	
	// Public properties
	public int CurrentLevelIndex {
		get { return levelIndex; }
	}
	
	// Private fields
	private bool applyMusic = false;
	private string musicQueue = String.Empty;
	
	// Serialized fields
	public List<Level> levels = new List<Level>();
	
	// Hidden fields
	[HideInInspector]
	public Level currentLevel;
	
	protected int levelIndex;
	protected int innerLevelIndex;
	
	public void Start() {
		Instance = this;
		
		SceneTransitioner.Instance.OnFadeInStart += LevelFadeInHandler;
	}
	
	private void OnDestroy() {
		if (SceneTransitioner.Instance != null) {
			SceneTransitioner.Instance.OnFadeInStart -= LevelFadeInHandler;
		}
	}
	
	public void PlayLevel(int index) {
		// An out-of-range index is ignored, and nothing is saved.
		if (index < 0 || index >= levels.Count) {
			return;
		}
		
		levelIndex = index;
		SaveDataManager.ActiveSave.lastLevelIndex = levelIndex;
		SaveDataManager.Save();
		currentLevel = levels[levelIndex];
		innerLevelIndex = 0;
		
		NextScene();
	}
	
	public void NextScene() {
		// innerLevelIndex counts the scenes already loaded. For a two-scene level, the calls load
		// scene 0, then scene 1, and the third call completes the level. currentLevel must already
		// be set by PlayLevel.
		if (innerLevelIndex < currentLevel.targetScenes.Length) {
			applyMusic = true;
			musicQueue = currentLevel.targetScenes[innerLevelIndex].musicName;

			SceneTransitioner.Instance.LoadScene(currentLevel.targetScenes[innerLevelIndex].sceneName);
			++innerLevelIndex;
		} else {
			// level completed
			if (!SaveDataManager.ActiveSave.completedLevels.Contains(levelIndex)) {
				SaveDataManager.ActiveSave.completedLevels.Add(levelIndex);
			}
			// On the last level, levelIndex and lastLevelIndex stay where they are.
			bool hasNextLevel = levelIndex < (levels.Count-1);
			if (hasNextLevel) {
				++levelIndex;
				SaveDataManager.ActiveSave.lastLevelIndex = levelIndex;
			}

			if (PlayerActor.Instance != null) {
				PlayerActor.Instance.SaveStats();
			}
			SaveDataManager.Save();

			// Auto-continue calls NextScene again to load the next level's first scene, without
			// going back to the map.
			if (currentLevel.autoContinue && hasNextLevel) {
				currentLevel = levels[levelIndex];
				innerLevelIndex = 0;
				NextScene();
			} else {
				// Clearing the flag makes the fade into the Level Map leave the current music
				// untouched.
				applyMusic = false;
				musicQueue = String.Empty;

				SceneTransitioner.Instance.LoadScene("Level Map");
			}
		}
	}
	
	private void LevelFadeInHandler(string sceneName) {
		if (!applyMusic) {
			return;
		}
		// The flag is cleared so later fade-ins, such as menu transitions, do not restart the
		// music. An empty queue stops the music and leaves silence.
		applyMusic = false;

		CustomAudio.AudioManager.Instance.StopMusic();

		if (musicQueue == String.Empty) {
			return;
		}

		CustomAudio.AudioManager.Instance.PlayMusic(musicQueue, true);
	}
}
