/*
 * Starts the popup closed: after the base setup, the panel object is deactivated and its graphics
 * get alpha 0 and stop receiving raycasts.
 */
using Assets._Scripts.All;
using DG.Tweening;
using UnityEngine;

namespace Assets._Scripts.Menu
{
    class InfoPopup : UiPanel
    {
        public override void Init()
        {
            base.Init();
            PanelTransform.gameObject.SetActive(false);
            SetAlpha(0,AllGraphic);
            SetRaycastTarget(false,AllGraphic);
        }
    }
}
