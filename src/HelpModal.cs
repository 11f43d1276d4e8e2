/*
 * A one-button help dialog that shows localized title, content and label text and runs a stored
 * callback on OK. Calling Show again replaces the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HelpModal : MonoBehaviour {

    public Text TitleText;
    public Text ContentText;
    public Text ButtonLabelText;
    private UnityAction _onOk;

    public void Show(string title, string content, UnityAction onOk, string buttonlabel = "Ok, got it.")
    {
        TitleText.text = LocalizationManager.GetText(title);
        ContentText.text = LocalizationManager.GetText(content);
        ButtonLabelText.text = LocalizationManager.GetText(buttonlabel);
        _onOk = onOk;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// The callback is taken and cleared, and the dialog hidden, before the callback is called. A
    /// callback that calls Show therefore reopens the dialog with a new callback that is neither
    /// wiped nor hidden.
    /// </summary>
    public void onOkClicked()
    {
        var cb = _onOk;

        AudioUIManager.Instance.ButtonClick();
        _onOk = null;
        this.gameObject.SetActive(false);
        if (cb != null)
        {
            cb();
        }
    }
}
