/*
 * While the name-edit panel is enabled, moves the object named "Character" and all its descendants
 * to layer 9, turns off portrait autorotation, and prefills the input with the current creature's
 * name. Disabling puts back the saved layer and portrait setting, so OnEnable must run before
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditNamePanel : MonoBehaviour {

    public InputField nameEdit;
    public CYOSSceneController CYOSController;

    private bool _allowPortraitBefore;

    private GameObject character;
    private int previousCharacterLayer;

    public void setLayerRecursively(GameObject gameObject)
    {
        // Copies the root's layer onto every descendant, inactive ones included, so the root's
        // layer must be set before calling.
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
        foreach (var child in transforms)
        {
            child.gameObject.layer = gameObject.layer;
        }
    }

    public void OnEnable()
    {
        character = GameObject.Find("Character");
        previousCharacterLayer = character.layer;
        character.layer = 9;
        setLayerRecursively(character);

        _allowPortraitBefore = Screen.autorotateToPortrait;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        nameEdit.text = CreaturesManager.Instance.GetCurrentCreatureName();
    }

    public void OnDisable()
    {
        // Both portrait options are restored from the one value saved from autorotateToPortrait.
        Screen.autorotateToPortrait = _allowPortraitBefore;
        Screen.autorotateToPortraitUpsideDown = _allowPortraitBefore;

        character.layer = previousCharacterLayer;
        setLayerRecursively(character);
    }
}
