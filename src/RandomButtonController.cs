/*
 * Runs a hold-to-confirm button: holding fills the foreground over TimerLimit seconds, and
 * reaching the limit plays a completion sound and invokes OnClickEvent. MouseDown and MouseUp must
 * be wired to the press and release, and the back button stays disabled while charging.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/**
* This script handles the display of the button timer for random functionality.
**/
public class RandomButtonController : MonoBehaviour
{
    private bool mouseDown;
    private float mouseDownTime;
    public float TimerLimit;
    public Image BackgroundImage;
    public Image ForegroundImage;
    public UnityEvent OnClickEvent;
    public Button BackButton;


    private void Start()
    {
        BackgroundImage.fillAmount = 0;
        ForegroundImage.fillAmount = 0;
    }

    private void Update()
    {
        if (mouseDown)
        {
            // Uses scaled deltaTime; for example, with TimerLimit 1.5 the foreground is half full
            // after 0.75 seconds.
            mouseDownTime += Time.deltaTime;
            if (mouseDownTime >= TimerLimit)
            {
                // State is reset before invoking, so a later release finds mouseDown false and
                // does not stop the charge sound again.
                ResetState();
                AudioUIManager.Instance.PlaySound("RandomComplete");
                OnClickEvent.Invoke();
            }
            else
            {
                ForegroundImage.fillAmount = Mathf.Min(1f, mouseDownTime/TimerLimit);
            }
        }
    }

    public void MouseDown()
    {
        BackButton.enabled = false;
        mouseDown = true;
        BackgroundImage.fillAmount = 1f;
        mouseDownTime = 0f;
        AudioUIManager.Instance.PlaySound("RandomCharge");
    }

    public void MouseUp()
    {
        if (mouseDown)
        {
            AudioUIManager.Instance.StopSound("RandomCharge");
        }
        ResetState();
    }

    private void ResetState()
    {
        mouseDown = false;
        BackgroundImage.fillAmount = 0f;
        ForegroundImage.fillAmount = 0f;
        BackButton.enabled = true;
    }
}
