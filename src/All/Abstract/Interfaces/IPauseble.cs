namespace Assets._Scripts.All.Abstract.Interfaces {
	/// <summary>
	/// Something that can be frozen and later resumed from where it stopped.
	/// </summary>
	public interface IPauseble {
		void Pause();

		void Restore();
	}
}
