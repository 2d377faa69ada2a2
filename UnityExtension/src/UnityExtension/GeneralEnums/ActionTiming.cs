namespace UnityExtension.GeneralEnums
{
    /// <summary>
    /// The message in which a component does its work.
    /// </summary>
    public enum ActionTiming
    {
        OnAwake,
        OnStart
    }
}
