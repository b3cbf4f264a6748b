/*
 * Shows a popup for one element with its name, icon, cost, description and level pips, and runs a
 * stored confirm callback only when the popup is closed as a purchase. Init starts it hidden,
 * transparent and ignoring raycasts; Show fills it and keeps the callback; Hide(bool) either
 * schedules that callback or drops it.
 */
using Assets._Scripts.All;
using Assets._Scripts.DataModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    class ComponentPopup : Assets._Scripts.All.UiPanel
    {
        public Text HeadText;
        public Text CostText;
        public Text DescriptionText;
        public MaskableGraphic[] Buy;
        public Image IconGoog;
        public Image[] InactiveStates;
        public Image[] ActiveStats;
        public GameObject[] UpPoints;
        private System.Action _onConfirm;
        private int _pointIndex;

        public override void Init()
        {
            GraphicTag = "Popup";
            base.Init();
            PanelTransform.gameObject.SetActive(false);
            SetAlpha(0, AllGraphic);
            SetRaycastTarget(false, AllGraphic);
        }

        public void Show(
            Element element,
            string description,
            Sprite sprite,
            int lvl,
            int maxLevel,
            System.Action onConfirm)
        {
            // Shifting lvl by one means level 0 still lights one pip: with lvl 0 and maxLevel 3,
            // ActiveStats[0] is lit, UpPoints 0 to 2 are shown, later pips are hidden, and
            // _pointIndex becomes 1. UpPoints and ActiveStats must be at least as long as
            // InactiveStates.
            lvl += 1;
            DescriptionText.text = LocalSettings.GetTest(description);
            for (int i = lvl; i < InactiveStates.Length; i++)
            {
                UpPoints[i].SetActive(false);
                ActiveStats[i].enabled = false;
            }
            _pointIndex = lvl;
            for (int i = 0; i < lvl; i++)
            {
                ActiveStats[i].enabled = true;
            }
            for (int i = 0; i < maxLevel; i++)
            {
                UpPoints[i].SetActive(true);
            }

            Show();
            IconGoog.sprite = sprite;
            HeadText.text = LocalSettings.GetTest(element.Name);
            SetCost(element.Cost);   
            _onConfirm = onConfirm;
        }

        public void AddPoint()
        {
            // Lights the next pip after those set in Show and advances the index; a call once
            // every pip is lit runs past the end of ActiveStats and throws.
            ActiveStats[_pointIndex++].enabled = true;
        }


        public void DisableBuy(bool isForce)
        {
            if (isForce)
            {
                foreach (var maskableGraphic in Buy)
                {
                    // DOKill stops any running fade, so an earlier fade cannot finish later and
                    // undo this snap.
                    maskableGraphic.DOKill();
                    maskableGraphic.enabled = false;
                    maskableGraphic.color = new Color(1, 1, 1, 0);
                }
            }
            else
            {
                foreach (var maskableGraphic in Buy)
                {
                    maskableGraphic.DOKill();
                    // The graphic stays enabled during the 0.2 second fade and is disabled only
                    // when the fade completes.
                    maskableGraphic.DOFade(0, 0.2f).OnComplete(() => { maskableGraphic.enabled = false; });
                }
            }
        }

        public void EnableBuy(bool isForce)
        {
            if (isForce)
            {
                foreach (var maskableGraphic in Buy)
                {
                    maskableGraphic.DOKill();
                    maskableGraphic.enabled = true;
                    maskableGraphic.color = new Color(1, 1, 1, 1);
                }
            }
            else
            {
                foreach (var maskableGraphic in Buy)
                {
                    maskableGraphic.DOKill();
                    maskableGraphic.enabled = true;
                    maskableGraphic.DOFade(1, 0.2f);
                }
            }
        }

        public void SetCost(int cost)
        {
            CostText.text = Feature.CostFormater(cost);
        }

        public void Hide(bool isBuy)
        {
            if (isBuy && _onConfirm != null)
            {
                // The callback runs 0.3 seconds later and is not cleared here, whereas the other
                // path clears it so a later Hide(true) does nothing.
                Feature.Invoke(0.3f, _onConfirm);
                Hide();
                return;
            }
            _onConfirm = null;
            Hide();
        }
    }
}
