/*
 * A button that plays a click sound and switches to CollectionSetsScene. Awake caches the Button
 * so that Start can attach the click handler when AutoChestSceneOnClick is set; otherwise
 * GoToCollectionSetsScene has to be called some other way.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionSetsButton : MonoBehaviour
{

    Button ThisButton;

    public bool AutoChestSceneOnClick = true;

    void Awake()
    {
        ThisButton = gameObject.GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        if (AutoChestSceneOnClick)
        {
            ThisButton.onClick.AddListener(() => GoToCollectionSetsScene());
        }
    }

    public void GoToCollectionSetsScene()
    {
        AudioUIManager.Instance.ButtonClick();
        WELRITECSceneManager.Instance.SwitchScene("CollectionSetsScene");
    }
}
