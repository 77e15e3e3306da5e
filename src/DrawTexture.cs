/*
 * Runs the drawing canvas. InitialiseCanvas must run before any drawing, because it creates the
 * point-filtered texture, loads raw pixels stored on the player dummy for the body part, and sizes
 * the UI. Left-button pointer events go to the selected DrawTool, which maps screen positions
 * through GetCoordinates and paints into Texture. SaveCurrent stores a cropped PNG, the full raw
 * pixels and the background colour on the dummy, then unloads the Draw scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.IO;
using System.Linq;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class DrawTexture : MonoBehaviour, IPointerClickHandler,  IDragHandler, IPointerEnterHandler, IPointerExitHandler {
	public int TextureWidth = 128;
	public int TextureHeight = 128;

	/// <summary>
	/// Transparent colour used both to clear and to erase; Crop treats any pixel equal to it as
	/// empty.
	/// </summary>
	private Color _clearColor = Color.clear;

	public Color EraseColor => _clearColor;
	public Color SelectedColor = Color.black;
	private Color _backgroundColor = Color.white;

	[HideInInspector]public Texture2D Texture;

	[HideInInspector]public float ScaleX;
	[HideInInspector]public float ScaleY; // Scales between canvas pixels and screen pixels

	private DrawObjectData _drawObjectData;
	/// <summary>
	/// Start fills this with one tool per ToolType, and SelectTool throws for any type not added
	/// there.
	/// </summary>
	private Dictionary<ToolType, DrawTool> tools;
	private DrawTool selectedTool;

	public int LineThickness;
	/// <summary>
	/// Last pointer position in canvas space, shared by the tools so each drag step draws from here
	/// to the new point.
	/// </summary>
	public Vector2 OldMouseCoordinates { get; set; }

	public DrawObjectData temporaryDrawObject;

	private DummySelect _dummy;

	void Start() {
		tools = new Dictionary<ToolType, DrawTool>();
		tools.Add(ToolType.PENCIL, new NormalDraw(this));
		tools.Add(ToolType.ERASER, new Eraser(this));
		selectedTool = tools[ToolType.PENCIL];

		// First() throws if no active DummySelect of type PlayerDummy exists.
		_dummy = FindObjectsOfType<DummySelect>().ToList().First(x => x.Type == DummyType.PlayerDummy);
	}

	public void SelectTool(ToolType toolType) {
		selectedTool = tools[toolType];
	}

	public void SelectTool(string toolType) {
		ToolType toolTypeE = (ToolType)Enum.Parse(typeof(ToolType), toolType);
		selectedTool = tools[toolTypeE];
	}

	public void InitialiseCanvas(DrawObjectData data) {
		if (_dummy == null)
			_dummy = FindObjectsOfType<DummySelect>().ToList().First(x => x.Type == DummyType.PlayerDummy);

		Vector2 size = CanvasDefaults.DefaultSize(data.canvasType);
		TextureWidth = (int)size.x;
		TextureHeight = (int)size.y;
		Texture = new Texture2D(TextureWidth, TextureHeight, TextureFormat.ARGB32, false);
		Texture.filterMode = FilterMode.Point;
		Texture.wrapMode = TextureWrapMode.Clamp;
		GetComponent<RawImage>().texture = Texture;
		// Clearing first leaves the canvas transparent when the dummy holds no saved data for this
		// body part.
		ClearCanvas();

		var dat = _dummy.GetDataByBodyPart(data.BodyPart);
		if (dat != null && dat.RawData != null) {
			// Expects the bytes saved by SaveCurrent, which come from a texture of this same size
			// and format.
			Texture.LoadRawTextureData(dat.RawData);
			_backgroundColor = dat.GetBackground();
			initializeBackground(_backgroundColor);
			Texture.Apply();
		}

		// Resize children
		for (int i = 0; i < transform.parent.childCount; i++) {
			// Every sibling, this canvas included, is shown at twice the texture size, for example
			// 256x256 for a 128x128 texture.
			RectTransform childRect = transform.parent.GetChild(i).GetComponent(typeof(RectTransform)) as RectTransform;
			childRect.sizeDelta = new Vector2(Texture.width * 2, Texture.height * 2);
		}

		RectTransform parentRect = transform.parent.gameObject.GetComponent(typeof(RectTransform)) as RectTransform;
		parentRect.sizeDelta = new Vector2(Texture.width * 2 + 4, Texture.height * 2 + 4);

		// Read after the resize so the scale matches the new display size; GetCoordinates divides
		// by it.
		ScaleX = GetComponent<RectTransform>().rect.width / TextureWidth;
		ScaleY = GetComponent<RectTransform>().rect.height / TextureHeight;

		_drawObjectData = data;
	}

	public void OnDrag(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left)
			selectedTool.OnDrag(eventData);
	}

	public void ClearCanvas() {
		for (int x = 0; x < TextureWidth; x++) {
			for (int y = 0; y < TextureHeight; y++) {
				Texture.SetPixel(x, y, _clearColor);
			}
		}
		Texture.Apply();
	}

	public void SetLineThickness(float thickness) {
		LineThickness = (int)thickness;
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left)
			selectedTool.OnPointerEnter(eventData);
	}

	public void OnPointerExit(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left)
			selectedTool.OnPointerExit(eventData);
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left)
			selectedTool.OnPointerClick(eventData);
	}

	public void SaveCurrent() {
		// The PNG keeps only the cropped content, while RawData keeps the full canvas so it can be
		// reloaded for editing.
		Texture2D saveTexture = Crop(Texture);
		BodyPartData data = new BodyPartData {
			Data = saveTexture.EncodeToPNG(),
			RawData = Texture.GetRawTextureData(),
			BGColorR = _backgroundColor.r,
			BGColorG = _backgroundColor.g,
			BGColorB = _backgroundColor.b,
			BGColorA = _backgroundColor.a
		};
		// Textures are engine objects, so the temporary crop is destroyed explicitly once it has
		// been encoded.
		Destroy(saveTexture);
		_dummy.SetDataByBodyPart(data, _drawObjectData.BodyPart);

		UnloadScene();
	}

	public void UnloadScene() {
		SceneManager.UnloadSceneAsync("Draw");
	}

	public Vector2 GetCoordinates(Vector2 screenPos) {
		// Treats transform.position as the canvas centre. For example, with centre x 400, width
		// 256, ScaleX 2 and pointer x 300, the result is floor((300 - 272) / 2) = 14. Points left
		// of or below the canvas come out negative.
		var x = (int)Mathf.Floor((screenPos.x - (transform.position.x - GetComponent<RectTransform>().rect.width / 2f)) / ScaleX);
		var y = (int)Mathf.Floor((screenPos.y - (transform.position.y - GetComponent<RectTransform>().rect.height / 2f)) / ScaleY);

		return new Vector2(x, y);
	}

	public void Save(Texture2D texture, string name) {
		byte[] bytes = texture.EncodeToPNG();
		File.WriteAllBytes(Application.dataPath + "/" + name + ".png", bytes);
	}

	public Texture2D Crop(Texture2D texture) {
		Color[] pixels = texture.GetPixels();

		int width = texture.width;
		int height = texture.height;

		int xMin = texture.width;
		int xMax = 0;
		int yMax = 0;
		int yMin = texture.height;

		// For each row, the left scan sets xMin and records the row in yMin and yMax; empty rows
		// leave the bounds unchanged. One pixel at (5, 7) gives a 1x1 result.
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				if (pixels[x + y * width] != _clearColor) {
					xMin = Mathf.Min(xMin, x);
					yMin = Mathf.Min(yMin, y);
					yMax = Mathf.Max(yMax, y);
					break;
				}
			}
			for (int x = width - 1; x > 0; x--) {
				if (pixels[x + y * width] != _clearColor) {
					xMax = Mathf.Max(xMax, x);
					break;
				}
			}
		}

		// A fully clear canvas leaves xMin = width and xMax = 0; it is then kept whole.
		if (xMin > xMax) { xMin = 0; yMin = 0; xMax = width - 1; yMax = height - 1; }

		int widthFinal = xMax - xMin + 1;
		int heightFinal = yMax - yMin + 1;

		Color[] final = texture.GetPixels(xMin, yMin, widthFinal, heightFinal);

		Texture2D postTexture = new Texture2D(widthFinal, heightFinal, TextureFormat.ARGB32, false);
		postTexture.SetPixels(final);

		return postTexture;
	}

	public void SetColor(Color color) {
		SelectedColor = color;
	}

	//Changes background color of the focused body part
	public void SelectBackground()
	{
		_backgroundColor = SelectedColor;
		initializeBackground(_backgroundColor);
	}

	public void initializeBackground(Color color)
	{
		// Expects a sibling named TransparentBackground with a RawImage; its texture is cleared so
		// the plain colour shows.
		Transform tBg = transform.parent.Find("TransparentBackground");
		RawImage imageBackground = tBg.GetComponent<RawImage>();
		imageBackground.color = color;
		imageBackground.texture = null;
	}

	private void OnDestroy() {
		Destroy(Texture);
	}

	/// <summary>
	/// Keys 1 and 2 pick tools directly, and 3 clears the pixels but keeps the background colour.
	/// </summary>
	private void Update() {
		if (Input.GetKeyDown("1"))
			selectedTool = tools[ToolType.PENCIL];
		if (Input.GetKeyDown("2"))
			selectedTool = tools[ToolType.ERASER];
		if (Input.GetKeyDown("3"))
			ClearCanvas();
	}
}
