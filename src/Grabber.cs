/*
 * Moves a grabber object through a queue of target positions and plays open and close animations
 * at them. MoveTowards queues a single release stop, or for a grab, a first stop offset from the
 * target followed by the target itself. Each frame, Update moves toward the front task. On arrival
 * it opens for a grab task, or for a release task it closes, hands over the remembered dummy and
 * pauses movement for three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grabber : MonoBehaviour
{

   
    public float GrabberSpeed = 3f;
    public Vector3 OffsetToDummy;
    private Animator _animator;
    private const string GRABBER_OPEN = "GrabberOpen";
    private const string GRABBER_CLOSE = "GrabberClose";
    /// <summary>
    /// Tracks the animator state, so a grab task only opens a closed grabber and a release task
    /// only closes an open one; a task that does neither is still dequeued.
    /// </summary>
    private bool _grabberOpen;
    public bool CanMove = true;
    private GameObject _dummy;

    public Queue<GrabberMoveTask> _moveLocations;

    private void OnEnable()
    {
        _animator = GetComponent<Animator>();
        _moveLocations = new Queue<GrabberMoveTask>();
        CanMove = true;
    }

    private void Update()
    {
        if (_moveLocations.Count > 0 && CanMove)
        {
            GrabberMoveTask task = _moveLocations.Peek();
            transform.position = Vector3.MoveTowards(transform.position, task.Location, GrabberSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, task.Location) < 0.01f)
            {
                if (task.Grab && !_grabberOpen)
                {
                    _grabberOpen = true;
                    _animator.Play(GRABBER_OPEN);
                    if (task.Action != null)
                    {
                        StartCoroutine(task.Action());
                    }
                }
                else if (!task.Grab && _grabberOpen)
                {
                    _grabberOpen = false;
                    _animator.Play(GRABBER_CLOSE);
                    CanMove = false;
                    if (_dummy != null)
                    {
                        StartCoroutine(_dummy.GetComponent<NonPlayerDummy>().ToGrabber(this));
                    }
                    StartCoroutine(ResetCanMove());
                }
                _moveLocations.Dequeue();
            }
        }
    }

    /**Lets the grabber move again after a short pause*/
    private IEnumerator ResetCanMove()
    {
        yield return new WaitForSeconds(3);
        CanMove = true;
    }
    
    public void MoveTowards(Vector3 moveTo, bool grab, GameObject dummy = null, Func<IEnumerator> action = null)
    {
        if (grab)
        {
            _moveLocations.Enqueue(new GrabberMoveTask((moveTo + OffsetToDummy), true, action));
            // Only one dummy is remembered, so a second grab queued before the first release
            // replaces it.
            _dummy = dummy;
        }
        _moveLocations.Enqueue(new GrabberMoveTask(moveTo, false, null));
    }
}
