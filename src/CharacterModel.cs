/*
 * Holds the body parts of a configurable character and builds the gear and per-slot data that sit
 * on top of them. The base parts (Arms, Legs, Head, Torso, Tail and Aura) are serialized fields
 * that must be assigned before Init runs. Init creates the gear wrappers on those parts and reads
 * the current creature's fighting class. It then registers one PartModel per slot in PartsInfo and
 * initializes each one. The size setters push a slider value to the body parts for each body-shape
 * parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CharacterModel
{
    public CYOSBodyPart Arms;
    public ArmGuards ArmGuards;
    public CYOSBodyPart Legs;
    public LegGuards LegGuards;
    public CYOSBodyPart Head;
    public Eyes Eyes;
    public CYOSBodyPart Torso;
    public CYOSBodyPart Tail;
    public Ears Ears;
    public Weapon WeaponRight;
    public BackPack BackPack;
    public ShoulderGuards Shoulders;
    public Hat Helmet;
    public ChangeAuraPart Aura;


    /// <summary>
    /// Keyed by slot, with one entry per customizable slot; Add throws on a repeated key, so Init
    /// can run only once per model.
    /// </summary>
    public Dictionary<CYOSPartSlot, PartModel> PartsInfo = new Dictionary<CYOSPartSlot, PartModel>();
    public void Init(SkylanderCreatureBehaviour creature)
    {
        // Each piece of gear is anchored to the base part it sits on: weapon, shoulder guards and
        // arm guards on Arms, hat and ears on Head, leg guards on Legs. Eyes takes only Head.
        WeaponRight = new Weapon(creature, Arms);
        Helmet = new Hat(creature, Head);
        Shoulders = new ShoulderGuards(creature, Arms);
        ArmGuards = new ArmGuards(creature, Arms);
        LegGuards = new LegGuards(creature, Legs);
        Ears = new Ears(creature, Head);
        Eyes = new Eyes(Head);
        Head.Parent = Torso;
        // The part id stored in the current creature's characterclass slot is cast straight to
        // FightingClass, so the ids in that slot must equal the enum's values.
        FightingClass fClass = (FightingClass)CreaturesManager.Instance.GetPartIDFromCurrentCreature(CYOSPartSlot.characterclass);

        // Thrown fighters carry the backpack on the head; every other class mounts it on the
        // torso.
        if(fClass == FightingClass.Thrown) {
            BackPack = new BackPack(creature, Head);
        } else {
            BackPack = new BackPack(creature, Torso);
        }

        
        // The weapon list file and the class flags both come from the fighting class, so weaponr
        // is the only slot whose list file varies, and all slots share the same flags.
        string weaponPartlist = PartsManager.Instance.FightingClassList.GetFightingClassWeaponList(fClass);
        int classFlags = PartsManager.Instance.FightingClassList.GetFightingClassFlags(fClass);

        PartsInfo.Add(CYOSPartSlot.head, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.head, PartsListFile = "CYOS_Heads_List", Part = Head});
        PartsInfo.Add(CYOSPartSlot.eyematerial, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.eyematerial, PartsListFile = "Eyes", Part = Eyes});
        PartsInfo.Add(CYOSPartSlot.torso, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.torso, PartsListFile = "CYOS_Torsos_List", Part = Torso});
        PartsInfo.Add(CYOSPartSlot.arms, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.arms, PartsListFile = "CYOS_Arms_List", Part = Arms});
        PartsInfo.Add(CYOSPartSlot.armguards, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.armguards, PartsListFile = "CYOS_Gear_Arms_List", Part = ArmGuards});
        PartsInfo.Add(CYOSPartSlot.legs, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.legs, PartsListFile = "CYOS_Legs_List", Part = Legs});
        PartsInfo.Add(CYOSPartSlot.legguards, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.legguards, PartsListFile = "CYOS_Gear_Legs_List", Part = LegGuards});
        PartsInfo.Add(CYOSPartSlot.tail, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.tail, PartsListFile = "CYOS_Tails_List", Part = Tail});
        PartsInfo.Add(CYOSPartSlot.ears, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.ears, PartsListFile = "CYOS_Ears_List", Part = Ears});
        PartsInfo.Add(CYOSPartSlot.weaponr, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.weaponr, PartsListFile = weaponPartlist, Part = WeaponRight});
        PartsInfo.Add(CYOSPartSlot.backpack, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.backpack, PartsListFile = "CYOS_Backpack_List", Part = BackPack});
        PartsInfo.Add(CYOSPartSlot.shoulderguards, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.shoulderguards, PartsListFile = "CYOS_Gear_Shoulder_List", Part = Shoulders});
        PartsInfo.Add(CYOSPartSlot.headgear, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.headgear, PartsListFile = "CYOS_Helmets_List", Part = Helmet});
        // Aura is registered with the serialized part as it is and with the list name "aura",
        // unlike the CYOS_ file names used by the other slots.
        PartsInfo.Add(CYOSPartSlot.aura, new PartModel(){ ClassFlags = classFlags, FightingClass = fClass, PartType = CYOSPartSlot.aura, PartsListFile = "aura", Part = Aura});
       
        // Each PartModel is initialized only after all 14 slots have been registered.
        foreach (var pair in PartsInfo)
        {
            pair.Value.Init();       
        }

    }

    internal void SetHeight(float normalizedSliderValue)
    {
        // Height, lower body mass and upper body mass all reach Torso, Arms, Legs and Tail with
        // the same value; Head and gear are not scaled by these setters.
        Torso.SetSize(CYOSPartSlot.parametricheight,normalizedSliderValue);
        Arms.SetSize(CYOSPartSlot.parametricheight,normalizedSliderValue);
        Legs.SetSize(CYOSPartSlot.parametricheight,normalizedSliderValue);
        Tail.SetSize(CYOSPartSlot.parametricheight,normalizedSliderValue);
    }

    internal void SetLowerBodyMass(float normalizedSliderValue)
    {
        Torso.SetSize(CYOSPartSlot.parametriclowerbodymass,normalizedSliderValue);
        Arms.SetSize(CYOSPartSlot.parametriclowerbodymass,normalizedSliderValue);
        Legs.SetSize(CYOSPartSlot.parametriclowerbodymass,normalizedSliderValue);
        Tail.SetSize(CYOSPartSlot.parametriclowerbodymass,normalizedSliderValue);
    }

     internal void SetUpperBodyMass(float normalizedSliderValue)
    {
        Torso.SetSize(CYOSPartSlot.parametricupperbodymass,normalizedSliderValue);
        Arms.SetSize(CYOSPartSlot.parametricupperbodymass,normalizedSliderValue);
        Legs.SetSize(CYOSPartSlot.parametricupperbodymass,normalizedSliderValue);
        Tail.SetSize(CYOSPartSlot.parametricupperbodymass,normalizedSliderValue);
    }

    internal void SetMuscleScale(float normalizedSliderValue)
    {
       // Muscle scale skips Arms and reaches only Torso, Legs and Tail.
       Torso.SetSize(CYOSPartSlot.musclescale,normalizedSliderValue);
        Legs.SetSize(CYOSPartSlot.musclescale,normalizedSliderValue);
        Tail.SetSize(CYOSPartSlot.musclescale,normalizedSliderValue);
    }
}
