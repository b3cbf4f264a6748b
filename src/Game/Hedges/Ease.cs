namespace Assets._Scripts.Game.Hedges
{
    /// <summary>
    /// The game's own easing of force factors (not DOTween's Ease). Values are not clamped, so a
    /// factor above 1 still grows.
    /// </summary>
    static class Ease
    {
        public static float Linear(float t)
        {
            return t;
        }
    }
}
