/*
 * Drives the screen that receives a creature over sound. Start shows the help panel and
 * initializes the Chirp plugin. Listening begins only once initialization succeeds with microphone
 * permission, and a free disk space check follows. The plugin then calls OnChirpReceiving when a
 * transmission begins, which sets m_Receiving and resets the timer that Update uses to grow the
 * progress bar, and OnChirpCompletion when the bytes have arrived. Completion decompresses and
 * decodes the bytes into a CreatureRecipe, fills in a default name, stores the creature, logs
 * analytics and switches scene, while errors and cancel clear m_Receiving so the bar stops
 * advancing.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ChirpSceneController : MonoBehaviour
{
    public ChirpPlugin Chirp;
    public Text ReceivingText;
	public GameObject ProgressBar;
    public GameObject HelpPanel, ChirpPanel;
    public GameObject ChirpCrystal;
    public ErrorModal ErrorModal;

    /// <summary>
    /// Expected length in seconds of one transmission; Update scales the bar so it reaches full
    /// width after this many seconds of receiving.
    /// </summary>
    private static float CHIRP_TIME_LENGTH = 17;
    private static float PROGRESS_BAR_WIDTH = 1800;
    private static float PROGRESS_BAR_HEIGHT = 190;
    /// <summary>
    /// Seconds since OnChirpReceiving last reset it, advanced only while m_Receiving is true.
    /// </summary>
    private float m_CurrentChirpProgress = 0;
    
    private bool m_Receiving = false;

	private void OnEnable()
	{
        ProgressBar.SetActive(false);
        // The collapsed bar is a square with PROGRESS_BAR_HEIGHT on each side.
        ProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(PROGRESS_BAR_HEIGHT, PROGRESS_BAR_HEIGHT);
    }

    private void Update()
    {
        if (m_Receiving)
        {
            ProgressBar.SetActive(true);
            // Width grows linearly from the height to the full width over CHIRP_TIME_LENGTH
            // seconds and then stays capped: after 8.5 s it is 190 + 1610 * 8.5 / 17 = 995, and
            // after 17 s or more it is 1800.
            ProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Min(PROGRESS_BAR_WIDTH, PROGRESS_BAR_HEIGHT + (PROGRESS_BAR_WIDTH - PROGRESS_BAR_HEIGHT) * m_CurrentChirpProgress / CHIRP_TIME_LENGTH), PROGRESS_BAR_HEIGHT);
            // The timer advances after resizing, so the first frame of a transmission draws the
            // collapsed width.
            m_CurrentChirpProgress += Time.deltaTime;
        }
    }

    private void Start()
    {

        HelpPanel.SetActive(true);
        ChirpPanel.SetActive(false);
        ChirpCrystal.SetActive(false);

        ReceivingText.text = LocalizationManager.GetText("ChirpLoading");

        // Listening starts only in OnInitComplete, so the screen shows the loading text until that
        // callback or OnChirpError arrives.
        Chirp.Init(OnInitComplete, OnChirpError);
    }

    public void OnInitComplete()
    {
        // Without microphone permission the screen only shows a message and never starts
        // listening.
        if (!Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            ReceivingText.text = LocalizationManager.GetText("NoMicPermissionText");
        }
        else
        {
            Chirp.StartListening(OnChirpCompletion, OnChirpReceiving);
            ReceivingText.text = LocalizationManager.GetText("ChirpListening");
            // The low disk warning appears when the reported free space is at most 1.1 MB;
            // listening has already started and keeps running.
            AsyncFS.Instance.GetFreeMB((double mb) =>
            {
                if (mb <= 1.1)
                {
                    ErrorModal.Title = "LOWDISKTITLE";
                    ErrorModal.Message = "LowDiskMessage";
                    ErrorModal.gameObject.SetActive(true);
                }
            });
        }
    }

    public void OnChirpCompletion(byte[] bytes)
    {
        m_Receiving = false;
		// Snaps the bar to full width however much time has passed.
		ProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(PROGRESS_BAR_WIDTH, PROGRESS_BAR_HEIGHT);
		Chirp.StopListening();

        try
        {
            // Any exception here, including one thrown for an empty array, lands in the catch
            // below.
            bytes = ChirpZLib.DecompressBytes(bytes);
        }
        catch
        {
            Debug.LogError("Chirp decompression failed.");
            ReceivingText.text = LocalizationManager.GetText("ChirpFailure");
            Chirp.StopListening();
            // Restarting the listener lets the player retry without leaving the screen.
            Chirp.StartListening(OnChirpCompletion, OnChirpReceiving);
            return;
        }
        ReceivingText.text = LocalizationManager.GetText("ChirpArrival");
        CreatureRecipe recipe = new CreatureRecipe(0, 0);
        var reader = new ChirpReader();

        reader.ReadByteBuffer(bytes, recipe);

        if (recipe.Class == (int)FightingClass.Mage)
            recipe.Torso = 1033; // Force default torso for Mystic, since they don't have one

        // A creature sent without a name is called after its element and class: the element's enum
        // name, a space, then the class's display name from ClassEnumToNameDictionary.
        if (recipe.Name == string.Empty)
            recipe.Name = ((ElementClass)recipe.Element).ToString() + " " + ClassEnumToNameDictionary.Instance[(FightingClass)recipe.Class];
        Debug.Log("Creature received and decoded with following parameters:");


        Debug.Log(recipe.Dump());

        // The creature is inserted before the analytics event and before the switch to CYOSScene.
        CreaturesManager.Instance.InsertCreature(recipe, true);

        Analytics.CustomEvent("ChirpCompleted", new System.Collections.Generic.Dictionary<string, object>
        {
            { "userName", DWServices.Instance.Username },
            { "creatorName", PlayerInfo.Instance.CreatorName },
            { "recipe", recipe.GetSerialized() }
        });

        WELRITECSceneManager.Instance.SwitchScene("CYOSScene");
    }

    public void OnChirpReceiving()
    {
        m_Receiving = true;
        m_CurrentChirpProgress = 0;
        ReceivingText.text = LocalizationManager.GetText("ChirpReceiving");

        Analytics.CustomEvent("ChirpStarted", new System.Collections.Generic.Dictionary<string, object>
        {
            { "userName", DWServices.Instance.Username },
            { "creatorName", PlayerInfo.Instance.CreatorName }
        });
    }

    public void OnChirpError(string message)
    {
        m_Receiving = false;
		ProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(PROGRESS_BAR_HEIGHT, PROGRESS_BAR_HEIGHT);
		ProgressBar.SetActive(false);
        Debug.Log("Unity received an error from ChirpSDK: " + message);
        // The check is a case-sensitive substring match on the SDK's message text.
        if (message.Contains("permission"))
            ReceivingText.text = LocalizationManager.GetText("ChirpMicDenied");
        else
            ReceivingText.text = LocalizationManager.GetText("ChirpFailure");
    }

    public void OnCancelClick()
    {
        m_Receiving = false;
        ProgressBar.SetActive(false);
        Chirp.StopListening();
        AudioUIManager.Instance.BackClick();
        WELRITECSceneManager.Instance.SwitchScene("StartScene");
    }

    public void OnHelpClick()
    {
        AudioUIManager.Instance.ButtonClick();
        // The help panel and the listening panel with its crystal are shown alternately, and Start
        // opens on help.
        HelpPanel.SetActive(true);
        ChirpPanel.SetActive(false);
        ChirpCrystal.SetActive(false);
    }

    public void OnHelpExitClick()
    {
        AudioUIManager.Instance.BackClick();
        HelpPanel.SetActive(false);
        ChirpPanel.SetActive(true);
        ChirpCrystal.SetActive(true);
    }

}
