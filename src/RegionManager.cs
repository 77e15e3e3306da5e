/*
 * Controls which level regions are active. Awake collects every DisableCollidersScript marker and
 * hides each one except the marker for the saved checkpoint; with no GameState it hides them all.
 * UpdateRegionLoadings then switches regions on or off by name around the region just reached. The
 * End region also opens the end panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RegionManager : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake; FindObjectsOfType returns only active objects, so a marker that is inactive
    /// at load is never listed and never toggled.
    /// </summary>
    [HideInInspector]
    public List<DisableCollidersScript> regions;
    static Action<DisableCollidersScript> dc;

    public static RegionManager Instance { get; private set; }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        // Holding the markers in this list lets hidden regions be turned on again later, since a
        // name search would not find inactive objects.
        regions = new List<DisableCollidersScript>(FindObjectsOfType<DisableCollidersScript>());
        regions.ForEach(x =>
        {
            if (GameState.Instance != null)
            {
                // With checkpoint Nature, only the Nature marker stays active. If no marker
                // carries the checkpoint's region, every region starts hidden.
                if (GameState.Instance.Data.Checkpoint != x.region)
                {
                    x.gameObject.SetActive(false);
                }
            }
            else
            {
                x.gameObject.SetActive(false);
            }
        });
    }

    public GameObject GetRegion(Region region)
    {
        // First throws when no marker has the region, so each region named in UpdateRegionLoadings
        // needs a marker; among duplicates only the first is used.
        return regions.First(x => x.region == region).gameObject;
    }

    public void UpdateRegionLoadings(Region region)
    {
        // Each case sets only the regions it names, and all others keep their current state. For
        // example, MountainStart turns MountainStart, Nature and MountainTop on, turns
        // Labaratorium off, and leaves MountainEnd as it was.
        switch (region)
        {
            case Region.Labaratorium:
                GetRegion(Region.Labaratorium).SetActive(true);
                GetRegion(Region.Nature).SetActive(true);
                break;
            case Region.Nature:
                GetRegion(Region.Nature).SetActive(true);
                GetRegion(Region.Labaratorium).SetActive(true);
                GetRegion(Region.MountainStart).SetActive(true);                
                break;
            case Region.NatureHalfway:
                GetRegion(Region.MountainStart).SetActive(true);
                GetRegion(Region.Nature).SetActive(true);
                GetRegion(Region.Labaratorium).SetActive(true);
                GetRegion(Region.MountainTop).SetActive(false);
                break;
            case Region.MountainStart:
                GetRegion(Region.MountainStart).SetActive(true);
                GetRegion(Region.Nature).SetActive(true);
                GetRegion(Region.MountainTop).SetActive(true);
                GetRegion(Region.Labaratorium).SetActive(false);
                break;
            case Region.MountainHalfway:
                GetRegion(Region.MountainStart).SetActive(true);
                GetRegion(Region.Nature).SetActive(false);
                GetRegion(Region.MountainTop).SetActive(true);                
                GetRegion(Region.Labaratorium).SetActive(false);
                break;
            case Region.MountainTop:
                GetRegion(Region.MountainTop).SetActive(true);
                GetRegion(Region.MountainStart).SetActive(true);
                GetRegion(Region.MountainEnd).SetActive(true);     
                GetRegion(Region.Nature).SetActive(false);
                break;
            case Region.MountainEnd:
                GetRegion(Region.MountainEnd).SetActive(true);
                GetRegion(Region.MountainTop).SetActive(true);
                GetRegion(Region.Labaratorium).SetActive(true);
                GetRegion(Region.MountainStart).SetActive(false);
                break;
            case Region.MountainDown:
                GetRegion(Region.MountainEnd).SetActive(true);
                GetRegion(Region.MountainTop).SetActive(true);
                GetRegion(Region.Labaratorium).SetActive(true);
                GetRegion(Region.MountainStart).SetActive(false);
                break;
            case Region.End:
                GetRegion(Region.MountainEnd).SetActive(true);
                GetRegion(Region.MountainTop).SetActive(true);
                GetRegion(Region.MountainStart).SetActive(false);
                // The regions are set first, and then the end panel opens, which stops time.
                BetaEndScript betaEnd = FindObjectOfType(typeof(BetaEndScript)) as BetaEndScript;
                if (betaEnd != null)
                {
                    betaEnd.ActiveBetaEndPanel();
                }
                else
                {
                    Debug.Log("brokopondo");
                }
                break;
            // Region values with no case of their own turn on all five main regions.
            default:
                GetRegion(Region.Nature).SetActive(true);
                GetRegion(Region.MountainEnd).SetActive(true);
                GetRegion(Region.MountainTop).SetActive(true);
                GetRegion(Region.MountainStart).SetActive(true);
                GetRegion(Region.Labaratorium).SetActive(true);
                break;
        }
    }
}
