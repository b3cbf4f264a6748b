using UnityEngine;

namespace Example
{
    /// <summary>The scenes of the build: "Menu", and a level for any other name (Map1..Map7, Tutor).</summary>
    public static class Scenes
    {
        public static void Register()
        {
            PlayerLoop.RegisterScene("Menu", MenuScene.Build);
            PlayerLoop.RegisterScene("*", LevelScene.Build);
        }
    }
}
