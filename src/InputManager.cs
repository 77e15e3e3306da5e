using UnityEngine;

/// <summary>
/// Maps the InputTypes that callers read to keyboard keys. A plain singleton, so it is there
/// whenever a caller runs, in any scene.
/// </summary>
public class InputManager
{
    private static readonly InputManager _instance = new InputManager();

    public static InputManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// True on the frame a key of the type goes down.
    /// </summary>
    public bool KeyPressed(InputType type)
    {
        switch (type)
        {
            case InputType.Accept:
                return Input.GetKeyDown(KeyCode.Return);
            case InputType.Cancel:
            case InputType.Pause:
                return Input.GetKeyDown(KeyCode.Escape);
            case InputType.Edit:
                return Input.GetKeyDown(KeyCode.E);
            default:
                return false;
        }
    }

    /// <summary>
    /// Gives -1, 0 or 1. With keys the raw and the smoothed value are the same, so raw is not read.
    /// </summary>
    public float GetAxis(InputType type, bool raw)
    {
        switch (type)
        {
            case InputType.Horizontal:
                return KeyAxis(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
            case InputType.Vertical:
                return KeyAxis(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
            default:
                return 0f;
        }
    }

    private static float KeyAxis(KeyCode negative, KeyCode negativeAlt, KeyCode positive, KeyCode positiveAlt)
    {
        float value = 0f;
        if (Input.GetKey(negative) || Input.GetKey(negativeAlt))
        {
            value -= 1f;
        }
        if (Input.GetKey(positive) || Input.GetKey(positiveAlt))
        {
            value += 1f;
        }
        return value;
    }
}
