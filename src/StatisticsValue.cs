/*
 * Shows the recorded death count for one death type in its Text, once on Start, and only if
 * statistics state exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsValue : MonoBehaviour {

    [SerializeField] DeathType _type;

    // Use this for initialization
    void Start() {
        if(StatisticsState.Instance != null) {
            GetComponent<Text>().text = StatisticsState.Instance.Data.Deaths[_type].ToString();
        }
        
    }
}
