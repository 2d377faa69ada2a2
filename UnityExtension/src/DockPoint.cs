/// <summary>
/// The side of an object a dock sits on.
/// </summary>
public enum DockPoint
{
    Up,
    Down,
    Left,
    Right
}
