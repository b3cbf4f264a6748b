namespace Assets._Scripts.All.Abstract.Interfaces {
	/// <summary>
	/// An item that can be picked with the mouse; ignored items are skipped when picked.
	/// </summary>
	public interface ISelectable {
		bool IsIgnored { get; }

		void Select();

		void UnSelect();
	}
}
