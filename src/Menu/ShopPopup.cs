/*
 * Coin shop popup. Init hides it, picks a price multiplier from the gold coefficient of the last
 * open car, rescales every listed amount by that multiplier, and greys out the x2 and remove-ads
 * offers once they are owned. While enabled, it listens to Save for coin, ads and x2 changes to
 * keep the coin text and the offer states current. Buy logs analytics, plays a sound and, for some
 * ids, starts a Google billing purchase.
 */
using System;
using System.Collections.Generic;
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    class ShopPopup : UiPanel
    {

        public Text CoinText;
        public Text[] ConvertTexts;
        /// <summary>
        /// Groups[0] is the x2 offer and Groups[1] the remove-ads offer; half alpha without
        /// raycasts marks an offer as unavailable.
        /// </summary>
        public CanvasGroup[] Groups;
        /// <summary>
        /// Multiplier applied to the shop amounts, also sent as the key of the analytics
        /// parameters.
        /// </summary>
        private float _coef;

        public override void Init()
        {
            base.Init();

            PanelTransform.gameObject.SetActive(false);
            SetAlpha(0, AllGraphic);
            SetRaycastTarget(false, AllGraphic);

            // FindLast takes the open car with the highest index in Save's list order. If no car
            // is open it returns null, and reading GoldCoefficient then throws.
            _coef = Save.Instance.CarStats.FindLast(stat => stat.IsOpen).GoldCoefficient;
            // Maps a coefficient to its multiplier; for example, 10 becomes 139 and 1000 becomes
            // 12000. A coefficient with no branch is used unchanged.
            if (_coef == .1f)
            {
                _coef = .2f;
            }else if(_coef == 1f)
            {
                _coef = 14;
            } else if (_coef == 10f)
            {
                _coef = 139;
            }else if(_coef == 100)
            {
                _coef = 500;
            }
            else if(_coef == 1000)
            {
                _coef = 12000;
            }
            else if(_coef == 10000)
            {
                _coef = 100000;
            }
            else if (_coef == 100000)
            {
                _coef = 1000000;
            }

            foreach (var text in ConvertTexts)
            {
                // The current text is parsed with its spaces removed, then multiplied and
                // reformatted. For example, "1 000" with multiplier 139 gives 139000 before
                // formatting. The text must hold a plain integer, or int.Parse throws.
                text.text = Feature.CostFormater2((long)(int.Parse(text.text.Replace(" ", string.Empty)) * _coef));
            }
            if (Save.Instance.IsX2)
            {
                Groups[0].alpha = .5f;
                Groups[0].blocksRaycasts = false;
            }
            // IsAds true means ads are still on, so the remove-ads offer is disabled only once
            // IsAds is false.
            if (!Save.Instance.IsAds)
            {
                Groups[1].alpha = .5f;
                Groups[1].blocksRaycasts = false;
            }
        }

        public override void Show()
        {
            base.Show();
            SA.AndroidNative.Firebase.Analytics.LogEvent("Shop_Open",
                new Dictionary<string, object>(){ { _coef.ToString(), 1 } });
        }

        void OnEnable()
        {
            // The handlers are attached only while the popup is enabled, and OnDisable removes the
            // same three, so the static Save instance stops calling into a disabled popup.
            Save.Instance.OnCoinCountChange += OnCoinCountChange;
            Save.Instance.OnAdsChange += OnAdsChande;
            Save.Instance.OnX2CoinChange += OnCointX2Chande;
        }

        void OnDisable()
        {
            Save.Instance.OnCoinCountChange -= OnCoinCountChange;
            Save.Instance.OnAdsChange -= OnAdsChande;
            Save.Instance.OnX2CoinChange -= OnCointX2Chande;
        }

        private void OnCoinCountChange(int coin)
        {
            CoinText.text = coin.ToString();
        }

        private void OnAdsChande(bool value)
        {
            // Turning ads off disables the remove-ads offer; turning them on leaves the offer
            // unchanged.
            if (value)
            {
                return;
            }
            Groups[1].alpha = .5f;
            Groups[1].blocksRaycasts = false;
        }

        private void OnCointX2Chande(bool value)
        {
            if (!value)
            {
                return;
            }
            Groups[0].alpha = .5f;
            Groups[0].blocksRaycasts = false;
        }

        public void Buy(string id)
        {
            // Shared parameters: the key is the multiplier as text and the value is the offer id.
            var eventParams = new Dictionary<string, object>() { { _coef.ToString(), id } };
            SA.AndroidNative.Firebase.Analytics.LogEvent("Buy_click", eventParams);
            // The level sent is one plus the index of the first open car; for example, index 1
            // gives "2", and no open car gives -1 + 1 = 0.
            Analytics.Send(Analytics.Request.PlayerBuyers,
                new Analytics.Parametr {Key = "playerId", Value = "PlayerIdValue"},
                new Analytics.Parametr {Key = "buyId", Value = id},
                new Analytics.Parametr
                {
                    Key = "level",
                    Value = (Save.Instance.CarStats.FindIndex(stat => stat.IsOpen) + 1).ToString()
                }
            );
            MenuAudioController.Play(MenuSounds.BuyButton);
            // Ids must match these strings exactly. "Add 10000", "Reward video" and any unknown id
            // make no purchase, and the x2 and remove-ads cases return early when already owned.
            switch (id)
            {
                case "Add 1000":
                    GoogleBillingManager.purchase("pay_1");
                    SA.AndroidNative.Firebase.Analytics.LogEvent("PURCHAS_1", eventParams);
                    break;
                case "Add 3000":
                    GoogleBillingManager.purchase("pay_2");
                    SA.AndroidNative.Firebase.Analytics.LogEvent("PURCHAS_2", eventParams);
                    break;
                case "Add 10000":
                    break;
                case "Coins x2":
                    if (Save.Instance.IsX2)
                        return;
                    GoogleBillingManager.purchase("pay_3");
                    SA.AndroidNative.Firebase.Analytics.LogEvent("PURCHAS_3", eventParams);
                    break;
                case "Remove Ads":
                    if (!Save.Instance.IsAds)
                        return;
                    GoogleBillingManager.purchase("remove_ad");
                    SA.AndroidNative.Firebase.Analytics.LogEvent("PURCHAS_REMOVE_ADS", eventParams);
                    break;
                case "Reward video":
                    break;
            }
        }
    }
}
