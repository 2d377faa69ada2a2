namespace UnityExtension.Persistence
{
    /// <summary>
    /// Joins path parts with '/', as Unity writes paths on every platform.
    /// </summary>
    public static class UnityPath
    {
        public static string Combine(string first, string second)
        {
            return first + "/" + second;
        }
    }
}
