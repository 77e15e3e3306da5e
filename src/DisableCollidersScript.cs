/*
 * Tags a scene object with the Region it belongs to; RegionManager collects these markers and
 * shows or hides their objects.
 */
using UnityEngine;

public class DisableCollidersScript : MonoBehaviour
{
    public Region region;
}
