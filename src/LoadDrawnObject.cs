/*
 * Shows a saved body-part drawing on this object's mesh. It finds DummySelect among its parents,
 * decodes the stored PNG, centres it on a transparent texture twice as wide, and appends a
 * material in the background colour. It then gives the first material that texture and a sprite
 * shader. Nothing happens without a dummy or saved data.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadDrawnObject : MonoBehaviour {
	public BodyPart BodyPart;

	void Start() {
		LoadTexture();
	}

	void Update() {}

	void LoadTexture() {
		// Would be better with singletons, but yeah
		var dummySelect = GetComponentInParent<DummySelect>();

		if (dummySelect != null) {
			BodyPartData data = dummySelect.GetDataByBodyPart(BodyPart);
			if (data != null) {
				Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				tex.LoadImage(data.Data);
				Texture2D texTmp = new Texture2D(tex.width * 2, (int)(tex.height * 1f), TextureFormat.ARGB32, false);
				// For example, a 40x30 image gives an 80x30 texture and offset (20, 0); the
				// heights match, so only x is shifted.
				Vector2 pos = new Vector2(texTmp.width / 2 - tex.width / 2, texTmp.height / 2 - tex.height / 2);

				for (int j = 0; j < texTmp.height; j++) {
					for (int i = 0; i < texTmp.width; i++) {
						texTmp.SetPixel(i, j, Color.clear);
					}
				}

				Material mat = new Material(Shader.Find("Specular"));
				mat.color = data.GetBackground();
				Material[] old = GetComponent<Renderer>().materials;
				Material[] nuw = new Material[old.Length + 1];
				old.CopyTo(nuw, 0);
				nuw[old.Length] = mat;
				GetComponent<Renderer>().materials = nuw;

				for (int y = 0; y < tex.height; y++) {
					for (int x = 0; x < tex.width; x++) {
						texTmp.SetPixel(x + (int)pos.x, y + (int)pos.y, tex.GetPixel(x, y));
					}
				}
				texTmp.Apply();

				(GetComponent<MeshRenderer>()).material.mainTexture = texTmp;
				(GetComponent<MeshRenderer>()).material.shader = Shader.Find("Sprites/Diffuse");
			}
		}
	}
}
