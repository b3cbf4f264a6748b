// Stand-in for UnityEngine.TextAsset (engine stand-in): a text file asset.
namespace UnityEngine
{
    /// <summary>The contents of a text file in the project.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
