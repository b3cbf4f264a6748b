using System.Collections.Generic;

namespace Assets._Scripts.All.Abstract.Interfaces {
	/// <summary>
	/// A pool of reusable objects: an object is free while it is in AllObjects but not in
	/// InUseObjects.
	/// </summary>
	public interface IObjectsPooller<T> {
		List<T> AllObjects { get; set; }

		List<T> InUseObjects { get; set; }

		void AddObject(T @object);

		void RemoveObject(T @object);

		T GetFreeObject();

		void ReturnObject(T @object);
	}
}
