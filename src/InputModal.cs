/*
 * A text-entry dialog that fills its title, message, button labels and input from public fields
 * each time it is enabled, and hides itself when either button is clicked. Confirm stores the
 * typed text in Text before raising OnReceivedText with it, so reopening shows the last confirmed
 * entry. Cancel raises OnCancel and keeps the previous text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


   public class InputModal : MonoBehaviour {
        public string Title = "ENTER A THING";
        public string Message = "Please Put Text.";
        public string Confirm = "OK";
        public string Cancel = "Cancel";
        public string Text = string.Empty;
           
        [Serializable]
        public class ReceivedText : UnityEvent<string> { }

        [SerializeField]
        public ReceivedText OnReceivedText;
        public UnityEvent OnCancel;


        private Text _txtTitle;
        private Text _txtMessage;
        private Text _txtCancelLabel;
        private Text _txtConfirmLabel;
        private InputField _ifInput;

        private void Awake()
        {
            // These child paths must match the dialog's hierarchy; a missing child makes Find
            // return null, and this line then throws.
            _txtMessage = gameObject.transform.Find("Container/MessagePanel/GoldTrimPanel/ModalDialogText").gameObject.GetComponent<Text>();
            _txtTitle = gameObject.transform.Find("Container/ModalTitleText").gameObject.GetComponent<Text>();
            _txtConfirmLabel = gameObject.transform.Find("Container/OKButtonPanel/ButtonText").gameObject.GetComponent<Text>();
            _txtCancelLabel = gameObject.transform.Find("Container/CancelButtonPanel/ButtonText").gameObject.GetComponent<Text>();
            _ifInput = gameObject.transform.Find("Container/MessagePanel/InputField").gameObject.GetComponent<InputField>();
        }

        private void OnEnable()
        {
            _txtTitle.text = this.Title;
            _txtMessage.text = this.Message;
            _txtConfirmLabel.text = this.Confirm;
            _txtCancelLabel.text = this.Cancel;
            _ifInput.text = this.Text;
            // Moving the dialog to the last sibling draws it above the other children of the same
            // parent.
            transform.SetAsLastSibling();
        }

        public void OnConfirmClick()
        {
            // The dialog is hidden before the event fires, so if a listener reopens it, OnEnable
            // runs again and refreshes the labels.
            gameObject.SetActive(false);
            this.Text = _ifInput.text;
            Debug.Log("Invoking w/ '" + Text + "'");
            OnReceivedText.Invoke(Text);
		}

        public void OnCancelClick() {
            gameObject.SetActive(false);
            OnCancel.Invoke();
        }
   }
