/*
 * Turns left-mouse input into select, drag and release of T items, and MoveItem is meant to be
 * called once per frame. A press raycasts up to 500 units from the main camera and picks the hit T
 * unless it is missing or IsIgnored. Holding eases the item toward the cursor, and releasing
 * unselects and drops it. Each phase raises its event, and ForcePush hands in an item to drag
 * without a click.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.All.Attributes;
using UnityEngine;

namespace Assets._Scripts.All {
	[Selectable(DoubleCkicked = true)]
	public class MoveSelectable<T> where T : MonoBehaviour, ISelectable {
		private T _selectableItem;

		/// <summary>
		/// Item hit by the previous click, compared with the current one to spot a double click;
		/// the constructor's handler clears it after each double click, so a third click starts a
		/// new pair.
		/// </summary>
		private T _lastSelectItem;

		private float _clickTime;
		/// <summary>
		/// Double-click window in seconds: a click at 10.0 then one at 10.4 counts, since 10.0 +
		/// 0.5 &gt;= 10.4, while one at 10.6 does not.
		/// </summary>
		private const float DeltaTime = 0.5f;

		public MoveSelectable() {
			OnDoubleClick += item => {
				_lastSelectItem = null;
			};
		}

		public event Action<T> OnMouseButtonDown;

		public event Action<T> OnMouseButton;

		public event Action<T> OnMouseButtonUp;

		public event Action<T> OnDoubleClick;

		public void MoveItem() {
			if (Input.GetMouseButtonDown(0)) {
				var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (!Physics.Raycast(ray, out hit, 500)) return;
				if (hit.collider.GetComponent<ISelectable>() != null) {
					_selectableItem = hit.collider.gameObject.GetComponent<T>();
					if (_selectableItem == null || _selectableItem.IsIgnored) {
						_selectableItem = null;
						return;
					}
					_selectableItem.Select();
					if (_clickTime + DeltaTime >= Time.time && _lastSelectItem == _selectableItem && OnDoubleClick != null) {
						MemberInfo info = typeof (T);
						object[] attributes = info.GetCustomAttributes(true);
						// When T itself carries SelectableAttribute, a double click ends the
						// gesture at once: listeners hear it and the button-down, then the item is
						// unselected so no drag follows.
						if (attributes.OfType<SelectableAttribute>().Any()) {
							OnDoubleClick(_selectableItem);

							if (OnMouseButtonDown != null) {
								OnMouseButtonDown(_selectableItem);
							}
							_selectableItem.UnSelect();
							_selectableItem = _lastSelectItem = null;
							return;
						}
						OnDoubleClick(_selectableItem);
					} else {
						_lastSelectItem = _selectableItem;
					}
					_clickTime = Time.time;

					if (OnMouseButtonDown != null) {
						OnMouseButtonDown(_selectableItem);
					}
				} 
			} else if (Input.GetMouseButton(0) && _selectableItem != null) {
				_selectableItem.transform.position = Vector2.Lerp(
					_selectableItem.transform.position,
					Camera.main.ScreenToWorldPoint(Input.mousePosition),
					5*Time.deltaTime);

				if (OnMouseButton != null) {
					OnMouseButton(_selectableItem);
				}
			} else if (Input.GetMouseButtonUp(0) && _selectableItem != null) {
				if (OnMouseButtonUp != null) {
					OnMouseButtonUp(_selectableItem);
				}
				_selectableItem.UnSelect();
				_selectableItem = null;
			}
		}

		public void ForcePush(T selectable){
			_selectableItem = selectable;
			_selectableItem.Select ();
		}
	}
}
