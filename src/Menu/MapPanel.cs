/*
 * Level map panel. On first run, Init seeds the saved map-point list from the scene's waypoints in
 * scene order and opens point 0. On every run it copies the saved open and complete flags onto the
 * waypoints, fills the line leading to each open point, and subscribes to point clicks. Choosing a
 * point stores it in CrossSerings.ChosenLevel, shows the garage panel and hides the map. A
 * PlayerPrefs key records that the map was used before; until it exists, point clicks are ignored
 * and the open-last button loads the tutorial scene instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

namespace Assets._Scripts.Menu
{
    class MapPanel : UiPanel
    {
        /// <summary>
        /// Only the key's presence matters to IsFirstOpen; the stored value is never read.
        /// </summary>
        private const string FirstOpenKey = "FirstOpenKey_ib78909pha";
        public MapPoint[] WayPoints;

        public Image[] Lines;

        public UiPanel GaragePanel;

        public GameObject TutorArrow;

        public Preloader Preloader;

        /// <summary>
        /// Setting true deletes the key and setting false writes it, so the flag lasts across
        /// restarts.
        /// </summary>
        public bool IsFirstOpen
        {
            get { return !PlayerPrefs.HasKey(FirstOpenKey); }
            set
            {
                if (value)
                {
                    PlayerPrefs.DeleteKey(FirstOpenKey);
                }
                else
                {
                    PlayerPrefs.SetInt(FirstOpenKey,1);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            TutorArrow.SetActive(IsFirstOpen);
        }

        public override void Init()
        {
            base.Init();
            // First run only: the list is built from each waypoint's PointStat in WayPoints order,
            // and index 0 is opened.
            if (Save.Instance.MapPointsStats == null)
            {
                Save.Instance.MapPointsStats = new List<MapPointStat>(WayPoints.Select(mp => mp.PointStat));
                Save.Instance.MapPointsStats[0].IsOpen = true;
                Save.Instance.SaveProgress();
            }
            // The loop runs over the saved count, so WayPoints needs at least that many entries.
            // Lines[i-1] is the segment leading into point i; for example, point 3 being open
            // fills Lines[2].
            for (int i = 0; i < Save.Instance.MapPointsStats.Count; i++)
            {
                WayPoints[i].OnClick +=OnChuseLevel;
                WayPoints[i].PointStat.IsOpen = Save.Instance.MapPointsStats[i].IsOpen;
                WayPoints[i].PointStat.IsComplate = Save.Instance.MapPointsStats[i].IsComplate;
                WayPoints[i].Init();
                if (WayPoints[i].PointStat.IsOpen && i > 0)
                {
                    Lines[i-1].fillAmount = 1;
                }
            }

            // Unless the player is returning from a win, the map starts hidden. After a win it
            // stays shown, and IsWin is reset through Feature.Invoke with 0.1f.
            if (!CrossSerings.IsWin)
            {
                PanelTransform.gameObject.SetActive(false);
                SetAlpha(0, AllGraphic);
                SetRaycastTarget(false, AllGraphic);
            }
            else
            {
                Feature.Invoke(0.1f,() =>
                {
                    CrossSerings.IsWin = false;
                });
            }
        }

        private void OnChuseLevel(MapPointStat mapPoint)
        {
            // During the first visit, point clicks do nothing; the tutorial starts only through
            // OpenLast_Click.
            if (IsFirstOpen)
            {
                return;
            }
            MenuAudioController.Play(MenuSounds.Button);
            CrossSerings.ChosenLevel = mapPoint;
            GaragePanel.Show();
            Hide();
        }

        public void OpenLast_Click()
        {
            if (IsFirstOpen)
            {
                // The flag is cleared before loading, so later visits take the normal branch.
                // IsWin is set so that Init keeps the map visible on the next load.
                IsFirstOpen = false;
                Preloader.Show("Tutor");
                CrossSerings.IsWin = true;
            }
            else
            {
                MenuAudioController.Play(MenuSounds.Button);
                // Last picks the highest-index open point, and throws InvalidOperationException if
                // none is open.
                OnChuseLevel(WayPoints.Last(point => point.PointStat.IsOpen).PointStat);
            }
        }
    }
}
