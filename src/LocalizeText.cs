/*
 * At Start, swaps a Text's authored content for its translation, using that content as the lookup
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeText : MonoBehaviour
{

    #region Members

    Text textComponent;

    #endregion

    #region Mono

    void Start()
    {
        textComponent = GetComponent<Text>();
        textComponent.text = LocalizationManager.GetText(textComponent.text);
    }

    #endregion

}
