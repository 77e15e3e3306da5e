/*
 * Pointer-driven tools for DrawTexture. A click stamps one disc of LineThickness radius and sets
 * justClicked. The next drag only records its point in the shared OldMouseCoordinates, and each
 * later drag draws a line from there and moves that point forward. NormalDraw paints
 * SelectedColor, Eraser runs the same steps with EraseColor, and entering or leaving the canvas
 * does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class DrawTool {

	public abstract void OnPointerClick(PointerEventData eventData);

	public abstract void OnPointerExit(PointerEventData eventData);

	public abstract void OnPointerEnter(PointerEventData eventData);

	public abstract void OnDrag(PointerEventData eventData);
}

public class NormalDraw : DrawTool {

	private DrawTexture _drawTexture;
	/// <summary>
	/// Kept per tool instance, so each tool tracks its own stroke start.
	/// </summary>
	bool justClicked = true;

	public NormalDraw(DrawTexture drawTexture) {
		_drawTexture = drawTexture;
	}

	public override void OnDrag(PointerEventData eventData) {
		Vector2 coords = _drawTexture.GetCoordinates(eventData.position);

		if (justClicked) {
			justClicked = false;
			_drawTexture.OldMouseCoordinates = coords;
		} else {
			// Off-canvas points are dropped without updating OldMouseCoordinates, so the next drag
			// inside the canvas joins up from the last inside point.
			if (coords.x < 0 || coords.y < 0 || coords.x >= _drawTexture.TextureWidth || coords.y >= _drawTexture.TextureHeight) return;

			DrawHelper.DrawLine(_drawTexture.Texture, (int)coords.x, (int)coords.y, (int)_drawTexture.OldMouseCoordinates.x, (int)_drawTexture.OldMouseCoordinates.y, _drawTexture.SelectedColor, _drawTexture.LineThickness);
			// Applying after each segment uploads the edited pixels so the stroke shows while
			// dragging.
			_drawTexture.Texture.Apply();

			_drawTexture.OldMouseCoordinates = coords;
		}
	}

	public override void OnPointerClick(PointerEventData eventData) {
		Vector2 coords = _drawTexture.GetCoordinates(eventData.position);
		// Setting the flag here makes the next drag start a fresh stroke instead of joining the
		// previous one.
		justClicked = true;

		DrawHelper.DrawFilledCircle(_drawTexture.Texture, (int)coords.x, (int)coords.y, _drawTexture.LineThickness, _drawTexture.SelectedColor);
		_drawTexture.Texture.Apply();
	}

	public override void OnPointerEnter(PointerEventData eventData) {
	}

	public override void OnPointerExit(PointerEventData eventData) {
	}
}

public class Eraser : DrawTool {

	private DrawTexture _drawTexture;
	bool justClicked = true;

	public Eraser(DrawTexture drawTexture) {
		_drawTexture = drawTexture;
	}

	public override void OnDrag(PointerEventData eventData) {
		Vector2 coords = _drawTexture.GetCoordinates(eventData.position);

		if (justClicked) {
			justClicked = false;
			_drawTexture.OldMouseCoordinates = coords;
		} else {
			if (coords.x < 0 || coords.y < 0 || coords.x >= _drawTexture.TextureWidth || coords.y >= _drawTexture.TextureHeight) return;

			DrawHelper.DrawLine(_drawTexture.Texture, (int)coords.x, (int)coords.y, (int)_drawTexture.OldMouseCoordinates.x, (int)_drawTexture.OldMouseCoordinates.y, _drawTexture.EraseColor, _drawTexture.LineThickness);
			_drawTexture.Texture.Apply();

			_drawTexture.OldMouseCoordinates = coords;
		}
	}

	public override void OnPointerClick(PointerEventData eventData) {
		Vector2 coords = _drawTexture.GetCoordinates(eventData.position);
		justClicked = true;

		DrawHelper.DrawFilledCircle(_drawTexture.Texture, (int)coords.x, (int)coords.y, _drawTexture.LineThickness, _drawTexture.EraseColor);
		_drawTexture.Texture.Apply();
	}

	public override void OnPointerEnter(PointerEventData eventData) {
	}

	public override void OnPointerExit(PointerEventData eventData) {
	}
}
