/*
 * A clickable map point. Init hides a locked point by setting alpha 0 and turning off raycasts on
 * all its child graphics, and deactivates its animator's object. A click raises OnClick with the
 * point's stat only while the point is open.
 */
using System;
using Assets._Scripts.All.Abstract.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    class MapPoint : MonoBehaviour, IPointerClickHandler, IInitializable
    {
        public MapPointStat PointStat;
        public Animator Animator;

        public event Action<MapPointStat> OnClick;

        private MaskableGraphic[] _graphics;

        public void Init()
        {
            if (PointStat.IsOpen)
            {
                return;
            }
            // The true argument includes inactive children. The array is fetched only for locked
            // points.
            _graphics = GetComponentsInChildren<MaskableGraphic>(true);
            All.UiPanel.SetAlpha(0,_graphics);
            All.UiPanel.SetRaycastTarget(false, _graphics);
            Animator.gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null && PointStat.IsOpen)
            {
                OnClick(PointStat);
            }
        }
    }
}
