// Stand-in for the game's Android activity (the currentActivity of com.unity3d.player.UnityPlayer),
// which can't be had here: its share sheet only logs what it is handed, the image's size and the text.
using UnityEngine;

public class PlayerActivity
{
    public static readonly PlayerActivity currentActivity = new PlayerActivity();

    public void ShareImageWithContent(byte[] image, string text)
    {
        Debug.Log("Share sheet: an image of " + image.Length + " bytes with \"" + text + "\"");
    }
}
