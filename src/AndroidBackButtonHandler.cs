/*
 * When the Escape key, the Android back button, goes down, presses the Button on the same object,
 * but only while that button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButtonHandler : MonoBehaviour {
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Button button = this.GetComponent<Button>();

            if (button.interactable)
            {
                button.onClick.Invoke();
            }
        }
    }
}
