/*
 * Updates a car's UI picture from CarWrapper. Gun, rocket, nitro and Buffle are each shown or
 * hidden by setting both the alpha and the enabled state of all their graphics. Every tire image
 * gets the sprite for the car's tire id and is set to native size.
 */
using Assets._Scripts.All;
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    class UiCarComponents : MonoBehaviour
    {
        public CarWrapper CarWrapper;

        public RectTransform Gun;
        public RectTransform Rocket;
        public RectTransform Nitro;
        public RectTransform Buffle;
        #region SET'S
        /// <summary>
        /// Each getter caches its child graphics on first use, so children added later are missed.
        /// The overload without an argument also skips inactive children.
        /// </summary>
        MaskableGraphic[] GunGraphic { get { return _gunGraphic ?? (_gunGraphic = Gun.GetComponentsInChildren<MaskableGraphic>()); } }
        MaskableGraphic[] RocketGraphic { get { return _rocketGraphic ?? (_rocketGraphic = Rocket.GetComponentsInChildren<MaskableGraphic>()); } }
        MaskableGraphic[] NitroGraphic { get { return _nitroGraphic ?? (_nitroGraphic = Nitro.GetComponentsInChildren<MaskableGraphic>()); } }
        MaskableGraphic[] BuffleGraphic { get { return _buffleGraphic ?? (_buffleGraphic = Buffle.GetComponentsInChildren<MaskableGraphic>()); } }
        #endregion
        private MaskableGraphic[] _gunGraphic;
        private MaskableGraphic[] _rocketGraphic;
        private MaskableGraphic[] _nitroGraphic;
        private MaskableGraphic[] _buffleGraphic;
        public Image[] Tires;
        public  Sprite[] TiresSprites;

        public void SetView()
        {
            // Alpha and enabled are set together, so a hidden part neither draws nor receives
            // raycasts.
            UiPanel.SetAlpha(CarWrapper.IsGunEnable ? 1 : 0, GunGraphic);
            Feature.ToAll(GunGraphic, graphic => graphic.enabled = CarWrapper.IsGunEnable);

            // Rocket may be unassigned, so its graphics are touched only when the reference
            // exists.
            if (Rocket)
            {
                UiPanel.SetAlpha(CarWrapper.IsRocketEnable ? 1 : 0, RocketGraphic);
                Feature.ToAll(RocketGraphic, graphic => graphic.enabled = CarWrapper.IsRocketEnable);
            }

            UiPanel.SetAlpha(CarWrapper.IsNitroEnable ? 1 : 0, NitroGraphic);
            Feature.ToAll(NitroGraphic, graphic => graphic.enabled = CarWrapper.IsNitroEnable);

            UiPanel.SetAlpha(CarWrapper.IsBuffleEnable ? 1 : 0, BuffleGraphic);
            Feature.ToAll(BuffleGraphic, graphic => graphic.enabled = CarWrapper.IsBuffleEnable);

            foreach (var tire in Tires)
            {
                // TiresId indexes TiresSprites directly, so it must be within the array's range;
                // all tires get the same sprite.
                tire.sprite = TiresSprites[CarWrapper.Car.TiresId];
                tire.SetNativeSize();
            }
        }
    }
}
