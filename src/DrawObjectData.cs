/*
 * Pairs a canvas shape with the body part it draws.
 */
using UnityEngine;

[System.Serializable]
public class DrawObjectData
{
    public CanvasType canvasType;
    public BodyPart BodyPart;
}
