/*
 * When a Player-tagged collider enters, records the free-look camera's current min/max distances
 * and the PlayerLight object's RectTransform size. It then sets this trigger's distance targets
 * and a CanvasSize-by-CanvasSize size. On exit, with ResetToDefaultOnLeave set, Reset restores the
 * recorded values after 1.5 seconds.
 */
using System.Collections;
using WelnoLio.RagdollTemplate.Scripts.Tools;
using UnityEngine;

public class CameraOffsetTrigger : MonoBehaviour
{
    public bool ResetToDefaultOnLeave;

    public float minDistance;
    public float maxDistance;

    public float CanvasSize = 4f;

    /// <summary>
    /// Captured on each entry, so they hold whatever the camera had when this trigger was last
    /// entered.
    /// </summary>
    private float defaultMin;
    private float defaultMax;
    
    private Vector2 _defaultCanvasSize;
    private GameObject _canvas;

    private BzFreeLookCam followScript;

    private void Awake()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            _canvas = GameObject.FindGameObjectWithTag("PlayerLight");
            _defaultCanvasSize = _canvas.GetComponent<RectTransform>().sizeDelta;
            
            BzFreeLookCam cameraScript = FindObjectOfType<BzFreeLookCam>();
            followScript = cameraScript.GetComponent<BzFreeLookCam>();

            defaultMin = followScript.MinDistance;
            defaultMax = followScript.MaxDistance;
            
            // A distance under 0.1 in magnitude is replaced by the current camera value, and the
            // replacement stays in the field for later entries.
            if (Mathf.Abs(minDistance) < 0.1f || Mathf.Abs(maxDistance) < 0.1f) {
                Debug.LogError("A camera trigger wants to set the camera distance to 0, it is reset to it's default value");
                minDistance = defaultMin;
                maxDistance = defaultMax;
            }
            
            followScript.MinDistanceTarget = minDistance;
            followScript.MaxDistanceTarget = maxDistance;

            _canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasSize, CanvasSize);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" && ResetToDefaultOnLeave)
        {
            StartCoroutine(Reset());
        }
    }

    private IEnumerator Reset() {
        yield return new WaitForSeconds(1.5f);
        Awake();
        followScript.MinDistanceTarget = defaultMin;
        followScript.MaxDistanceTarget = defaultMax;
        
        _canvas = GameObject.FindGameObjectWithTag("PlayerLight");
        
        // If no PlayerLight object exists, it looks once more after one second.
        if (_canvas == null) {
            yield return new WaitForSeconds(1f);
            _canvas = GameObject.FindGameObjectWithTag("PlayerLight");
        }

        _canvas.GetComponent<RectTransform>().sizeDelta = _defaultCanvasSize;
    }
}
