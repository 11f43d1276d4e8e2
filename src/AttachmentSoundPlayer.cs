/*
 * Sits on a creature and plays the sound a part names for its selection when the part is
 * attached.
 */
using UnityEngine;

public class AttachmentSoundPlayer : MonoBehaviour
{
    public void Play(Part part)
    {
        if (part != null && !string.IsNullOrEmpty(part._playSoundOnSelection))
        {
            AudioUIManager.Instance.PlaySound(part._playSoundOnSelection);
        }
    }
}
