/// <summary>
/// When a button trigger fires: while held, on press or on release.
/// </summary>
public enum InputMethod
{
    ButtonPress,
    ButtonDown,
    ButtonUp
}
