/// <summary>
/// The input's virtual buttons.
/// </summary>
public enum ButtonNames
{
    Fire1,
    Fire2,
    Fire3,
    Jump,
    Submit,
    Cancel
}
