using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Assets._Scripts.All {
	/// <summary>
	/// Small helpers shared by the menu and the game: price text, delayed calls, and list and
	/// vector extensions.
	/// </summary>
	public static class Feature {
		/// <summary>
		/// Hosts the delayed calls; it lives on a hidden object that survives scene loads.
		/// </summary>
		private class InvokeHelper : MonoBehaviour {
		}

		private static InvokeHelper _helper;

		private static readonly NumberFormatInfo SpaceGroups = new NumberFormatInfo {
			NumberGroupSeparator = " "
		};

		private static InvokeHelper Helper {
			get {
				if (_helper == null) {
					var go = new GameObject("FeatureInvokeHelper");
					UnityEngine.Object.DontDestroyOnLoad(go);
					_helper = go.AddComponent<InvokeHelper>();
				}
				return _helper;
			}
		}

		/// <summary>
		/// Same text as CostFormater2.
		/// </summary>
		public static string CostFormater(int cost) {
			return CostFormater2(cost);
		}

		/// <summary>
		/// Thousands grouped by a plain space, e.g. 139000 gives "139 000"; removing the spaces
		/// parses back to the number.
		/// </summary>
		public static string CostFormater2(long cost) {
			return cost.ToString("#,0", SpaceGroups);
		}

		/// <summary>
		/// Calls action after delay seconds of real time, so it also runs while the game is
		/// paused. It never runs before the current call returns.
		/// </summary>
		public static void Invoke(this float delay, Action action) {
			Helper.StartCoroutine(InvokeAfter(new WaitForSecondsRealtime(delay), action));
		}

		/// <summary>
		/// Calls action once the yield instruction is done, e.g. at the next physics step.
		/// </summary>
		public static void Invoke(YieldInstruction instruction, Action action) {
			Helper.StartCoroutine(InvokeAfter(instruction, action));
		}

		private static IEnumerator InvokeAfter(object instruction, Action action) {
			yield return instruction;
			action();
		}

		/// <summary>
		/// Calls action on root and on every descendant, inactive ones included.
		/// </summary>
		public static void RecursivelyAction(Transform root, Action<Transform> action) {
			foreach (var t in root.GetComponentsInChildren<Transform>(true)) {
				action(t);
			}
		}

		public static void ToAll<T>(IEnumerable<T> items, Action<T> action) {
			foreach (var item in items) {
				action(item);
			}
		}

		/// <summary>
		/// A random element, or default(T) when the list is empty.
		/// </summary>
		public static T Some<T>(this IList<T> list) {
			if (list.Count == 0) {
				return default(T);
			}
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// Puts the elements in a random order in place (Fisher-Yates).
		/// </summary>
		public static void Shuffle<T>(this IList<T> list) {
			for (int i = list.Count - 1; i > 0; i--) {
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}

		/// <summary>
		/// A new list of the items of source that are not in other, in source order.
		/// </summary>
		public static List<T> Distinct<T>(this IEnumerable<T> source, IEnumerable<T> other) {
			return source.Where(item => !other.Contains(item)).ToList();
		}

		/// <summary>
		/// Angle in degrees of the direction from "from" to "to", measured from up (0 means
		/// straight up, positive turns counter-clockwise).
		/// </summary>
		public static float Angle2D(this Vector3 from, Vector3 to) {
			return (float) (Math.Atan2(to.y - from.y, to.x - from.x) * 180 / Math.PI) - 90;
		}
	}
}
