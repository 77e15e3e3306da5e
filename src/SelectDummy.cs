/*
 * Selection runs from OnEnable to StartGame: OnEnable collects Dummy-tagged objects sorted by x
 * and highlights the first. Update lets a mouse click on a dummy or any of its children, or the
 * horizontal axis, move the highlight, and Accept passes the highlighted dummy to the action set
 * through SetSelectedDummyAction. For editable dummies the Edit key opens MouseWarning; Accept
 * there loads the CharacterCreation scene, and selection pauses until that scene unloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelnoLio.RagdollTemplate.Scripts.Charachter;
using WelnoLio.RagdollTemplate.Scripts.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using AudioType = UnityEngine.AudioType;

/// <summary>
/// Class for selecting the different dummies
/// Shows an edit notification depending on whether the dummy can be edited or not.
/// </summary>
public class SelectDummy : MonoBehaviour {
    private List<GameObject> _selectableDummies;
    private GameObject _selectedDummy;
    /// <summary>
    /// Kept in step with _selectedDummy by SelectADummy, so axis steps also start from a mouse
    /// pick.
    /// </summary>
    private int selectedDummyIndex;

    public GameObject EditNotification;
    public GameObject MouseWarning;

    /// <summary>
    /// Cleared after each axis step and restored 0.25 s later, so a held axis steps at most four
    /// times a second.
    /// </summary>
    private bool enableSideScroll;

    /// <summary>
    /// False while the CharacterCreation scene is open; Update returns early then.
    /// </summary>
    private bool _canSelect;

    private Action<GameObject> _dummySelectedAction;

    private void OnEnable() {
        MouseWarning.SetActive(false);
        // Sorted by world x so index order runs from lowest to highest x; at least one Dummy must
        // exist for index 0 below.
        _selectableDummies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Dummy").OrderBy(d => d.transform.position.x));
        enableSideScroll = true;
        EditNotification.SetActive(false);
        SelectADummy(_selectableDummies[0].transform);
        _canSelect = true;
    }

    public void SetSelectedDummyAction(Action<GameObject> action) {
        _dummySelectedAction = action;
    }

    /// <summary>
    /// Selects a chosen dummy.
    /// Loops all dummies to turn off their lights and remember the index of the selected one.
    /// Checks if the selected object can be edited or not and re-renders the UI accordingly.
    /// </summary>
    public void SelectADummy(Transform dummy)
    {
        // The chosen light is fetched first, the loop turns all listed lights off, and then this
        // one comes back on, leaving only the chosen dummy lit.
        var lightness = dummy.gameObject.GetComponentInChildren<Light>();
        
        EditNotification.SetActive(dummy.gameObject.GetComponent<NonPlayerDummy>().Editable);
        _selectedDummy = dummy.gameObject;

        int i = 0;
        
        foreach (GameObject dum in _selectableDummies)
        {
            dum.GetComponentInChildren<Light>().enabled = false;
            if (dum == dummy.gameObject) {
                selectedDummyIndex = i;
            }
            i++;
        }

        lightness.enabled = true;
    }
    
    /// <summary>
    /// Checks ancestors only, not checkObject itself, and returns the nearest tagged one, or null
    /// at the root; Update tests the hit object itself first.
    /// </summary>
    Transform HasParentOfTag(string tag, Transform checkObject)
    {
        while(checkObject.parent != null)
        {
            var parent = checkObject.parent;
            if (parent.CompareTag(tag))
            {
                return parent;
            }
            checkObject = checkObject.parent;
        }
        return null;
    }

    private void Update() {
        if (!_canSelect) return;

        // While the warning shows, Accept opens character creation instead of starting the game.
        if(!MouseWarning.activeSelf) {
            if (Input.GetMouseButtonDown(0)) {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) {
                    var target = hit.transform;
                    if(hit.transform.tag.Equals("Dummy"))
                    {
                        SelectADummy(hit.transform);
                    }
                    else
                    {
                        var testTrans = HasParentOfTag("Dummy", target);
                        if (testTrans != null)
                        {
                            SelectADummy(testTrans.transform);
                        }
                    }
                }
            }

            if (InputManager.Instance.KeyPressed(InputType.Accept)) {
                StartGame();
            }

            // controller logica
            if (enableSideScroll && InputManager.Instance.GetAxis(InputType.Horizontal, false) != 0) {
                // Wraps at both ends: with three dummies, a step left from 0 goes to 2 and a step
                // right from 2 goes to 0.
                int sign = (int)Mathf.Round(InputManager.Instance.GetAxis(InputType.Horizontal, true));
                selectedDummyIndex += sign;
                if (selectedDummyIndex < 0)
                    selectedDummyIndex = _selectableDummies.Count - 1;
                if (selectedDummyIndex > _selectableDummies.Count - 1)
                    selectedDummyIndex = 0;

                SelectADummy(_selectableDummies[selectedDummyIndex].transform);
                enableSideScroll = false;
                StartCoroutine(enableSideScrollAfterSeconds(.25f));
            }
        }
        else {
            if (InputManager.Instance.KeyPressed(InputType.Cancel)) {
                closeWarning();
            }
            else if (InputManager.Instance.KeyPressed(InputType.Accept)) {
                CharacterCreation();
            }
        }

        // Edit is checked whether or not the warning is showing, and only for editable dummies.
        if (InputManager.Instance.KeyPressed(InputType.Edit) && _selectedDummy.GetComponent<NonPlayerDummy>().Editable) {
            MouseWarning.SetActive(true);
        }
    }

    /// <summary>
    /// Changes the scene to the character creation stage.
    /// </summary>
    public void CharacterCreation()
    {
        // Loaded additively so the selector scene stays loaded underneath.
        SceneManager.LoadSceneAsync("CharacterCreation", LoadSceneMode.Additive);
        // Added on every entry; SceneUnloaded removes it when the CharacterCreation scene unloads.
        SceneManager.sceneUnloaded += SceneUnloaded;
        closeWarning();
        _canSelect = false;
    }

    private void SceneUnloaded(Scene scene) {
        if (scene.name.Equals("CharacterCreation")) {
            SceneManager.sceneUnloaded -= SceneUnloaded;
            _canSelect = true;
        }
    }

    /// <summary>
    /// Closes the warning popup.
    /// </summary>
    public void closeWarning()
    {
        MouseWarning.SetActive(false);
    }



    /// <summary>
    /// Go in to the level.
    /// </summary>
    public void StartGame() {
        // StopAllCoroutines can cancel a pending scroll re-enable; OnEnable sets enableSideScroll
        // back to true on the next activation.
        DummyState.Instance.SetData(_selectedDummy.GetComponent<DummySelect>().Data);
        StopAllCoroutines();
        _dummySelectedAction.Invoke(_selectedDummy);
    }

    IEnumerator enableSideScrollAfterSeconds(float seconds) {
        yield return new WaitForSeconds(seconds);
        enableSideScroll = true;
    }
}
