/*
 * On Start, upper-cases the sibling Text's content, uses that as a localization key and shows the
 * looked-up result.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ToUpperCase : MonoBehaviour
{

    Text textComponent;
    // Use this for initialization
    void Start()
    {
        textComponent = GetComponent<Text>();
        textComponent.text = LocalizationManager.GetText(textComponent.text.ToUpper());
    }


}
