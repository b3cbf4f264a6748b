namespace Assets._Scripts.All {
	/// <summary>
	/// Text lookup keyed by the English text. There is no translation table, so every key is its
	/// own text.
	/// </summary>
	public static class LocalSettings {
		public static string GetTest(string key) {
			return key;
		}
	}
}
