/// <summary>
/// Lists the three canvas shapes that a value of this type can select.
/// </summary>
public enum CanvasType
{
    CANVAS_SQUARE,
    CANVAS_RECTANGLE,
    CANVAS_RECTANGLE_HALF
}
