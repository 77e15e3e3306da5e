/*
 * Data holder for one grabber move: target Location, Grab flag and an optional coroutine factory
 * like the callbacks AnimationHandler passes.
 */
using System;
using System.Collections;
using UnityEngine;

public class GrabberMoveTask {
    public Vector3 Location;
    public bool Grab;
    public Func<IEnumerator> Action;

    public GrabberMoveTask(Vector3 l, bool g, Func<IEnumerator> action = null) {
        Location = l;
        Grab = g;
        Action = action;
    }
}
