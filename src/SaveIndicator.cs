/*
 * Singleton that shows or hides a spinner canvas around saves and logs each call. Any failure to
 * toggle the canvas is swallowed, so the log line still runs.
 */
using UnityEngine;

public class SaveIndicator : SingletonBehavior<SaveIndicator> {

    public Canvas SpinnerCanvas;

    public void Show() {
        try {
            this.SpinnerCanvas.gameObject.SetActive(true);
        } catch {
        }
        Debug.LogWarning("SaveIndicator: Save Start");
    }

    public void Hide() {
        try {
            this.SpinnerCanvas.gameObject.SetActive(false);
        } catch {
        }
        Debug.LogWarning("SaveIndicator: Save End");
    }

}
