namespace UnityExtension.Audio {
	/// <summary>
	/// Where an AudioConnector plays: its shared source or a pooled one.
	/// </summary>
	public enum AudioConnectorMode {
		SharedAudioSource,
		PooledAudioSource
	}
}
