/*
 * Plays clips through the AudioManager in one of two ways: a shared AudioSourceExtended found by
 * its identifier, or a pooled source matched on owner, type, play mode and clips.
 */
namespace UnityExtension.Audio {
	using System;
	using UnityEngine;

	public class AudioConnector : MonoBehaviour {

		public AudioConnectorMode AudioConnectorMode;

		public GameObject Owner;

		public AudioClip[] AudioClips;

		public AudioTypeDefinition AudioType;

		public AudioPlayMode AudioPlayMode;

		/// <summary>
		/// SharedAudioSourceIdentifier
		/// </summary>
		public string SharedAudioSourceIdentifier;

		public AudioSourceExtended AudioSource;

		private void PlayPooledSound() {
			// Without an owner, the manager's AudioListener object is used as the owner.
			if (Owner == null) {
				AudioManager.Instance.PlayPooledSource(this.AudioType, this.AudioPlayMode, this.AudioClips);
			} else {
				AudioManager.Instance.PlayPooledSource(this.Owner, this.AudioType, this.AudioPlayMode, this.AudioClips);
			}
		}

		public void PlaySound(Boolean force) {
			switch (this.AudioConnectorMode) {
				case AudioConnectorMode.SharedAudioSource:
					// Looked up on the first play, then cached.
					if (this.AudioSource == null) {
						this.AudioSource = AudioManager.Instance.GetSharedAudioSource(this.SharedAudioSourceIdentifier);
					}
					this.AudioSource.Play(force);
					break;
				case AudioConnectorMode.PooledAudioSource:
					this.PlayPooledSound();
					break;
			}
		}
				
		public void StopSound() {
			this.AudioSource.Stop();
		}

	}
}
