/*
 * Copies the inspector-set Layer name and OrderInLayer onto this object's Renderer once, in Awake.
 */
using UnityEngine;

namespace Assets._Scripts.All {
	[RequireComponent(typeof(Renderer))]
	public class SortingLayerSettings : MonoBehaviour {
		public string Layer;
		public int OrderInLayer;

		public void Awake() {
			var renderer = GetComponent<Renderer>();
			renderer.sortingLayerName = Layer;
			renderer.sortingOrder = OrderInLayer;
		}
	}
}
