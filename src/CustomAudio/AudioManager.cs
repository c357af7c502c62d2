/*
 * Plays clips through a pool of AudioSource components on one persistent manager object, scaling
 * each sound by its own volume and by a per-category level. Named samples set in the inspector
 * become AudioSettings, and every Play overload ends in Play(clip, settings). That method takes a
 * pooled source, adding one if the pool is empty, and records an Audio in the active list.
 * FreeAudio stops a sound and returns its source to the pool, and Update frees finished
 * non-looping sounds each frame. Changing any level property re-applies category levels to every
 * active sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CustomAudio
{

	[System.Serializable]
	public class AudioSample
	{
		public string name;
		public AudioClip clip;
		public bool loop;
		public string category = "Effects";
		[Range (0, 256)]
		public int priority = 128;
		[Range (0f, 1f)]
		public float volume = 1f;
		[Range (0.1f, 3f)]
		public float pitch = 1f;

		/// <summary>
		/// Builds a new AudioSettings on each read, so Play(string, float) can scale its volume
		/// without changing the sample.
		/// </summary>
		public AudioSettings Settings {
			get {
				AudioSettings settings = new AudioSettings ();
				settings.category = category;
				settings.loop = loop;
				settings.priority = priority;
				settings.volume = volume;
				settings.pitch = pitch;
				return settings;
			}
		}
	}

	public class AudioSettings
	{
		public string category = "Effects";
		public bool loop = false;
		public int priority = 128;
		public float volume = 1f;
		public float pitch = 1f;
	}

	public class AudioManager : MonoBehaviour
	{
		/// <summary>
		/// Set by the first manager to wake; any later manager destroys its own GameObject, so
		/// scene loads keep a single instance.
		/// </summary>
		public static AudioManager Instance { get; private set; }

		// Damping control
		float menuDamp;
		float menuDampTarget;
		private float masterLevel = 1f;
		/// <summary>
		/// Each level setter immediately recomputes CategoryVolume for all active sounds.
		/// </summary>
		public float MasterLevel {
			get {
				return masterLevel;
			}
			set {
				masterLevel = value;
				UpdateAudioLevels ();
			}
		}
		private float musicLevel = 1f;
		public float MusicLevel {
			get {
				return musicLevel;
			}
			set {
				musicLevel = value;
				UpdateAudioLevels ();
			}
		}
		private float effectsLevel = 1f;
		public float EffectsLevel {
			get {
				return effectsLevel;
			}
			set {
				effectsLevel = value;
				UpdateAudioLevels ();
			}
		}
		private float cinematicLevel = 1f;
		public float CinematicLevel {
			get {
				return cinematicLevel;
			}
			set {
				cinematicLevel = value;
				UpdateAudioLevels ();
			}
		}

		[Header ("Preset Samples")]
		public AudioSample[] samples;

		float menuDampSpeed = 3f;
		float music_damp_amount = 0.25f;
		float effects_damp_amount;

		// Audio pool
		private int poolBufferSize = 1;
		private List<AudioSource> pooledAudioSources = new List<AudioSource> ();
		private List<Audio> activeAudio = new List<Audio> ();

		private Audio musicAudio;
		private string musicName = string.Empty;

		// Use this for initialization
		void Awake ()
		{
			if (Instance != null && Instance != this) {
				Destroy (this.gameObject);
				return;
			}

			Instance = this;
			DontDestroyOnLoad (this.gameObject);
		}

		void Start ()
		{
			// Assigning through the properties, not the fields, also updates any sound already
			// playing.
			MusicLevel = GameController.Instance.SettingsData.musicLevel;
			EffectsLevel = GameController.Instance.SettingsData.effectsLevel;
		}

		public float GetCategoryLevel (string categoryName)
		{
			// apply the menuDamp
			float categoryLevel = 1f;
			if (string.Equals (categoryName, "Music")) {
				// Example: with music_damp_amount 0.25 and menuDamp 1, the factor is 1 - 0.75 * 1
				// = 0.25, so music plays at a quarter of MusicLevel; at menuDamp 0 the factor is
				// 1. Effects damping uses effects_damp_amount, which defaults to 0, so full
				// damping silences effects.
				categoryLevel = MusicLevel * (1f - (1f - music_damp_amount) * menuDamp);
			} else if (string.Equals (categoryName, "Effects")) {
				categoryLevel = EffectsLevel * (1f - (1f - effects_damp_amount) * menuDamp);
			} else if (string.Equals (categoryName, "Menu")) {
				// Menu sounds follow EffectsLevel but ignore damping.
				categoryLevel = EffectsLevel;
			} else if (string.Equals (categoryName, "Cinematic")) {
				categoryLevel = CinematicLevel;
			} else {
				Debug.LogWarning ("AudioManager: category " + categoryName + " does not exist");
			}

			// Master level scales every category, including unknown names, which otherwise stay at
			// 1.
			return categoryLevel * MasterLevel;
		}

		public Audio PlayMusic (string sampleName, bool forceRestart = false)
		{
			// The same name without forceRestart returns the current Audio and leaves it playing.
			// If the sample is missing, Play returns null, so the next call tries again.
			if (musicAudio == null || musicName != sampleName || forceRestart) {
				// If the requested music has changed, or there isn't any music at all, free the current music and play the requested one
				if (musicAudio != null) {
					FreeAudio (musicAudio);
				}

				musicAudio = Play (sampleName);
				musicName = sampleName;
			}

			return musicAudio;
		}

		public Audio Play (AudioClip clip, float volume = 1f, string categoryName = "Effects")
		{
			if (clip == null) {
				Debug.LogWarning ("AudioManager: null AudioClip received");
				return null;
			}

			AudioSettings settings = new AudioSettings ();
			settings.volume = volume;
			settings.category = categoryName;

			return Play (clip, settings);
		}

		public Audio Play (string sampleName, float volume = 1f)
		{
			// The first sample with a matching name wins.
			AudioSample sample = Array.Find (samples, item => item.name == sampleName);

			if (sample == null) {
				Debug.LogWarning ("AudioManager: sample " + sampleName + " not found");
				return null;
			}

			AudioSettings settings = sample.Settings;
			// The volume argument multiplies the sample's volume: 0.5 with 0.8 gives 0.4.
			settings.volume *= volume;
			return Play (sample.clip, settings);
		}

		public Audio Play (AudioClip clip, AudioSettings settings)
		{
			if (clip == null) {
				Debug.LogWarning ("AudioManager: null AudioClip received");
				return null;
			}

			// Get a pooled audio source. If none available, allocate a new one
			if (pooledAudioSources.Count <= 0) {
				// With poolBufferSize 1, one source is added per empty-pool call, so the pool
				// grows to the largest number of simultaneous sounds and is reused after that.
				for (int i = 0; i < poolBufferSize; ++i) {
					AudioSource src = gameObject.AddComponent <AudioSource> ();
					src.playOnAwake = false;
					pooledAudioSources.Add (src);
				}
			}

			Audio newAudio = new Audio ();
			activeAudio.Add (newAudio);

			// The Audio owns this source until FreeAudio returns it.
			newAudio.Source = pooledAudioSources [0];
			pooledAudioSources.RemoveAt (0);

			newAudio.Category = settings.category;   

			newAudio.Source.clip = clip;
			newAudio.Source.loop = settings.loop;
			newAudio.Source.priority = settings.priority;
			newAudio.Volume = settings.volume;
			// Computed at play time and refreshed later by UpdateAudioLevels when levels change.
			newAudio.CategoryVolume = GetCategoryLevel (settings.category);
			newAudio.Pitch = settings.pitch;

			newAudio.Source.Play ();

			return newAudio;
		}

		public void StopAll ()
		{
			while (activeAudio.Count > 0) {
				// FreeAudio always removes the entry, even when its source is null, so this loop
				// ends.
				FreeAudio (activeAudio [0]);
			}
			// Clearing the music reference makes the next PlayMusic start the track again.
			musicAudio = null;
		}

		public void StopMusic ()
		{
			if (musicAudio != null) {
				FreeAudio (musicAudio);
				musicAudio = null;
			}
		}

		public void FreeAudio (Audio audio)
		{
			if (audio == null) {
				return;
			}

			// Audio that was already freed, or whose source is gone, only leaves the active list
			if (audio.Source == null) {
				activeAudio.Remove (audio);
				return;
			}

			// Return source to pool and remove from active list
			audio.Source.Stop ();
			pooledAudioSources.Add (audio.Source);
			// A null Source marks the Audio as freed. FreeAudio and Update both check this, so
			// freeing twice does not pool the same source twice.
			audio.Source = null;
			activeAudio.Remove (audio);
		}

		public void StartMenuDamp ()
		{
			
		}

		public void EndMenuDamp ()
		{
			
		}

		void UpdateAudioLevels ()
		{
			for (int i = 0; i < activeAudio.Count; ++i) {
				activeAudio [i].CategoryVolume = GetCategoryLevel (activeAudio [i].Category);
			}
		}

		// Update is called once per frame
		void Update ()
		{
			// Free all audio that has finished playing
			int i = 0;
			while (i < activeAudio.Count) {
				// Entries freed elsewhere are dropped without being pooled again.
				if (activeAudio [i].Source == null) {
					activeAudio.RemoveAt (i);
				} else if (!activeAudio [i].Source.loop && activeAudio [i].DonePlaying) {
					FreeAudio (activeAudio [i]);
					// Don't increase the index here, since the active audio list has had an
					// element removed.
				} else {
					++i;
				}
			}

			// Lerp the menuDamp towards the target value
			if (menuDamp != menuDampTarget) {
				if (menuDamp > menuDampTarget) {
					// Unscaled time lets damping move while the game is paused. At speed 3, a 0.1
					// s frame moves menuDamp by 0.3, clamped at the target, so a full 0-to-1
					// change takes about a third of a second.
					menuDamp = Mathf.Max (menuDamp - menuDampSpeed * Time.unscaledDeltaTime, menuDampTarget);
					UpdateAudioLevels ();
				} else if (menuDamp < menuDampTarget) {
					menuDamp = Mathf.Min (menuDamp + menuDampSpeed * Time.unscaledDeltaTime, menuDampTarget);
					UpdateAudioLevels ();
				}
			}
		}
	}
}
