/*
 * Drives a UI Image's fill from the player's horizontal speed ratio once InitialisePlayer supplies
 * a player. Lerping from (0,0) to (1,0) and taking x clamps the ratio to 0..1, so a ratio of 0.4
 * fills 40%.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManageLight : MonoBehaviour
{
    GameObject Target;
    Rigidbody targetRb;
    Image _light;
    WelnoLio.RagdollTemplate.Scripts.Charachter.BzThirdPersonRigid playerScript;

    public void Awake()
    {
        _light = GetComponent<Image>();
    }

    void Update()
    {
        if (Target != null)
        {
            _light.fillAmount = Vector2.Lerp(Vector2.zero, new Vector2(1, 0), playerScript.GetRatioMaximumHorizontalVelocity()).x;
        }
    }

    public void InitialisePlayer(GameObject player)
    {
        Target = player;
        targetRb = Target.GetComponent<Rigidbody>();
        playerScript = Target.GetComponent<WelnoLio.RagdollTemplate.Scripts.Charachter.BzThirdPersonRigid>();
    }
}
