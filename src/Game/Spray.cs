/*
 * Tracks the times of alien kills and, when enough kills land close together, plays a splatter
 * effect by fading in random child images across a field and then fading them out. Static
 * AlienSmashed reaches the one instance through Inst, which Init sets, so Init must run before any
 * kill is reported. SprayForce entries set the thresholds: a time window, a kill count and a
 * strength. Strength decides how many images appear. Praise text is shown at random intervals of
 * 10 to 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Game
{
    class Spray : MonoBehaviour, IInitializable
    {
        [SerializeField]
        private AnimationCurve FadeIn;
        [SerializeField]
        private AnimationCurve FadeOut;

        [SerializeField]
        private RectTransform Fild;

        [SerializeField]
        private SprayForce[] Force;

        private static Spray Inst;

        CarStatsVisualizer _carStatsVisualizer;

        float _maxDeltaTime;

        float _minKillCount;

        float _nextTextTime;

        SprayForce[] _rangedByTime;

        Image[] _parts;

        List<float> KillTime=new List<float>();

        public static void AlienSmashed()
        {
            // Records the kill before the window check, so the current kill counts.
            Inst.KillTime.Add(Time.time);
            if (Inst._nextTextTime < Time.time)
            {
                string str = LocalSettings.GetTest(new[] {"Excellent!", "Well done!", "Monster kill!", "Amazing!", "Avenger!"}.Some());
                // Channel values are divided by 255 to get colour in the 0–1 range.
                Inst._carStatsVisualizer.SetEffectText(str,new Color(122,253,30,255)/255);
                Inst._nextTextTime = Time.time + Random.Range(10f, 20f);
            }
            // Drops kills older than the widest window but always keeps the newest one.
            while (Inst.KillTime.Count > 1)
            {
                if (Time.time - Inst.KillTime[0] > Inst._maxDeltaTime)
                {
                    Inst.KillTime.RemoveAt(0);
                }
                else
                    break;
            }
            if(Inst._minKillCount >Inst.KillTime.Count)
                return;
            var delta = Inst.KillTime.Last() - Inst.KillTime[0];
            // Entries are sorted by window, so the first window longer than the kill span decides.
            // Take entries (2 s, 3 kills, force 2) and (5 s, 6 kills, force 4). Three kills within
            // 1.5 s spray with force 2. Four kills over 3 s fall under the second window, but 4 <
            // 6, so nothing happens and the list is kept.
            for (int i = 0; i < Inst._rangedByTime.Length; i++)
            {
                if (Inst._rangedByTime[i].Deltatime > delta)
                {
                    if (Inst._rangedByTime[i].KillCount <= Inst.KillTime.Count)
                    {
                        Inst.DoSpray(Inst._rangedByTime[i].Force);
                        Inst.KillTime.Clear();
                    }
                    return;
                }

            }
        }

        void DoSpray(int force)
        {
            string str = LocalSettings.GetTest(new[] { "God like!", "Splattered!"}.Some());
            // The extra praise text is shown only at force 4.
            if(force==4)
                _carStatsVisualizer.SetEffectText(str, new Color(122, 253, 30, 255) / 255);
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i].color=new Color(1,1,1,0);
            }
            // Hides all images and restarts, so a new spray cuts off one that is still running.
            StopAllCoroutines();
            // Uses force·2 images, which must not exceed the number of child images, because
            // _Spray indexes _parts directly.
            StartCoroutine(_Spray(force*2));
        }



        IEnumerator _Spray(int count)
        {
            // Shuffling picks a different random subset of images each time.
            _parts.Shuffle();
            var startScale = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                var y = Random.Range(Fild.rect.y, Fild.rect.yMax);
                // The x upper bound moves left as |y| grows (y = 40 caps x at -70), so splats stay
                // further left away from the centre line.
                _parts[i].rectTransform.anchoredPosition = new Vector2(Random.Range(Fild.rect.x, -50-Mathf.Abs(y)/2), y);
                _parts[i].transform.localScale = Vector3.one*Random.Range(0.8f, 1.2f);
                startScale[i] = _parts[i].transform.localScale;
            }
            // The fade lasts as long as the curve's last key, and the curve is sampled at
            // elapsed/duration.
            var maxTime = FadeIn.keys.Last().time;
            var time = 0f;
            while (time < maxTime)
            {
                for (int i = 0; i < count; i++)
                {
                    _parts[i].color = new Color(1, 1, 1, FadeIn.Evaluate(time / maxTime));
                    // Scale follows alpha, so images grow as they appear.
                    _parts[i].transform.localScale = startScale[i] *_parts[i].color.a;
                }
                // Unscaled time keeps the effect running when the game's time scale is changed.
                time += Time.unscaledDeltaTime;
                yield return null;
            }
            yield return new WaitForSeconds(.6f);
            maxTime = FadeOut.keys.Last().time;
            time = 0;
            while (time < maxTime)
            {
                for (int i = 0; i < count; i++)
                {
                    _parts[i].color = new Color(1, 1, 1, FadeOut.Evaluate(time / maxTime));
                    // Shrinks by 10% of the starting scale per second while fading out.
                    _parts[i].transform.localScale = startScale[i]-startScale[i]*time/10;
                }
                time += Time.unscaledDeltaTime;
                yield return null;
            }
            // Forces alpha to zero, since the loop may end before the curve reaches zero.
            for (int i = 0; i < count; i++)
            {
                _parts[i].color = new Color(1, 1, 1, 0);
            }
        }

        public void Init()
        {
            Inst = this;
            _carStatsVisualizer = GetComponent<CarStatsVisualizer>();
            // The widest window limits how long kills are kept, and the smallest kill count is the
            // least needed before any entry is checked.
            _maxDeltaTime = Force.Max(force => force.Deltatime);
            _minKillCount = Force.Min(force => force.KillCount);
            _rangedByTime = Force.OrderBy(force => force.Deltatime).ToArray();
            _parts = Fild.GetComponentsInChildren<Image>();
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i].color = new Color(1, 1, 1, 0);
            }
            _nextTextTime = Time.time + Random.Range(10f, 20f);
        }


        [System.Serializable]
        class SprayForce
        {
            public float Deltatime;
            public int KillCount;

            public int Force;
        }
    }
}
