/*
 * Shows a body part's saved drawing on a clickable UI image, and on click opens the drawing scene
 * for that part. A click loads the "Draw" scene additively and subscribes to the load and unload
 * events. Once the scene is loaded, its DrawTexture is set up with this option's data. Once any
 * scene unloads, every option under the same parent reloads its texture from the player dummy's
 * stored data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class CharacterDrawTrigger : MonoBehaviour, IPointerClickHandler
{
    DummySelect _dummy;
    public DrawObjectData data;
    public bool mirrored = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        SceneManager.LoadScene("Draw", LoadSceneMode.Additive);
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        SceneManager.sceneUnloaded += SceneManager_unloadScene;
    }

    private void SceneManager_unloadScene(Scene arg0)
    {
        // Both handlers remove themselves, so each click triggers them once.
        SceneManager.sceneUnloaded -= SceneManager_unloadScene;
        CharacterDrawTrigger[] options = transform.parent.gameObject.GetComponentsInChildren<CharacterDrawTrigger>();
        foreach (CharacterDrawTrigger option in options)
        {
            option.LoadTexture();
        }
    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        FindObjectOfType<DrawTexture>().InitialiseCanvas(data);
        // First throws if no DummySelect has the PlayerDummy type.
        _dummy = FindObjectsOfType<DummySelect>().ToList().First(x => x.Type == DummyType.PlayerDummy);
    }

    // Use this for initialization
    public void Start()
    {
        LoadTexture();
    }

    public void LoadTexture()
    {
        if (_dummy == null)
        {
            _dummy = FindObjectsOfType<DummySelect>().ToList().First(x => x.Type == DummyType.PlayerDummy);
        }

        Vector2 size = CanvasDefaults.DefaultSize(data.canvasType);
        // The texture starts at the canvas default size, and LoadImage below replaces that size
        // with the stored image's size.
        Texture2D texture = new Texture2D((int)size.x, (int)size.y);
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;
        GetComponent<RawImage>().texture = texture;

        BodyPartData part = _dummy.GetDataByBodyPart(data.BodyPart);
        if (part != null && part.Data != null)
        {
            texture.LoadImage(part.Data);
        }
        RectTransform r = GetComponent(typeof(RectTransform)) as RectTransform;
        // The image is shown at half the texture's pixel size, so 128x256 becomes 64x128.
        r.sizeDelta = new Vector2(texture.width / 2, texture.height / 2);
    }
}
