namespace Assets._Scripts
{
    /// <summary>
    /// How an obstacle leaves when destroyed. Prefabs and the obstacle data store it as a number,
    /// so the order of the members must not change.
    /// </summary>
    public enum DestroyMode
    {
        Crash,
        Burn,
        Explode,
        Smeared
    }
}
