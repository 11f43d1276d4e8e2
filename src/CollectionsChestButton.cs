/*
 * A chest scene button that pulses and glows while GameManager reports a chest available. OnEnable
 * sets the pulse or idle state and starts a UnityHelpers.Timer coroutine with checkGlow and 0.5
 * seconds. Clicking switches to ChestsScene when AutoChestSceneOnClick is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionsChestButton : MonoBehaviour {

    public Animator Animator;
    public GameObject Glow;

    bool m_Glowing;
    Button ThisButton;

    public bool AutoChestSceneOnClick = true;

	void Awake()
	{
		ThisButton = gameObject.GetComponent<Button>();
	}

	// Use this for initialization
	void Start ()
	{
		if (AutoChestSceneOnClick) 
		{
			ThisButton.onClick.AddListener (() => GoToChestScene ());
		}
			
	}

    /// <summary>
    /// Kept so that OnDestroy can stop the coroutine started in OnEnable.
    /// </summary>
    Coroutine timer;
    void OnEnable()
    {
        if (GameManager.Instance.IsAnyChestAvailable())
        {
            Animator.Play("Pulse");
            Glow.SetActive(true);            
            m_Glowing = true;
        }
        else
        {
            Animator.Play("Idle");
            Glow.SetActive(false);
            m_Glowing = false;
        }
        timer = StartCoroutine(UnityHelpers.Timer(0.5f, checkGlow));
    }

    void checkGlow()
    {
        // Can only turn the glow on; once glowing, the button stays that way until OnEnable runs
        // again.
        if (!m_Glowing)
        {
            if (GameManager.Instance.IsAnyChestAvailable())
            {
                Animator.Play("Pulse");
                Glow.SetActive(true);            
                m_Glowing = true;
            }
        }
    }

	public void GoToChestScene()
	{
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("ChestsScene");
	}

    void OnDestroy()
    {
        StopCoroutine(timer);
    }
	
}
