using UnityEngine;
using System.IO;

public class GameController : MonoBehaviour {
	// Public fields
	public LevelsManager levelsManager; // the levels asset, which gets no Start of its own
	
	// Public properties
	public SettingsData SettingsData { get; private set; }
	
	// Visibility of the cursor
	public static bool ShowCursor { get; set; }
	
	// Instance to the singleton
	public static GameController Instance { get; private set; }
	
	// Path of the settings file
	private static string SettingsPath {
		get { return Path.Combine(Application.persistentDataPath, "settings.json"); }
	}
	
	// Singleton setup
	private void Awake() {
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
		
		LoadSettings();
	}
	
	// Unity method, after every Awake (the levels manager needs the SceneTransitioner)
	private void Start() {
		levelsManager.Start();
	}
	
	// Settings, with their defaults when there is no file
	private void LoadSettings() {
		if (File.Exists(SettingsPath)) {
			SettingsData = JsonUtility.FromJson<SettingsData>(File.ReadAllText(SettingsPath));
		} else {
			SettingsData = new SettingsData();
		}
	}
	
	public void SaveSettings() {
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SettingsPath, JsonUtility.ToJson(SettingsData, true));
	}
}
