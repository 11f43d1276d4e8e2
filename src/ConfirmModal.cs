/*
 * A confirm-or-cancel dialog whose title, message and button labels come from public strings
 * copied to its text objects each time it is enabled. It finds those texts by fixed child paths on
 * Awake. When shown it moves itself to the end of its parent's children so it draws over its
 * siblings, and it hides itself before raising OnConfirm or OnCancel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfirmModal : MonoBehaviour {

    public UnityEvent OnConfirm;
    public UnityEvent OnCancel;

    public string Title = "ARE YOU SURE?";
    public string Message = "Please Confirm Your Choice.";
    public string Confirm = "OK";
    public string Cancel = "Cancel";

    private Text _txtTitle;
    private Text _txtMessage;
    private Text _txtCancelLabel;
    private Text _txtConfirmLabel;

    private void Awake()
    {
        _txtMessage = this.gameObject.transform.Find("Container/MessagePanel/GoldTrimPanel/ModalDialogText").gameObject.GetComponent<Text>();
        _txtTitle = this.gameObject.transform.Find("Container/ModalTitleText").gameObject.GetComponent<Text>();
        _txtConfirmLabel = this.gameObject.transform.Find("Container/OKButtonPanel/ButtonText").gameObject.GetComponent<Text>();
        _txtCancelLabel = this.gameObject.transform.Find("Container/CancelButtonPanel/ButtonText").gameObject.GetComponent<Text>(); 
    }

    /// <summary>
    /// Because the copy happens here, the strings must be set before the object is activated;
    /// changes made while it is open don't show.
    /// </summary>
    private void OnEnable()
    {
        _txtTitle.text = Title;
        _txtMessage.text = Message;
        _txtConfirmLabel.text = Confirm;
        _txtCancelLabel.text = Cancel;        

        this.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Hidden before invoking, so a listener can show the dialog again without it being turned off
    /// afterwards.
    /// </summary>
    public void OnConfirmClick()
    {
        this.gameObject.SetActive(false);
        OnConfirm.Invoke();
    }

    public void OnCancelClick()
    {
        this.gameObject.SetActive(false);
        OnCancel.Invoke();
    }
}
