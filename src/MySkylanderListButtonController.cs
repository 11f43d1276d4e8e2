/*
 * Drives one saved-character button in a list: it shows the name, element and class icons and a
 * snapshot image, and turns raw pointer events into either a click or a long press. OnPointerDown
 * records the press time and tints the sub-images. Update fires the long press once
 * LONGPRESSSECONDS of unscaled time pass, while OnPointerUp fires a click if the press was not
 * already ended or turned into a drag. Both paths end in setUIState(false), which resets the press
 * time and tint so each press yields at most one action. Textures and sprites made for the
 * snapshot are kept in a dictionary and destroyed with the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.IO;

/**
 * This component handles the initialization of a button on the
 * My Skylander's screen with the relevant data passed in from
 * one of the containers that store your Skylanders. Additionally,
 * it will handle changing colors when the button is selected, 
 * and giving callback methods to do these things. It will handle 
 * the displaying of the delete/exit buttons for deleting a 
 * Skylander.
 */

public class MySkylanderListButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    //length of time, in seconds, to have the button pressed before
    //the long press action invoked.
    private const float LONGPRESSSECONDS = 0.8f;

    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //what actions to do on a long press on this button
    public UnityEvent OnLongPress;

    //t0 do on a click on this button
    public UnityEvent OnClick;

    public Text creatureNameText; //the text reference for the button
    public Image elementIconImage; //the element icon image reference for the button
    public Image fightingClassIconImage; //the fighting class icon image reference for the button
    /// <summary>
    /// Filled in Start with the child images that get tinted on press.
    /// </summary>
    private List<Image> SubImages; //list of all subimages of button
    public Color PressedColor = new Color(0.7843f, 0.7843f, 0.7843f, 1.0f); //the color that the button changes to when pressed
    public GameObject DeleteModePanel; //the parent panel of the confirm and exit panels
    public GameObject ConfirmDeletePanel; //the panel with the "Select Me to Delete" text
    private bool selected = false; //is this item selected (confirmed) or not
    private bool ispressed;  //is the background of the button pressed or not.

    public GameObject creatureImage;
    public int textureWidth = 512;
    public int textureHeight = 512;
    public int imageWidth = 370;
    public int imageHeight = 370;
    /// <summary>
    /// Each texture loaded for the snapshot maps to the sprite built on it. A pair is added on
    /// every successful load, so earlier pairs stay until OnDestroy destroys them all.
    /// </summary>
    private Dictionary<Texture2D, Sprite> pictures = new Dictionary<Texture2D, Sprite>();


    //! This gets/sets whether this button is selected to be deleted or not.
    public bool Selected
    {
        get
        {
            return selected;
        }
        set
        {
            selected = value;
            // The confirm panel is toggled together with the flag, so both match whenever they are
            // set through this property.
            ConfirmDeletePanel.SetActive(value);
        }
    }


     //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
     //when this button was pressed down.
     
    private float pressedat = Mathf.Infinity;

    /**
     * Overrides the MonoBehaviour's Start-method to
     * initialize the requisite private variables.
     */
    public void Start()
    {
        SubImages = new List<Image>();

        // Only the first child's subtree is searched.
        Image[] allSubImages = transform.GetChild(0).GetComponentsInChildren<Image>();
        for (int i = 0; i < allSubImages.Length; i++)
        {
            // Images missing a material or a sprite are left out and keep their colour when
            // pressed.
            if (allSubImages[i].material != null && allSubImages[i].sprite != null)
                SubImages.Add(allSubImages[i]);
        }
    }  

    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //where we will check if the LONGPRESSSECONDS has passed,
    //for this button.
    public void Update()
    {
        //check if time is past the needed time
        if (Time.unscaledTime - pressedat >= LONGPRESSSECONDS)
        {
            ProcessOnLongPress();
        }
    }




    /**
     * This method will be called when the delete button is pressed.
     * It handles changing the panel visibility to prep for deletion.
     */
    public void EnterDeleteMode()
    {
        // Clearing the selection first hides the confirm panel, so delete mode opens with nothing
        // chosen.
        Selected = false;
        DeleteModePanel.SetActive(true);
    }



    /**
     * This method will be called when the exit button is called.
     * It will return the panel to its original visibility state.
     */
    public void ExitDeleteMode()
    {
        DeleteModePanel.SetActive(false);
    }



    /**
     * This method will be called to set the data in this button to
     * the relevant things from the Skylander.
     * (Has nothing to deal with the delete and exit functionality)
     * 
     * @param creatureName to name on the button
     */
    public void SetCreatureData(string creatureName)
    {
        this.creatureNameText.text = creatureName;
    }


    //sets the callbackAction for the Click down and up on the button.
    public void SetOnButtonClickCallBack(UnityAction callBackAction)
    {
        // Removing first leaves a single callback, so setting up a reused button again does not
        // stack handlers; the long-press setter below works the same way.
        this.OnClick.RemoveAllListeners();
        this.OnClick.AddListener(callBackAction);
    }




    /**
     * This method will be called to set the action to be done when
     * on a longpress on the button.
     * 
     * Note: Because the button background is the controlling raycast target,
     *        the clicks on the rest of the button will also be tracked as
     *       clicks on the background.
     */
    public void SetOnLongPressCallBack(UnityAction callBackAction)
    {
        this.OnLongPress.RemoveAllListeners();
        this.OnLongPress.AddListener(callBackAction);
    }



    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //indicates the up/down in 1 place & changes the color if necessary.
    //This method will do the cosmetic aspects of pressing the button


    /**
     * Handles the state of the background of the button, mostly its color, and the
     * pressedness or unpressedness of the Skylander.
     * @param active if the button is being pressed or not
     */
    private void setUIState(bool active)
    {
        // ispressed lets OnPointerUp tell a press still in progress from one already ended by a
        // long press or a pointer exit.
        ispressed = active;
        if (active)
        {
            pressedat = Time.unscaledTime;
            foreach (Image subImage in SubImages)
            {
                subImage.color = PressedColor;
            }
        }
        else
        {
            pressedat = Mathf.Infinity;
            Color WHITE = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            foreach (Image subImage in SubImages)
            {
                subImage.color = WHITE;
            }
        }
    }

    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //what happens when the button is pressed down & stop the time.
    public void OnPointerDown(PointerEventData eventData)
    {
        setUIState(true);  
    }

    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //what happens when the button is pressed up & no longer collect info
    public void OnPointerUp(PointerEventData eventData)
    {

        // A release that ends a drag, such as scrolling the list, does not count as a click.
        if (ispressed && !eventData.dragging)
        {
            ProcessOnClick();
        }
        setUIState(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Moving off the button cancels the press, so neither a click nor a long press follows
        // from it.
        setUIState(false);
    }



    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //does the button-click
    private void ProcessOnClick()
    {
        if (OnClick != null)
        {
            OnClick.Invoke();
        }

        setUIState(false);

   }

    //from http://answers.unity3d.com/questions/298817/unity-45-ui-event-onpointerdown-onpointerup-onpoin.html
    //does the placeholder long press functionality with the button
    private void ProcessOnLongPress()
    {
        if( OnLongPress != null)
        {
            OnLongPress.Invoke();
        }

        Debug.Log("LongPress on Skylander button");

        // Resetting here stops Update from firing again and clears ispressed, so the later pointer
        // up does not also click.
        setUIState(false);
    }



    public void SetElementIconImage(string iconPath)
    {
        // An empty path leaves the current sprite in place; the fighting-class setter below does
        // the same.
        if(iconPath.Length > 0)
            elementIconImage.sprite = Resources.Load<Sprite>(iconPath);
    }



    public void SetFightingClassIconImage(string iconPath)
    {
        if(iconPath.Length > 0)
            fightingClassIconImage.sprite = Resources.Load<Sprite>(iconPath);
    }



    public void SetCreatureImage(string imageFileName)
    {
        try
        {
            // Read failures are logged, not thrown, and the previous image stays.
            var buffer = File.ReadAllBytes(imageFileName);
            SetCreatureImage(buffer);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }



    public void SetCreatureImage(byte[] imageData)
    {
        Texture2D imageTexture = null;
        try
        {
            imageTexture = new Texture2D(textureWidth, textureHeight);
            imageTexture.filterMode = FilterMode.Trilinear;
            imageTexture.LoadImage(imageData);

            // The pivot is bottom centre, and pixels per unit scale the image to the on-screen
            // rect; for example, a 185-wide rect with imageWidth 370 gives 0.5.
            var imageSprite = Sprite.Create(imageTexture, new Rect(0, 0, textureWidth, textureHeight), new Vector2(0.5f, 0), this.creatureImage.GetComponent<RectTransform>().rect.width / imageWidth);
            this.creatureImage.GetComponent<Image>().sprite = imageSprite;
            // Recorded only after the sprite is assigned, so OnDestroy can free this pair.
            pictures.Add(imageTexture, imageSprite);
        }
        catch (System.ArgumentException e)
        {
            // Argument errors are logged as a warning about bad selfie bytes; any other exception
            // is logged in full.
            Debug.LogWarning("The bytes are invalid for the selfie." + e);
            // The texture made for these bytes was not recorded, so it is freed here.
            DestroyImmediate(imageTexture);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void OnDestroy()
    {
        foreach (KeyValuePair<Texture2D, Sprite> pic in pictures)
        {
            Texture2D texture = pic.Key;
            Sprite sprite = pic.Value;
            DestroyImmediate(texture);
            DestroyImmediate(sprite);
        }
    }
}
