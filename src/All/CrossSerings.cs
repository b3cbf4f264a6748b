namespace Assets._Scripts.All {
	/// <summary>
	/// State carried from one scene to the next. A null ChosenLevel means the main menu or the
	/// tutorial.
	/// </summary>
	public static class CrossSerings {
		public static MapPointStat ChosenLevel { get; set; }

		/// <summary>
		/// Whether the last run was won.
		/// </summary>
		public static bool IsWin { get; set; }
	}
}
