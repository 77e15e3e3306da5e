/*
 * One-shot trigger: when a Player-tagged collider enters, the clip is queued under its audio type
 * with SoundManager and this object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class Sound : MonoBehaviour
{
    [SerializeField] private AudioClip _clip;
    [SerializeField] private AudioType _type;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            SoundManager.Instance.Add(_clip, _type);
            Destroy(gameObject);
        }
    }
}
