// Stand-in for UnityEngine.Animator (engine stand-in): records the state asked for; there are no clips to play.
namespace UnityEngine
{
    /// <summary>Holds the current state's name and the playback speed.</summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        /// <summary>The state last started with Play (null before any).</summary>
        public string stateName { get; private set; }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        /// <summary>Switches to the state (layer and normalizedTime have nothing to act on).</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
        }
    }
}
