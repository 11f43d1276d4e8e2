/*
 * On each enable, copies the current creature's name into the Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatureNameText : MonoBehaviour {
    public void OnEnable()
    {
        Text text = GetComponent<Text>();
        text.text = CreaturesManager.Instance.GetCurrentCreatureName();
    }
}
