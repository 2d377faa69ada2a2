namespace UnityExtension.Audio {
	/// <summary>
	/// How an AudioSourceExtended plays its clips.
	/// </summary>
	public enum AudioPlayMode {
		PlayOnce,
		PlayOnceRandomized,
		RepeatCurrent,
		PlayContinous,
		ReapeatAll,
		RepeatAndShuffleAll,
		Shuffle
	}
}
