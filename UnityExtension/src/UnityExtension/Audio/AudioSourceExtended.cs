/*
 * Plays AudioClips through a lazily created Unity AudioSource as one clip, a looping clip or a
 * playlist, as AudioPlayMode selects. Play rebuilds the playlist and starts a clip. Update then
 * applies the AudioManager category volume each frame and, in playlist modes, starts the next clip
 * once one ends. Update, Play, Stop and StopReapting share one lock.
 */
using System;

namespace UnityExtension.Audio {
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityExtension.Binding;

	public class AudioSourceExtended : MonoBehaviour {

		public String Identifier;

		public Boolean PlayOnAwake;

		private AudioSource audioSource;

		public GameObject Owner;

		public AudioClip[] AudioClips;

		/// <summary>
		/// Scales the category volume: EffectVolume 0.9 with a modifier of 0.5 gives 0.45.
		/// </summary>
		public float VolumeModifikator = 1;

		public AudioPlayMode AudioPlayMode;

		public AudioTypeDefinition AudioType;

		/// <summary>
		/// C# locks are reentrant, so Play can call PlayWithSoundSettings while holding this lock.
		/// </summary>
		private object lockObject = new object();

		public Boolean IsPlaying { get; set; }

		/// <summary>
		/// Created on first access, on Owner if one is set and otherwise on this GameObject.
		/// </summary>
		private AudioSource AudioSource {
			get {
				if (this.audioSource == null) {
					if (this.Owner == null) {
						this.audioSource = this.gameObject.AddComponent<AudioSource>();
					} else {
						this.audioSource = this.Owner.AddComponent<AudioSource>();
					}
				}

				return this.audioSource;
			}
		}

		private List<AudioClip> playList = new List<AudioClip>();

		public void Awake() {
			if (this.PlayOnAwake) {
				this.Play();
			}
		}

		public void Update() {
			lock (lockObject) {
				this.SetVolume();
				if (this.IsPlaying) {
					// Single-clip modes only mirror the Unity source; RepeatCurrent loops, so it
					// stays playing until it is stopped.
					if ((this.AudioPlayMode == AudioPlayMode.PlayOnce) || (this.AudioPlayMode == AudioPlayMode.PlayOnceRandomized) || (this.AudioPlayMode == AudioPlayMode.RepeatCurrent)) {
						this.IsPlaying = this.audioSource.isPlaying;
					} else {
						if ((this.AudioClips != null) && (this.AudioClips.Length > 0) && (this.AudioSource.isPlaying == false)) {
							this.AudioSource.loop = false;
							// A clip missing from the playlist gives -1, so advancing starts at
							// the first clip.
							var playIndex = this.playList.IndexOf(this.AudioSource.clip);

							switch (this.AudioPlayMode) {
								case AudioPlayMode.PlayContinous:
									playIndex++;
									// Stops after the last clip, and IsPlaying with it.
									if (playIndex < this.playList.Count) {
										this.AudioSource.clip = this.playList[playIndex];
										this.AudioSource.Play();
									} else {
										this.IsPlaying = false;
									}
									break;

								// Wraps after the last clip: with three clips the order is 0, 1,
								// 2, 0, and so on.
								case AudioPlayMode.ReapeatAll:
									playIndex++;
									if (playIndex < this.playList.Count) {
										this.AudioSource.clip = this.playList[playIndex];
									} else {
										this.AudioSource.clip = this.playList[0];
									}

									this.AudioSource.Play();
									break;

								case AudioPlayMode.RepeatAndShuffleAll:
									this.PlayRandomSong();
									break;

								// Removes the clip that just ended before picking, so each clip
								// plays once and an empty list ends playback.
								case AudioPlayMode.Shuffle:
									this.playList.Remove(this.playList[playIndex]);
									this.PlayRandomSong();
									break;
							}
						};
					}
				}
			}
		}

		/// <summary>
		/// Volume is not set here; the next Update applies it.
		/// </summary>
		private void PlayRandomSong() {
			if (this.playList.Count > 0) { 
				var playIndex = UnityEngine.Random.Range(0, this.playList.Count);

				this.AudioSource.clip = this.playList[playIndex];
				this.AudioSource.Play();
			} else {
				this.IsPlaying = false;
			}
		}

		/// <summary>
		/// Execute when you want to reset all properties and play once
		/// </summary>
		/// <param name="force">Plays the sound even if it is playing already</param>
		public void Play(Boolean force) {
			// Without force, a sound that is already playing is left alone rather than restarted.
			if (this.AudioSource.isPlaying) {
				if (force) {
					this.Play();
				}
			} else {
				this.Play();
			}
		}

		/// <summary>
		/// Execute when you want to reset all properties and play once
		/// </summary>
		public void Play() {
			// Playlist modes start with their first clip, the shuffle modes with a random one; Update
			// advances them from there.
			lock (lockObject) {
				this.Reset();
				this.AudioSource.loop = false;
				this.IsPlaying = true;

				switch (this.AudioPlayMode) {
					case AudioPlayMode.PlayOnce:
						this.PlayWithSoundSettings();
						break;

					case AudioPlayMode.PlayOnceRandomized:
					case AudioPlayMode.Shuffle:
					case AudioPlayMode.RepeatAndShuffleAll:
						this.PlayRandomSong();
						break;

					case AudioPlayMode.RepeatCurrent:
						this.AudioSource.loop = true;
						this.PlayWithSoundSettings();
						break;

					default:
						this.PlayWithSoundSettings();
						break;
				}
			}
		}

		/// <summary>
		/// Resets the properties relevant for the playlist
		/// </summary>
		private void Reset() {
			// With null or empty AudioClips, the previous playlist and clip are kept.
			if ((this.AudioClips != null) && (this.AudioClips.Length > 0)) {
				this.playList = this.AudioClips.ToList();
				if (this.playList != null) {
					this.AudioSource.clip = this.playList[0];
				}
			}
		}

		/// <summary>
		/// Lets the current clip finish but ends looping and stops Update from advancing the
		/// playlist.
		/// </summary>
		public void StopReapting() {
			lock (lockObject) {
				this.IsPlaying = false;
				this.AudioSource.loop = false;
			}
		}

		public void Stop() {
			lock (lockObject) {
				this.IsPlaying = false;
				this.AudioSource.Stop();
			}
		}

		private void PlayWithSoundSettings() {
			lock (lockObject) {
				this.SetVolume();
				this.AudioSource.Play();
			}
		}

		/// <summary>
		/// Other AudioType values leave the volume unchanged.
		/// </summary>
		private void SetVolume() {
			switch (AudioType) {
				case AudioTypeDefinition.Dialog:
					this.AudioSource.volume = AudioManager.Instance.DialogVolume * this.VolumeModifikator;
					break;

				case AudioTypeDefinition.Effect:
					this.AudioSource.volume = AudioManager.Instance.EffectVolume * this.VolumeModifikator;
					break;

				case AudioTypeDefinition.Music:
					this.AudioSource.volume = AudioManager.Instance.MusicVolume * this.VolumeModifikator;
					break;
			}
		}
	}
}
