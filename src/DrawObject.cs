/*
 * Serializable holder of a canvas type, background colour and name.
 */
using UnityEngine;

[System.Serializable]
public class DrawObject {
	public CanvasType canvasType;
	public Color BackgroundColor;
	public string Name;
	public string RawName => Name + "_raw";

}
