/// <summary>
/// Selects one colour component, either an RGBA channel or hue, saturation or value.
/// </summary>
public enum ColorValues
{
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
}
