/// <summary>
/// What a timeline clip does with its camera target.
/// </summary>
public enum PC2DAddOrRemoveCameraTarget
{
    Add,
    Remove
}
