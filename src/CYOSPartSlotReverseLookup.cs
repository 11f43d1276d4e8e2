/*
 * Translates the part-slot names used in data into CYOSPartSlot values, and back. Both lookups
 * share one static dictionary, which is built on the first call to either method and then reused.
 * GetValue is a hashed lookup. GetSlotNameKey is a linear search over the same entries.
 * CYOSPartSlot_Description is a separate fixed array of upper-case slot labels ending in
 * "invalid". Nothing else in this class reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CYOSPartSlotReverseLookup {
    public CYOSPartSlotReverseLookup() {
    }
    public static string[] CYOSPartSlot_Description = new string[] {
        "ARMS",
        "ARMSAUX1",
        "ARMSAUX2",
        "ARMSAUX3",
        "ARMSSKINPRIMARY",
        "ARMSSKINSECONDARY",
        "ARMGUARDS",
        "ARMGUARDSPRIMARY",
        "ARMGUARDSSECONDAY",
        "ARMGUARDSTERTIARY",
        "AURA",
        "BACKPACK",
        "BACKPACKPRIMARY",
        "BACKPACKSECONDARY",
        "BACKPACKTERTIARY",
        "CATCHPHRASEPREFIX",
        "CATCHPHRASESUFFIX",
        "CHARACTERCLASS",
        "EARS",
        "EARSSKIN",
        "EARSPRIMARY",
        "EARSSECONDARY",
        "EARSTERTIARY",
        "ELEMENTCLASS",
        "EYES",
        "EYESCLERA",
        "EYEMATERIAL",
        "HEAD",
        "HEADAUX1",
        "HEADAUX2",
        "HEADAUX3",
        "HEADAUX4",
        "HEADSCALE",
        "HEADSKINPRIMARY",
        "HEADSKINSECONDARY",
        "HELMETS",
        "HEADGEARPRIMARY",
        "HEADGEARSECONDARY",
        "HEADGEARTERTIARY",
        "LEGGUARDS",
        "LEGGUARDSPRIMARY",
        "LEGGUARDSSECONDARY",
        "LEGGUARDSTERTIARY",
        "LEGS",
        "LEGSAUX1",
        "LEGSAUX2",
        "LEGSAUX3",
        "LEGSSKINPRIMARY",
        "LEGSSKINSECONDARY",
        "MUSCLESCALE",
        "MUSICTHEME",
        "OFFSETPOSTURE",
        "PARAMETRICHEIGHT",
        "PARAMETRICUPPERBODYMASS",
        "PARAMETRICLOWERBODYMASS",
        "SCALENECKWIDTH",
        "SCALENECKLENGTH",
        "SHOULDERGUARDS",
        "SHOULDERGUARDSPRIMARY",
        "SHOULDERGUARDSSECONDARY",
        "SHOULDERGUARDSTERTIARY",
        "SKINTEXTURE",
        "STOMACHSCALE",
        "PRIMARYPOWER",
        "SECONDARYPOWER",
        "TERTIARYPOWER",
        "SOUNDTHEME",
        "TAIL",
        "TAILSKINPRIMARY",
        "TAILSKINSECONDARY",
        "TAILSCALE",
        "TASSET",
        "CHEST",
        "TORSOAUX1",
        "TORSOAUX2",
        "TORSOAUX3",
        "TORSOSKINPRIMARY",
        "TORSOSKINSECONDARY",
        "VOICE",
        "VOICEFX",
        "WEAPONS",
        "WEAPONR",
        "invalid"
    };
    /// <summary>
    /// Null until the first lookup. After that it holds every name-to-slot pair added in
    /// InitDictionary.
    /// </summary>
    private static Dictionary<string, CYOSPartSlot> m_Instance = null;
    /// <summary>
    /// Returns true and sets partSlot when the name is a key. Otherwise it logs an error, sets
    /// partSlot to CYOSPartSlot.invalid and returns false, so callers should test the result rather
    /// than the slot alone. Matching uses the dictionary's default comparer, so it is exact and
    /// case-sensitive. For example, "Eye Pupil" gives eyepupil and true, while "eye pupil" gives
    /// invalid and false. A null name makes ContainsKey throw ArgumentNullException.
    /// </summary>
    public static bool GetValue(string partName, out CYOSPartSlot partSlot) {
        if (m_Instance == null) {
            InitDictionary();
        }
        // The key is checked first so that an unknown name logs and returns rather than letting
        // the indexer throw KeyNotFoundException.
        if (!m_Instance.ContainsKey(partName)) {
            Debug.LogError("CYOSPartSlotReverseLookup does not contain key \"" + partName + "\"");
            partSlot = CYOSPartSlot.invalid;
            return false;
        }
        partSlot = m_Instance[partName];
        return true;
    }
    /// <summary>
    /// Reverse lookup from slot to name: it returns the key of the first entry whose value equals
    /// the slot. No entry maps to CYOSPartSlot.invalid, so passing invalid, or any slot not added
    /// in InitDictionary, returns null. Each call walks the whole dictionary in the worst case, so
    /// it costs time proportional to the number of entries.
    /// </summary>
    public static string GetSlotNameKey(CYOSPartSlot part) {
        if (m_Instance == null) {
            InitDictionary();
        }
        // If two keys ever shared a slot, which key came back would depend on Dictionary
        // enumeration order, which is not guaranteed.
        foreach (KeyValuePair<string, CYOSPartSlot> entry in m_Instance) {
            if (entry.Value == part) {
                return entry.Key;
            }
        }
        return null;
    }
    /// <summary>
    /// Builds the table from scratch. Add throws ArgumentException on a repeated key, so every name
    /// added here must be distinct.
    /// </summary>
    private static void InitDictionary() {
        m_Instance = new Dictionary<string, CYOSPartSlot>();
        // The keys mix several spellings, including camelCase ("armorArm"), spaced title case
        // ("Arm Guards Primary") and lower case ("arms"). A name must match the data exactly, and
        // a key need not resemble its slot name. For example, "Hat" maps to headgear and "Class"
        // maps to characterclass.
        m_Instance.Add("armorArm", CYOSPartSlot.armguards);
        m_Instance.Add("Arm Guards Primary", CYOSPartSlot.armguardsprimary);
        m_Instance.Add("Arm Guards Secondary", CYOSPartSlot.armguardsseconday);
        m_Instance.Add("Arm Guards Tertiary", CYOSPartSlot.armguardstertiary);
        m_Instance.Add("arms", CYOSPartSlot.arms);
        m_Instance.Add("Arms Aux 1", CYOSPartSlot.armsaux1);
        m_Instance.Add("Arms Aux 2", CYOSPartSlot.armsaux2);
        m_Instance.Add("Arms Aux 3", CYOSPartSlot.armsaux3);
        m_Instance.Add("Arms Skin Primary", CYOSPartSlot.armsskinprimary);
        m_Instance.Add("Arms Skin Secondary", CYOSPartSlot.armsskinsecondary);
        m_Instance.Add("Aura", CYOSPartSlot.aura);
        m_Instance.Add("Back Attachment (Wings / Backpack)", CYOSPartSlot.backpack);
        m_Instance.Add("Backpack Primary", CYOSPartSlot.backpackprimary);
        m_Instance.Add("Backpack Secondary", CYOSPartSlot.backpacksecondary);
        m_Instance.Add("Backpack Tertiary", CYOSPartSlot.backpacktertiary);
        // The two catchphrase keys are numbered, with 1 mapping to the prefix slot and 2 to the
        // suffix slot.
        m_Instance.Add("catchphrase1", CYOSPartSlot.catchphraseprefix);
        m_Instance.Add("catchphrase2", CYOSPartSlot.catchphrasesuffix);
        m_Instance.Add("Class", CYOSPartSlot.characterclass);
        m_Instance.Add("Ear", CYOSPartSlot.ears);
        m_Instance.Add("Ear Skin", CYOSPartSlot.earsskin);
        m_Instance.Add("Ears Primary", CYOSPartSlot.earsprimary);
        m_Instance.Add("Ears Secondary", CYOSPartSlot.earssecondary);
        m_Instance.Add("Ears Tertiary", CYOSPartSlot.earstertiary);
        m_Instance.Add("Element", CYOSPartSlot.element);
        // Two eye entries differ in style: "Eye Pupil" and "Eye Sclera" are spaced, while
        // "eyeMaterial" is camelCase.
        m_Instance.Add("Eye Pupil", CYOSPartSlot.eyepupil);
        m_Instance.Add("Eye Sclera", CYOSPartSlot.eyesclera);
        m_Instance.Add("eyeMaterial", CYOSPartSlot.eyematerial);
        m_Instance.Add("head", CYOSPartSlot.head);
        m_Instance.Add("Head Aux 1", CYOSPartSlot.headaux1);
        m_Instance.Add("Head Aux 2", CYOSPartSlot.headaux2);
        m_Instance.Add("Head Aux 3", CYOSPartSlot.headaux3);
        m_Instance.Add("Head Aux 4", CYOSPartSlot.headaux4);
        m_Instance.Add("head scale", CYOSPartSlot.headscale);
        m_Instance.Add("Head Skin Primary", CYOSPartSlot.headskinprimary);
        m_Instance.Add("Head Skin Secondary", CYOSPartSlot.headskinsecondary);
        // Head gear is keyed as "Hat", but its colour sub-slots are keyed as "Helmet ...".
        m_Instance.Add("Hat", CYOSPartSlot.headgear);
        m_Instance.Add("Helmet Primary", CYOSPartSlot.headgearprimary);
        m_Instance.Add("Helmet Secondary", CYOSPartSlot.headgearsecondary);
        m_Instance.Add("Helmet Tertiary", CYOSPartSlot.headgeartertiary);
        m_Instance.Add("armorLeg", CYOSPartSlot.legguards);
        m_Instance.Add("Leg Guards Primary", CYOSPartSlot.legguardsprimary);
        m_Instance.Add("Leg Guards Secondary", CYOSPartSlot.legguardssecondary);
        m_Instance.Add("Leg Guards Tertiary", CYOSPartSlot.legguardstertiary);
        m_Instance.Add("legs", CYOSPartSlot.legs);
        m_Instance.Add("Legs Aux 1", CYOSPartSlot.legsaux1);
        m_Instance.Add("Legs Aux 2", CYOSPartSlot.legsaux2);
        m_Instance.Add("Legs Aux 3", CYOSPartSlot.legsaux3);
        m_Instance.Add("Legs Skin Primary", CYOSPartSlot.legsskinprimary);
        m_Instance.Add("Legs Skin Secondary", CYOSPartSlot.legsskinsecondary);
        m_Instance.Add("muscleScale", CYOSPartSlot.musclescale);
        m_Instance.Add("musicTheme", CYOSPartSlot.musictheme);
        m_Instance.Add("offsetPosture", CYOSPartSlot.offsetposture);
        m_Instance.Add("parametricHeight", CYOSPartSlot.parametricheight);
        m_Instance.Add("parametricLowerBodyMass", CYOSPartSlot.parametriclowerbodymass);
        m_Instance.Add("parametricUpperBodyMass", CYOSPartSlot.parametricupperbodymass);
        // Of the three shoulder-guard sub-slot keys below, none shares the "armorShoulder" prefix.
        // The same holds for the arm and leg guards.
        m_Instance.Add("armorShoulder", CYOSPartSlot.shoulderguards);
        m_Instance.Add("scaleNeckLength", CYOSPartSlot.scalenecklength);
        m_Instance.Add("scaleNeckWidth", CYOSPartSlot.scaleneckwidth);
        m_Instance.Add("Shoulder Guards Primary", CYOSPartSlot.shoulderguardsprimary);
        m_Instance.Add("Shoulder Guards Secondary", CYOSPartSlot.shoulderguardssecondary);
        m_Instance.Add("Shoulder Guards Tertiary", CYOSPartSlot.shoulderguardstertiary);
        m_Instance.Add("stomachScale", CYOSPartSlot.stomachscale);
        m_Instance.Add("SkinTexture", CYOSPartSlot.skintexture);
        m_Instance.Add("PrimaryPower", CYOSPartSlot.primarypower);
        m_Instance.Add("SecondaryPower", CYOSPartSlot.secondarypower);
        m_Instance.Add("TertiaryPower", CYOSPartSlot.tertiarypower);
        m_Instance.Add("soundTheme", CYOSPartSlot.soundtheme);
        m_Instance.Add("tail", CYOSPartSlot.tail);
        m_Instance.Add("Tail Skin Primary", CYOSPartSlot.tailskinprimary);
        m_Instance.Add("Tail Skin Secondary", CYOSPartSlot.tailskinsecondary);
        m_Instance.Add("tasset", CYOSPartSlot.tasset);
        // The tail scale slot is reached through the key "scaleTailWidth".
        m_Instance.Add("scaleTailWidth", CYOSPartSlot.tailscale);
        m_Instance.Add("torso", CYOSPartSlot.torso);
        m_Instance.Add("Torso Aux 1", CYOSPartSlot.torsoaux1);
        m_Instance.Add("Torso Aux 2", CYOSPartSlot.torsoaux2);
        m_Instance.Add("Torso Aux 3", CYOSPartSlot.torsoaux3);
        m_Instance.Add("Torso Skin Primary", CYOSPartSlot.torsoskinprimary);
        m_Instance.Add("Torso Skin Secondary", CYOSPartSlot.torsoskinsecondary);
        m_Instance.Add("voice", CYOSPartSlot.voice);
        m_Instance.Add("voiceFx", CYOSPartSlot.voicefx);
        m_Instance.Add("weaponL", CYOSPartSlot.weaponl);
        m_Instance.Add("weaponR", CYOSPartSlot.weaponr);
    }
}
