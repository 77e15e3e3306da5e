/*
 * Maps each canvas type to its default pixel size for drawing.
 */
using UnityEngine;

public static class CanvasDefaults
{
    public static Vector2 DefaultSize(CanvasType type)
    {
        float width = 0, height = 0;
        switch (type)
        {
            case CanvasType.CANVAS_SQUARE:
                width = 128;
                height = 128;
                break;
            case CanvasType.CANVAS_RECTANGLE:
                width = 128;
                height = 256;
                break;
            case CanvasType.CANVAS_RECTANGLE_HALF:
                width = 64;
                height = 256;
                break;
        }
        // Any type not listed in the switch returns (0, 0).
        return new Vector2(width, height);
    }
}
