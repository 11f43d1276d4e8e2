/*
 * Sets up the store view of the current creature and tears it down on exit. Start turns off
 * portrait autorotation, saves the directional light's rotation and turns it to
 * DirectLightOrientation, then creates the character root under the main camera. It configures and
 * animates the creature behaviour and registers it with CreaturesManager before refreshing all
 * parts. Finally it hands the root to the shell builder. OnDestroy destroys the root and restores
 * the light.
 */
using UnityEngine;

public class CYOSStoreSceneController : MonoBehaviour
{
    #region Exposed Properties
    public GameObject CharacterRootPrefab;
    public GameObject LandscapePosition;
    public Print3DShellBuilder ShellBuilder;
    public Vector3 DirectLightOrientation;
    public RectTransform LandscapeRotationRegion;
    
    #endregion
    
    #region Local properties
    private const string LightName = "Directional Light";
    public void GoBackButtonClicked()
    {
        WELRITECSceneManager.Instance.SwitchScene("CYOSScene");
    }
    #endregion

    #region Cached Objects
	private GameObject directionalLight;
    private Quaternion previousLightRotation;
    private GameObject characterRoot;
    private SkylanderCreatureBehaviour creatureBehaviour;
    #endregion

    #region Monobehaviour
    void Start()
    {
        Screen.autorotateToPortrait = false;
        // Needs a scene object named exactly "Directional Light"; its rotation is saved so
        // OnDestroy can restore it.
        directionalLight = GameObject.Find(LightName);
        previousLightRotation = directionalLight.transform.rotation;
        directionalLight.transform.rotation = Quaternion.Euler(DirectLightOrientation);
        
        characterRoot = GameObject.Instantiate(CharacterRootPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        characterRoot.transform.SetParent(Camera.main.transform, false);
        creatureBehaviour = characterRoot.GetComponentInChildren<SkylanderCreatureBehaviour>();
        
        // Setup Character behaviour
        creatureBehaviour.LandscapeRotationRegion = LandscapeRotationRegion;
        creatureBehaviour.LandscapePosition = LandscapePosition;
        // Portrait uses the landscape anchor as well, so the creature keeps one position in both
        // orientations.
        creatureBehaviour.PortraitPosition = LandscapePosition;
        creatureBehaviour.GetComponentInChildren<ChangeAuraPart>().DestroyAura = false;
        characterRoot.SetActive (true);
        StartCoroutine(creatureBehaviour.PlayAnimation("PrintPoses"));

        CreaturesManager.Instance.Behaviour = creatureBehaviour;
		CreaturesManager.Instance.RefreshAllParts();

        //Set up 3D print shell and base
        ShellBuilder.CreateShell(characterRoot);
    }

    public void OnViewAllOffersButtonClicked()
    {
        Application.OpenURL ("http://partnerstore.example/register");
    }

    public void OnDestroy()
    {
        Destroy(characterRoot);
        directionalLight.transform.rotation = previousLightRotation;
    }
    #endregion
}
