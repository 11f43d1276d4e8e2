/*
 * Shows an aura object taken from AuraManager's cache by part ID, and moves it every frame to a
 * bone of the creature's torso. Start subscribes to the torso's post-change event, so the bone is
 * looked up again each time the torso model changes. LoadPart hides the previous aura, activates
 * the cached one for the new ID, then runs the completion callback and the post-change event. This
 * component only activates and deactivates aura objects; it never destroys them.
 */
using UnityEngine;

/// <summary>
/// Shows the selected aura of the attached creature and keeps it placed on top of a bone of its torso.
/// </summary>
[RequireComponent(typeof(SkylanderCreatureBehaviour))]
public class ChangeAuraPart : MonoBehaviour, IPartFactory
{
    #region Private Members

    private SkylanderCreatureBehaviour skylanderCreatureBehaviour;
    private SkylanderCreatureBehaviour skylander;
    private GameObject currentAura;
    private int currentAuraID;
    private Transform parent;

    #endregion

    #region Public Members

  /// <summary>
  /// Added to the bone's world position, so the offset applies in world space and ignores the
  /// bone's rotation.
  /// </summary>
  public Vector3 LocalPostionOffset = new Vector3(.2f, 2.0f, -.05f);
    public bool DestroyAura      = true;
    /// <summary>
    /// World units the aura is pulled from its offset position toward the main camera.
    /// </summary>
    public float MoveAuraCloserToCameraDistance = 0.5f;
    /// <summary>
    /// Name of the torso child that Torso_OnPostChange searches for.
    /// </summary>
    public string BoneToMoveOnTopOf = "Bone_Root";

    #endregion

  #region IPartFactory interface
  /// <summary>
  /// Called before the part change.
  /// </summary>
  public event System.Action OnPreChange;
  /// <summary>
  /// Called after the part change.
  /// </summary>
  public event System.Action OnPostChange;
  /// <summary>
  /// Gets or sets the part model index.
  /// </summary>
  /// <value>The part model index.</value>
  public PartModel PartModel { get; set; }

  /// <summary>
  /// Returns -1 when no aura object is held or the held one has been destroyed, since Unity's bool
  /// conversion treats a destroyed object as false.
  /// </summary>
  public int CurrentPartID {
    get {
      if (currentAura)
      {
        return currentAuraID;
      }
      else
      {
        return -1;
      }
    }
  }
    /// <summary>
  /// Loads the part.
  /// </summary>
  /// <param name="ID">Part id to load.</param>
  /// <param name="partChange">If set to <c>true</c> part change.</param>
  /// <param name="onComplete">Action to be performed on complete.</param>
  public void LoadPart(int ID, Creature.PartChangeScope partChange, System.Action onComplete)
  {
    if (OnPreChange != null) {
      OnPreChange();
    }

    if (AuraManager.Instance == null) {
      Debug.LogError("Aura manager is not initialized");
      return;
    }

    currentAuraID = ID;
    Debug.Log("Trying to set Aura " + ID);
    // The previous aura is deactivated, not destroyed, because it is an entry of AuraManager's
    // cache.
    if (currentAura != null)
    {
      currentAura.SetActive(false);
    }

    // An ID with no cached entry shows no new aura.
    if (AuraManager.Instance.AurasObjList.ContainsKey(ID))
    {
      currentAura = AuraManager.Instance.AurasObjList[ID];
      if (currentAura == null) 
      {
        Debug.LogError("The cached aura was destroyed!.");
        return;
      }
      currentAura.SetActive(true);
      Debug.Log("Aura " + ID + " should now render");
    }
    else
    {
      // The hidden aura is no longer the current one.
      currentAura = null;
    }

    if (onComplete != null) {
      onComplete();
    }

    if (OnPostChange != null) {
      OnPostChange();
    }

    // The sound plays only for a single-part change, not when a whole set of parts is changed at
    // once.
    if (partChange == Creature.PartChangeScope.SinglePart) {
      AudioUIManager.Instance.PlaySound("NewAura");
    }
  }
  /// <summary>
  /// Gets the Animator component reference.
  /// </summary>
  /// <returns>the animator refrence.</returns>
  public Animator GetAnimator()
  {
    return null;
  }

  /// <summary>
  /// Gets the instantiated game object root.
  /// </summary>
  /// <returns>instantiated game object root.</returns>
  public GameObject GetInstantiatedGameObject()
  {
    return null;
  }
  #endregion

  #region Unity methods
  /// <summary>
  /// Hooks into torso changes of the creature
  /// </summary>
  public void Start()
  {
    skylander = GetComponent<SkylanderCreatureBehaviour>();
    // The bone lives inside the torso instance, so it has to be found again whenever the torso is
    // swapped.
    skylander.CharacterModel.Torso.OnPostChange += Torso_OnPostChange;
  }

  void Torso_OnPostChange()
  {
        if(skylander.CharacterModel.Torso.Instance == null) {
          Debug.LogError("Torso should be instanted at this point but was not.");
                   return;
        }
        
    GameObject mainBone = UnityHelpers.Find(skylander.CharacterModel.Torso.Instance, BoneToMoveOnTopOf);    
    
    if (mainBone) 
    {
      parent = mainBone.transform;
    }
    else
    {
      Debug.Log("Could not attach aura because parent bone was not found");
      // A null parent makes Update leave the aura where it is.
      parent = null;
    }
  }
  /// <summary>
  /// Updates the aura
  /// </summary>
  public void Update()
  {
    if (currentAura != null && parent != null)
    {
      Vector3 newPos = parent.position;
      Vector3 temp = new Vector3(newPos.x, parent.position.y, parent.position.z);
      
      temp = temp + this.LocalPostionOffset;
      
      // The direction is measured from the aura's position in the previous frame. For example, a
      // bone at (0, 1, 0) gives (0.2, 3, -0.05) after the offset, and with the camera straight
      // along -z the 0.5 pull moves it to z -0.55.
      Vector3 dirToCamera = Camera.main.transform.position - currentAura.transform.position;
      
      dirToCamera.Normalize();      
      temp += (dirToCamera)*MoveAuraCloserToCameraDistance;
      currentAura.transform.position = temp;
    }
  }
  /// <summary>
  /// Shows or hides the current aura
  /// </summary>
  public void SetActiveOverride(bool isActive)
  {
    if (currentAura)
    {
      currentAura.SetActive(isActive);
    }
  }
  /// <summary>
  /// Cleanup
  /// </summary>
    void OnDestroy()
    {
        // With DestroyAura set, the aura is only hidden when this component is destroyed; the
        // cached object itself stays.
        if (currentAura != null && DestroyAura) {
            currentAura.SetActive(false);
        }
    }

    /// <summary>
    /// Hides current aura until ShowCurrentAura is called again.
    /// </summary>
    public void HideCurrentAura() {
        if (currentAura != null) {
            currentAura.SetActive(false);
        }
    }

    /// <summary>
    /// Called after HideAura
    /// </summary>
    public void ShowCurrentAura() {
        if (currentAura != null) {
            currentAura.SetActive(true);
        }
    }

  #endregion
}
