/*
 * Map point that starts the tutorial: it hides itself and its line on the first map visit, and a
 * click clears the chosen level and loads the tutorial scene.
 */
using Assets._Scripts.All;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    class TytorMapPoint : MonoBehaviour
    {
        public Preloader Preloader;
        public MapPanel MapPanel;
        public Image Line;

        void Awake()
        {
            
            if (MapPanel.IsFirstOpen)
            {
                gameObject.SetActive(false);
                Line.enabled = false;
            }            
        }

        public void OnClick()
        {
            CrossSerings.ChosenLevel = null;
            Preloader.Show("Tutor");
        }

    }
}
