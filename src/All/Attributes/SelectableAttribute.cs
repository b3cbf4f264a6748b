using System;

namespace Assets._Scripts.All.Attributes {
	/// <summary>
	/// Marks a selectable type; MoveSelectable then treats a double click as a click that does not
	/// start a drag.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class SelectableAttribute : Attribute {
		public bool DoubleCkicked { get; set; }
	}
}
