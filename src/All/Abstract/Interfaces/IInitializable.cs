namespace Assets._Scripts.All.Abstract.Interfaces {
	/// <summary>
	/// A component that sets itself up when "Init" is broadcast to its hierarchy.
	/// </summary>
	public interface IInitializable {
		void Init();
	}
}
