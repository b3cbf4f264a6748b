using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.All {
	/// <summary>
	/// Base of the menu and game panels. Show and Hide fade the panel's graphics over 0.3 s of
	/// real time, so they also work while the game is paused. Init is run only by the "Init"
	/// broadcast, never by the panel itself.
	/// </summary>
	public class UiPanel : MonoBehaviour {
		/// <summary>
		/// Fades the graphics with a given tag under a root and then calls back.
		/// </summary>
		protected class UiFadeAction {
			private readonly bool _isShow;

			public UiFadeAction(bool isShow) {
				_isShow = isShow;
			}

			/// <summary>
			/// Showing fades to full alpha with clicks on; hiding turns clicks off at once and
			/// fades to 0. onComplete may be null.
			/// </summary>
			public void Play(Transform root, Action onComplete, string tag) {
				var graphics = GetGraphicsWidthTag(root, tag);
				var alphas = new float[graphics.Length];
				foreach (var graphic in graphics) {
					graphic.DOKill();
				}
				for (int i = 0; i < alphas.Length; i++) {
					alphas[i] = _isShow ? 1 : 0;
				}
				SetRaycastTarget(_isShow, graphics);
				Fade(graphics, alphas, onComplete);
			}
		}

		private const float FadeTime = 0.3f;

		/// <summary>
		/// The panel's root, set in the inspector; Init falls back to this object only when it is
		/// empty. Panels on a shared object must set it, or hiding would blank the whole object.
		/// </summary>
		public Transform PanelTransform;

		/// <summary>
		/// Only graphics with this tag belong to the panel; null or empty means all of them.
		/// </summary>
		protected string GraphicTag;

		protected MaskableGraphic[] AllGraphic;

		protected static readonly UiFadeAction ShowAction = new UiFadeAction(true);

		protected static readonly UiFadeAction HideAction = new UiFadeAction(false);

		private float[] _alphas;

		private bool[] _raycastTargets;

		private List<Tween> _tweens;

		/// <summary>
		/// Collects the panel's graphics, inactive ones included, and keeps their alpha and click
		/// state so Show can bring them back. Subclasses call this first, then hide the panel.
		/// </summary>
		public virtual void Init() {
			if (PanelTransform == null) {
				PanelTransform = transform;
			}
			AllGraphic = GetGraphicsWidthTag(PanelTransform, GraphicTag);
			_alphas = new float[AllGraphic.Length];
			_raycastTargets = new bool[AllGraphic.Length];
			for (int i = 0; i < AllGraphic.Length; i++) {
				_alphas[i] = AllGraphic[i].color.a;
				_raycastTargets[i] = AllGraphic[i].raycastTarget;
			}
		}

		/// <summary>
		/// Activates the panel, gives clicks back and fades each graphic to its alpha at Init.
		/// </summary>
		public virtual void Show() {
			KillTweens();
			PanelTransform.gameObject.SetActive(true);
			for (int i = 0; i < AllGraphic.Length; i++) {
				AllGraphic[i].raycastTarget = _raycastTargets[i];
			}
			_tweens = Fade(AllGraphic, _alphas, null);
		}

		/// <summary>
		/// Turns clicks off at once, fades to 0 and then deactivates the panel.
		/// </summary>
		public virtual void Hide() {
			KillTweens();
			SetRaycastTarget(false, AllGraphic);
			var panel = PanelTransform.gameObject;
			_tweens = Fade(AllGraphic, new float[AllGraphic.Length], () => panel.SetActive(false));
		}

		private void KillTweens() {
			if (_tweens == null) {
				return;
			}
			foreach (var tween in _tweens) {
				tween.Kill();
			}
		}

		/// <summary>
		/// Fades each graphic to its alpha on real time; onComplete runs once the time is up, even
		/// if a graphic's own fade was killed.
		/// </summary>
		private static List<Tween> Fade(MaskableGraphic[] graphics, float[] alphas, Action onComplete) {
			var tweens = new List<Tween>();
			for (int i = 0; i < graphics.Length; i++) {
				tweens.Add(graphics[i].DOFade(alphas[i], FadeTime).SetUpdate(true));
			}
			if (onComplete != null) {
				float time = 0;
				tweens.Add(DOTween.To(() => time, value => time = value, 1, FadeTime)
					.SetUpdate(true)
					.OnComplete(() => onComplete()));
			}
			return tweens;
		}

		/// <summary>
		/// Sets the alpha at once and keeps the colour.
		/// </summary>
		public static void SetAlpha(float alpha, MaskableGraphic[] graphics) {
			foreach (var graphic in graphics) {
				var color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
		}

		public static void SetRaycastTarget(bool isOn, MaskableGraphic[] graphics) {
			foreach (var graphic in graphics) {
				graphic.raycastTarget = isOn;
			}
		}

		/// <summary>
		/// Every graphic under root, inactive ones included, that has the tag; a null or empty
		/// tag takes them all.
		/// </summary>
		public static MaskableGraphic[] GetGraphicsWidthTag(Transform root, string tag) {
			var graphics = root.GetComponentsInChildren<MaskableGraphic>(true);
			if (string.IsNullOrEmpty(tag)) {
				return graphics;
			}
			return Array.FindAll(graphics, graphic => graphic.CompareTag(tag));
		}
	}
}
