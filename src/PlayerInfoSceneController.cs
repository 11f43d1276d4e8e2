/*
 * Drives the screen where the player enters or changes their creator name. Start loads the saved
 * name and disables both buttons when there is none. LanguageManager replaces disallowed
 * characters when editing ends. Saving sends the name to the content filter, then stores it in
 * PlayerInfo and switches scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoSceneController : MonoBehaviour
{
    public InputField NameField;
    public Button BackButton;
    public Button SaveButton;
    public Text Subtitle;
    public Canvas Throbber;
    public Canvas ErrorModal;

    private bool m_MissingNameAtStart;

    public string MessageForNewName = "Add Your Name";
    public string MessageForUpdateName = "Change Your Name?";

    public string TitleForBadName = "Cannot Use User Name";
    public string MessageForBadName = "Bad User Name Message";

    public string TitleForBadRequest = "Cannot Reach Server";
    public string MessageForBadRequest = "Cannot Change Your Name Now";

    // Use this for initialization
    void Start()
    {
        // Captured once here; SaveButtonSuccess later uses it to pick the next scene even if a
        // name has been typed since.
        m_MissingNameAtStart = string.IsNullOrEmpty(PlayerInfo.Instance.CreatorName);
        var nameText = !m_MissingNameAtStart ? PlayerInfo.Instance.CreatorName : string.Empty;
        NameField.text = nameText;
        // With no saved name both buttons start disabled, so a first-time player cannot leave
        // without entering one; typing re-enables Save, but Back stays off.
        BackButton.interactable = SaveButton.interactable = !m_MissingNameAtStart;
        Subtitle.text = !m_MissingNameAtStart ? LocalizationManager.GetText(MessageForUpdateName) : LocalizationManager.GetText(MessageForNewName);

        NameField.onEndEdit.AddListener(NameValueEndEdit);
    }

    public void SaveButtonClicked()
    {
        AudioUIManager.Instance.ButtonClick();
        Throbber.gameObject.SetActive(true);
        ErrorModal em = ErrorModal.GetComponent<ErrorModal>();

        CSServices.Instance.FilterContent( NameField.text, (RESTStatus statusA, CSServices.FilterResult filterA) => {
            if (statusA.IsSuccess)
            {
                // The name passes only if the filter's replacement is identical to what was typed;
                // any change, even in casing, counts as rejected.
                if (filterA.replacement == NameField.text )
                {
                    Throbber.gameObject.SetActive(false);
                    SaveButtonSuccess();
                }
                else
                {
                    Throbber.gameObject.SetActive(false);
                    em.Title = LocalizationManager.GetText(TitleForBadName);
                    em.Message = LocalizationManager.GetText(MessageForBadName);
                    em.gameObject.SetActive(true);
                }
            }
            else
            {
                Throbber.gameObject.SetActive(false);

                // An error response from the filter is treated as success.
                SaveButtonSuccess();
            }
        });
    }

    public void SaveButtonSuccess()
    {
        PlayerInfo.Instance.CreatorName = NameField.text;
        PlayerInfo.Instance.Save();
        // First-time players go on to StartScene; those editing an existing name return to
        // SettingsScene.
        WELRITECSceneManager.Instance.SwitchScene(!m_MissingNameAtStart ? "SettingsScene" : "StartScene");

    }


    public void BackButtonClicked()
    {
        AudioUIManager.Instance.BackClick();
        WELRITECSceneManager.Instance.SwitchScene("SettingsScene");
    }

    public void NameValueChanged(string name)
    {
        SaveButton.interactable = !string.IsNullOrEmpty(name);
    }

    /// <summary>
    /// The argument is ignored and the field is read directly. After disallowed characters are
    /// replaced, the Save button is re-evaluated, so a name filtered down to empty disables it.
    /// </summary>
    public void NameValueEndEdit(string dummy)
    {
        string fixedName = LanguageManager.Instance.FilterCharacters( NameField.text );
        if ( fixedName != NameField.text )
        {
            NameField.text = fixedName;
            ErrorModal em = ErrorModal.GetComponent<ErrorModal>();
            em.Title = LocalizationManager.GetText("IllegalCharactersChangedTitle");
            em.Message = LocalizationManager.GetText("IllegalCharactersChangedMessage");
            em.gameObject.SetActive(true);
        }
        SaveButton.interactable = !string.IsNullOrEmpty(NameField.text);
    }
}
