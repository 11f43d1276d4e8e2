/// <summary>
/// This is the model data for each selectable part. It isn't really a view model, since we still need to subscribe
/// the sub parts to do things like load, etc.. But it does hold the info for what should be showing in the UI at any given time.
/// </summary>
public class PartModel
{
    /// <summary>
    /// Constructor
    /// </summary>
    public PartModel()
    {
        // ClassFlags starts at -1 and is passed unchanged to FindPartsList by Init.
        ClassFlags = -1;
        NewItem = false;
    }


    public FightingClass FightingClass{ get; set; }

    public string PartsListFile { get; set; }

    public PartsList PartsList { get; set; }

    public IPartFactory Part { get; set; }

    public CYOSPartSlot PartType { get; set; }

    public int ClassFlags { get; set; }

    public bool NewItem { get; set; }

    /// <summary>
    /// Links the factory back to this model and loads its parts list. Part, PartsListFile and
    /// ClassFlags must be set first. It must run before the factory's LoadPart, which reads
    /// PartsList.
    /// </summary>
    internal void Init()
    {
        if (Part != null)
        {
            Part.PartModel = this;
            PartsList = PartsManager.Instance.FindPartsList( PartsListFile, this.ClassFlags );
            if (PartsList == null)
            {
                // PartsList stays null here; LoadPart then logs this and completes without
                // loading.
                UnityEngine.Debug.LogError("Failed to load PartsList" + PartsListFile);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("No part assigned for :" + PartType);
        }
    }
}
