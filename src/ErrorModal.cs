/*
 * A single-button error dialog. Each time it is enabled, its public title, message and label
 * strings are written to child texts found by fixed paths, and it moves to the end of its siblings
 * to draw on top. Confirming plays a click sound, hides the dialog and then raises OnConfirm.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ErrorModal : MonoBehaviour {

    public UnityEvent OnConfirm;
    public string Title = "OH NO!";
    public string Message = "A bad thing has happened.";
    public string Confirm = "OK";

    private Text _txtTitle;
    private Text _txtMessage;
    private Text _txtConfirmLabel;

    private void Awake()
    {
        _txtMessage = this.gameObject.transform.Find("Container/MessagePanel/GoldTrimPanel/ModalDialogText").gameObject.GetComponent<Text>();
        _txtTitle = this.gameObject.transform.Find("Container/ModalTitleText").gameObject.GetComponent<Text>();
        _txtConfirmLabel = this.gameObject.transform.Find("Container/OKButtonPanel/ButtonText").gameObject.GetComponent<Text>();
    }

    private void OnEnable()
    {
        _txtTitle.text = Title;
        _txtMessage.text = Message;
        _txtConfirmLabel.text = Confirm;

        this.transform.SetAsLastSibling();
    }

    public void OnConfirmClick()
    {
        AudioUIManager.Instance.ButtonClick();
        this.gameObject.SetActive(false);
        OnConfirm.Invoke();
    }
	
}
