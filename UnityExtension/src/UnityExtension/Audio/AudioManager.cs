using System;

namespace UnityExtension.Audio {
	using System.Linq;
	using GameLibrary.Binding;
	using UnityEngine;

	/// <summary>
	/// Scene-wide audio hub: per-type volumes, shared named sources and a pool of reusable sources.
	/// </summary>
	public class AudioManager : MonoBehaviour {

		private static AudioManager instance;

		public float MusicVolume = .8f;

		public float EffectVolume = .9f;

		public float DialogVolume = 1f;

		public AudioSourceExtended[] SharedAudioSources;

		public GameObject AudioListener;

		private ThreadSafeObservableList<AudioSourceExtended> pooledAudioSources = new ThreadSafeObservableList<AudioSourceExtended>();

		/// <summary>
		/// Gets the AudioManager instance
		/// </summary>
		public static AudioManager Instance {
			// Looked up lazily by scene search and cached; null when no AudioManager exists.
			get {
				if (instance == null) {
					instance = FindObjectOfType<AudioManager>();
				}

				return instance;
			}
		}

		/// <summary>
		/// Gets the shared audio soruce given as an identifier
		/// </summary>
		public AudioSourceExtended GetSharedAudioSource(String identifier) {
			if (this.SharedAudioSources != null) {
				// Returns the first match; a shared source with a null Identifier throws here.
				return this.SharedAudioSources.FirstOrDefault(x => x.Identifier.Equals(identifier));
			}

			return null;
		}

		/// <summary>
		/// Creates an audiosource and adds it to the given AudioListener
		/// </summary>
		public AudioSourceExtended CreateAudioSource(AudioTypeDefinition type, AudioPlayMode audioPlayMode, params AudioClip[] audioClips) {
			return this.CreateAudioSource(this.AudioListener, type, audioPlayMode, audioClips);
		}

		/// <summary>
		/// Creates an audiosource and adds it to the given AudioListener
		/// </summary>
		public AudioSourceExtended CreateAudioSource(GameObject owner, AudioTypeDefinition type, AudioPlayMode audioPlayMode, params AudioClip[] audioClips) {
			// The component always lives on AudioListener; owner only decides where its
			// AudioSource is added.
			var source = this.AudioListener.AddComponent<AudioSourceExtended>();
			source.Owner = owner;
			source.AudioClips = audioClips;
			source.AudioType = type;
			source.AudioPlayMode = audioPlayMode;

			return source;
		}

		/// <summary>
		/// Plays a pooled source
		/// </summary>
		public void PlayPooledSource(AudioTypeDefinition type, AudioPlayMode audioPlayMode, params AudioClip[] audioClips) {
			this.PlayPooledSource(AudioListener, type, audioPlayMode, audioClips);
		}

		/// <summary>
		/// Plays a pooled source
		/// </summary>
		public void PlayPooledSource(GameObject owner, AudioTypeDefinition type, AudioPlayMode audioPlayMode, params AudioClip[] audioClips) {
			// A free pooled source is reused only when its owner, type, mode and clips are the
			// ones asked for; otherwise a new one is created.
			var source = this.pooledAudioSources.FirstOrDefault(x => x.IsPlaying == false && x.Owner == owner && x.AudioType == type && x.AudioPlayMode == audioPlayMode && x.AudioClips.SequenceEqual(audioClips));
			if (source == null) {
				source = this.CreateAudioSource(owner, type, audioPlayMode, audioClips);
				this.pooledAudioSources.Add(source);
			}

			source.Play();
		}
	}
}
