namespace UnityExtension.Audio {
	/// <summary>
	/// Picks which of the AudioManager's volumes applies.
	/// </summary>
	public enum AudioTypeDefinition {
		Music,
		Effect,
		Dialog
	}
}
