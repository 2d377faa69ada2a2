/// <summary>
/// Whether a trigger runs or stops its actions.
/// </summary>
public enum TriggerExecutionType
{
    ExecuteActions,
    StopActions
}
