/*
 * Runs the intro sequence through a chain of coroutines and two per-frame flags. Awake hides the
 * logo, the selector canvas and the skip prompt, then EnableImage loads the level scene
 * additively, shows the logo and starts narration, and SceneLoaded prepares that scene once it
 * arrives. Update acts on _animatePanel, which fades the panel and then starts the camera move,
 * and on _moveCamera, which glides toward _moveTo/_rotation and then opens the selector;
 * coroutines steer it by setting those fields. SelectDummy calls back DummySelected, which hands
 * the grabber ChangeDummyToPlayer and, through it, BreakGrabber. BreakGrabber spawns the playable
 * character, saves the finished intro and unloads the intro scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using WelnoLio.RagdollTemplate.Scripts.Charachter;
using WelnoLio.RagdollTemplate.Scripts.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Action = System.Action;

public class AnimationHandler : MonoBehaviour {
    private GameObject _camera;
    private SelectDummy _selectDummyScript;
    private Image _image;
    /// <summary>
    /// Target pose for Update's camera glide while _moveCamera is set; each stage writes these
    /// before raising the flag.
    /// </summary>
    private Vector3 _moveTo;
    private Quaternion _rotation;
    private bool _moveCamera;

    /// <summary>
    /// Raised by AnimateCanvasOut; Update fades _panel while it holds and clears it once the panel
    /// is nearly transparent.
    /// </summary>
    private bool _animatePanel;
    private Image _panel;

    private Grabber _grabber;

    private GameObject _selectDummyCanvas;

    /// <summary>
    /// Per-stage speeds: EnableDummySelector sets move speed 7 and triples rotation (0.8 to 2.4),
    /// and ChangeDummyToPlayer later sets 1 and 2.
    /// </summary>
    private float _cameraMoveSpeed = 5f;
    private float _cameraRotationSpeed = 0.8f;

    /// <summary>
    /// Set once the selector is being shown, so later camera arrivals in Update don't start
    /// EnableDummySelector again.
    /// </summary>
    private bool _dummySelectorEnabled;
    private bool _dummySelected;

    private GameObject _player;
    [SerializeField] private GameObject _skipSection;
    
    /// <summary>
    /// Read by position at indexes 0 to 5, so the whole sequence needs at least six entries.
    /// </summary>
    public List<IntroSound> Sounds;
    
    
    private void Awake() {
        _camera = GameObject.FindGameObjectWithTag("MainCamera");
        _selectDummyScript = _camera.GetComponent<SelectDummy>();
        // The callback is registered before the script is disabled; enabling it later runs its
        // OnEnable, which gathers the dummies.
        _selectDummyScript.SetSelectedDummyAction(DummySelected);
        _selectDummyScript.enabled = false;
        
        _image = GameObject.FindGameObjectWithTag("Logo").GetComponent<Image>();
        _image.enabled = false;

        _selectDummyCanvas = GameObject.FindGameObjectWithTag("SelectDummyCanvas");
        _selectDummyCanvas.SetActive(false);

        GameState.Instance.Reset();
        
        _skipSection.SetActive(false);
        
        // Subscribed before EnableImage starts the load so the event for that scene is not missed;
        // OnDisable removes the handler.
        SceneManager.sceneLoaded += SceneLoaded;
        // Runs on this object, so the skip's StopAllCoroutines in Update also stops this sequence.
        StartCoroutine(EnableImage());
    }

    private void OnDisable() {
        SceneManager.sceneLoaded -= SceneLoaded;
    }

    /// <summary>
    /// The additive load runs in the background. After two one-second waits the first camera target
    /// is set, but movement waits for the panel fade that AnimateCanvasOut triggers.
    /// </summary>
    private IEnumerator EnableImage() {
        SceneManager.LoadSceneAsync("Demo quaroren", LoadSceneMode.Additive);
        yield return new WaitForSeconds(1f);
        _image.enabled = true;
        SoundManager.Instance.Add(Sounds[0].GetAudioClip(), AudioType.Story);
        // Showing the skip prompt is what enables the skip-key check in Update.
        _skipSection.SetActive(true);
        
        yield return new WaitForSeconds(1f);
        _moveTo = new Vector3(-33.8f, 2.12f, -12.6f);
        _rotation = Quaternion.Euler(new Vector3(11, 1, 0));
        StartCoroutine(AnimateCanvasOut());
    }

    private void SceneLoaded(Scene scene, LoadSceneMode mode) {
        // The handler receives every scene load, so it acts only for the scene requested in
        // EnableImage.
        if (scene.name.Equals("Demo quaroren")) {
            // As the active scene it receives objects created later with Instantiate, such as the
            // player copy in ChangeDummyToPlayer.
            SceneManager.SetActiveScene(scene);
            RegionManager.Instance.GetRegion(Region.Labaratorium).SetActive(true);
            
            _grabber = GameObject.FindGameObjectWithTag("Grabber").GetComponent<Grabber>();
            // The free-look rig stays inactive until BreakGrabber turns it on.
            _gameCamera = FindObjectOfType<BzFreeLookCam>().gameObject;
            _gameCamera.SetActive(false);
            
            _player = GameObject.FindGameObjectWithTag("Player");
            Destroy(_player);
            Player.transform.position = Vector3.zero;
            // Dummy lights stay off until the selector opens.
            foreach (GameObject dummy in GameObject.FindGameObjectsWithTag("Dummy")) {
                dummy.GetComponentInChildren<Light>().enabled = false;
            }
            
            // Update's fade and its skip check both read _panel's alpha.
            _panel = _image.GetComponentInParent<Image>();
        }
    }

    private IEnumerator AnimateCanvasOut() {
        // Starts the fade two seconds before the queued narration ends; with 7 s left, the wait is
        // 5 s.
        yield return new WaitForSeconds(SoundManager.Instance.NarratorTimeLeft() - 2);
        _animatePanel = true;
    }

    /// <summary>
    /// Jumps straight to the selector state: it clears both Update flags, empties the sound queue
    /// and puts the camera directly at the pose EnableDummySelector glides to. After one second the
    /// dummies light up and the selector opens; _dummySelectorEnabled is set so a later camera
    /// arrival can't restart that step.
    /// </summary>
    private IEnumerator SkipIntro() {
        _animatePanel = false;
        _skipSection.SetActive(false);
        
        _moveCamera = false;
        _dummySelectorEnabled = true;

        _panel = _image.GetComponentInParent<Image>();
        _panel.color = Color.Lerp(_panel.color, Color.clear, 1f * Time.deltaTime);
        _panel.GetComponentInParent<Canvas>().enabled = false;

        SoundManager.Instance.EmptyQueue();
        
        _camera.transform.position = new Vector3(-34f, 2.12f, -9.31f);
        _camera.transform.rotation = Quaternion.Euler(new Vector3(15, 0f, 0f));
        
        yield return new WaitForSeconds(1f);
        
        foreach (GameObject dummy in GameObject.FindGameObjectsWithTag("Dummy")) {
            dummy.GetComponentInChildren<Light>().enabled = true;
        }
        
        _selectDummyCanvas.SetActive(true);
        _selectDummyScript.enabled = true;
    }

    /// <summary>
    /// Called by SelectDummy.StartGame with the chosen dummy; picks the matching prefab, records
    /// its type and sends the grabber to that dummy's head spot.
    /// </summary>
    public void DummySelected(GameObject selectedDummy) {
        // Disable selector
        _selectDummyScript.enabled = false;
        _selectDummyCanvas.SetActive(false);

        _dummy = selectedDummy;

        foreach (GameObject dummy in GameObject.FindGameObjectsWithTag("Dummy")) {
            dummy.GetComponentInChildren<Light>().enabled = false;
        }

        // dummyType builds the grab-spot tag below, e.g. a BlueDummy gives "Head-Blue".
        string dummyType = string.Empty;
        
        // Define dummy to player
        if (_dummy.GetComponent<DummySelect>().Type == DummyType.BlackDummy) {
            Player = BlackDummy;
            dummyType = "Black";
            GameState.Instance.Data.DummyType = DummyType.BlackDummy;
        };
        if (_dummy.GetComponent<DummySelect>().Type == DummyType.BlueDummy) {
            Player = BlueDummy;
            dummyType = "Blue";
            GameState.Instance.Data.DummyType = DummyType.BlueDummy;
        }
        if (_dummy.GetComponent<DummySelect>().Type == DummyType.RedDummy) {
            Player = RedDummy;
            dummyType = "Red";
            GameState.Instance.Data.DummyType = DummyType.RedDummy;
        }
        
        SoundManager.Instance.Add(Sounds[3].GetAudioClip(), AudioType.Story);

        GameObject grabSpot = GameObject.FindGameObjectWithTag("Head-" + dummyType);
        
        // Move Head
        _grabber.MoveTowards(grabSpot.transform.TransformPoint(Vector3.zero), true, selectedDummy, ChangeDummyToPlayer);

        // The second target is five units up in the grab spot's local space, with no grab and no
        // callback.
        _grabber.MoveTowards(grabSpot.transform.TransformPoint(new Vector3(0, 5f, 0)), false, null, null);
    }

    /// <summary>
    /// Grabber callback. After seven seconds it hides the dummy and instantiates Player with
    /// movement input off. Two seconds later it parents the ragdolled copy to the grabber at the
    /// dummy's pose, starts a slower camera glide and sends the grabber on with BreakGrabber as the
    /// final callback.
    /// </summary>
    private IEnumerator ChangeDummyToPlayer() {
        yield return new WaitForSeconds(3f);

        yield return new WaitForSeconds(4f);

        _dummy.SetActive(false);

        _player = Instantiate(Player);
        _player.GetComponent<BzThirdPersonControl>().enabled = false;

        // Child index 1 of the instance serves as the orbit pivot, so the prefab's child order
        // matters.
        _gameCamera.GetComponent<BzFreeLookCam>().Pivot = _player.transform.GetChild(1).transform;
        _player.GetComponent<BzThirdPersonControl>().SetCameraTransform(_gameCamera.GetComponentInChildren<Camera>().transform);

        yield return new WaitForSeconds(2f);
        _player.transform.SetParent(_grabber.transform, true);
        // The pose is copied, 0.073 units higher, before DestroyImmediate; _dummy can't be read
        // after that call.
        _player.transform.position = new Vector3(_dummy.transform.position.x, _dummy.transform.position.y + 0.073f, _dummy.transform.position.z);
        _player.transform.rotation = _dummy.transform.rotation;
        DestroyImmediate(_dummy);
        
        BzRagdoll ragdoll = _player.GetComponent<BzRagdoll>();
        ragdoll.IsRagdolled = true;
        
        _player.GetComponent<CapsuleCollider>().enabled = true;
        _player.GetComponent<Animator>().enabled = true;

        _cameraMoveSpeed = 1f;
        _cameraRotationSpeed = 2f;
        
        _moveCamera = true;
        _moveTo = new Vector3(-23.90575f, 1.82f, -13.7f);
        _rotation = Quaternion.Euler(8, 1, 0);
        
        _moveCamera = true;
        _grabber.MoveTowards(new Vector3(-26.14f, 5.56f, -7.5f), false, null, null);
        _grabber.MoveTowards(new Vector3(-26.4f, 1.9f, -4), true, null, BreakGrabber);

        Destroy(GameObject.FindGameObjectWithTag("PlayerLight"));
    }

    /// <summary>
    /// Replaces the carried ragdoll with a character from GameManager.SpawnPlayer at the same pose.
    /// It also activates the free-look rig, queues narration clips 4 and 5, saves the finished
    /// intro and unloads the Intro scene.
    /// </summary>
    private IEnumerator BreakGrabber() {
        _grabber.GetComponent<ParticleSystem>().Play();
        
        yield return new WaitForSeconds(1f);
        
        // Destroy takes effect at the end of the frame, so this transform still gives the old pose
        // copied below.
        Transform playerTransform = _player.transform;
        Destroy(_player);
        _gameCamera.SetActive(true);
        _player = GameManager.Instance.SpawnPlayer(GameState.Instance.Data.DummyType);
        _gameCamera.GetComponent<BzFreeLookCam>().Pivot = _player.transform.GetChild(1).transform;
        
        _player.GetComponent<BzThirdPersonControl>().SetCameraTransform(GameObject.FindGameObjectWithTag("MainCamera").transform);
        
        _player.transform.position = playerTransform.position;
        _player.transform.rotation = playerTransform.rotation;
        
        BzRagdoll ragdoll = _player.GetComponent<BzRagdoll>();
        ragdoll.IsRagdolled = false;
        _player.GetComponent<CapsuleCollider>().enabled = true;
        _player.GetComponent<Animator>().enabled = true;
        
        _player.GetComponent<Rigidbody>().isKinematic = false;

        SoundManager.Instance.Add(Sounds[4].GetAudioClip(), AudioType.Story);
        SoundManager.Instance.Add(Sounds[5].GetAudioClip(), AudioType.Story);

        yield return new WaitForSeconds(0.2f);
        
        // After 0.2 s, child 0 of the rig becomes the camera transform for both the controller and
        // the rig.
        Transform camTransform = _gameCamera.transform.GetChild(0).transform;
        
        _player.GetComponent<BzThirdPersonControl>().SetCameraTransform(camTransform);
        _gameCamera.GetComponent<BzFreeLookCam>().SetCameraTransform(camTransform);

        // Without a ManageLight in the scene this step is skipped.
        ManageLight light = FindObjectOfType<ManageLight>();
        if (light != null) {
            light.InitialisePlayer(_player);
        }
        
        _player.transform.rotation = Quaternion.Euler(Vector3.zero);
        
        // Explaination watches this flag to show its text.
        GameState.Instance.Data.IntroFinished = true;
        GameState.Instance.Save();
        
        SceneManager.UnloadSceneAsync("Intro");
    }

    private void Update() {
        if (_moveCamera) {
            // MoveTowards moves at a constant rate, e.g. 5 units/s at 60 fps is about 0.083 units
            // per frame. The rotation Lerp instead covers a fraction of the remaining angle each
            // frame and slows near the end.
            _camera.transform.position = Vector3.MoveTowards(_camera.transform.position, _moveTo, _cameraMoveSpeed * Time.deltaTime);
            _camera.transform.rotation = Quaternion.Lerp(_camera.transform.rotation, _rotation, _cameraRotationSpeed * Time.deltaTime);

            // Both position (under 0.01) and angle (under 0.1 degrees) must arrive; the first
            // arrival before the selector opens starts EnableDummySelector.
            if (Vector3.Distance(_camera.transform.position, _moveTo) < 0.01f) {
                if (Quaternion.Angle(_camera.transform.rotation, _rotation) < 0.1f) {
                    Debug.Log("Moved Camera to " + _moveTo);
                    _moveCamera = false;

                    if (!_dummySelectorEnabled) {
                        StartCoroutine(EnableDummySelector());
                    }
                }
            }
        }

        if (_animatePanel) {
            // Each frame removes a deltaTime share of the remaining alpha, about 1.7% at 60 fps.
            // Below 0.05 the canvas hides, the camera glide starts and clips 1 and 2 are queued.
            _panel.color = Color.Lerp(_panel.color, Color.clear, 1f * Time.deltaTime);
            if (Math.Abs(_panel.color.a) < 0.05f) {
                _panel.GetComponentInParent<Canvas>().enabled = false;
                _moveCamera = true;
                _animatePanel = false;
                SoundManager.Instance.Add(Sounds[1].GetAudioClip(), AudioType.Story);
                SoundManager.Instance.Add(Sounds[2].GetAudioClip(), AudioType.Story);
            }
        }
        
        if (_skipSection.activeSelf) {
            if (InputManager.Instance.KeyPressed(InputType.Accept)) {
                // A skip is accepted only while the panel is still above 0.4 alpha;
                // StopAllCoroutines also cancels a pending AnimateCanvasOut.
                if (Math.Abs(_panel.color.a) > .4f) {
                    StopAllCoroutines();
                    StartCoroutine(SkipIntro());
                }
            }
        }
    }

    /// <summary>
    /// _dummy is set by DummySelected and used by ChangeDummyToPlayer; _gameCamera is found in
    /// SceneLoaded.
    /// </summary>
    private GameObject _dummy;
    private GameObject _gameCamera;

    /// <summary>
    /// Overwritten by DummySelected with one of the three dummy prefabs below.
    /// </summary>
    public GameObject Player;

    public GameObject BlackDummy;
    public GameObject BlueDummy;
    public GameObject RedDummy;
    
    public GameObject CameraFree;
    
    /// <summary>
    /// Started by Update after the first glide. It waits out the narration, then glides faster to
    /// the selector pose, lights the dummies and enables selection.
    /// </summary>
    private IEnumerator EnableDummySelector() {
        yield return new WaitForSeconds(SoundManager.Instance.NarratorTimeLeft());

        _dummySelectorEnabled = true;
        _moveTo = new Vector3(-34f, 2.12f, -9.31f);
        _rotation = Quaternion.Euler(new Vector3(15, 0f, 0f));
        _cameraMoveSpeed = 7f;
        _cameraRotationSpeed *= 3f;
        _moveCamera = true;

        foreach (GameObject dummy in GameObject.FindGameObjectsWithTag("Dummy")) {
            dummy.GetComponentInChildren<Light>().enabled = true;
        }
        
        _selectDummyScript.enabled = true;
        _selectDummyCanvas.SetActive(true);
    }
}
