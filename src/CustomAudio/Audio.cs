using UnityEngine;

namespace CustomAudio
{
	public class Audio
	{
		public AudioSource Source;
		public string Category;

		private float volume = 1f;
		public float Volume {
			set {
				volume = value;
				UpdateSourceVolume ();
			}
		}
		private float categoryVolume = 1f;
		public float CategoryVolume {
			set {
				categoryVolume = value;
				UpdateSourceVolume ();
			}
		}
		private float pitch = 1f;
		public float Pitch {
			get {
				return pitch;
			}
			set {
				pitch = value;
				Source.pitch = pitch;
			}
		}

		// The source has stopped playing
		public bool DonePlaying {
			get {
				return !Source.isPlaying;
			}
		}

		// The source plays at the sample's volume scaled by its category's level
		void UpdateSourceVolume ()
		{
			Source.volume = volume * categoryVolume;
		}
	}
}
