/*
 * Stores a creature's build as a map from part slot to integer part id, with one property per slot
 * reading and writing that map, plus a name, serial number, language, picture file name and a
 * 64-bit id. The constructors build the map in one of three ways: from the defaults of the
 * character class whose id matches, as an empty map, or as an entry-by-entry copy of another
 * recipe. Every constructor that makes a new id draws on one static session counter, combined with
 * the clock and the device tag. Dump and Compare walk every member of the slot enum to list or
 * compare values. UnlockAllAttachedParts sends each worn part through the unlocks manager, raising
 * toasts for new parts, completed sets and Sensei tied to those parts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using SkylandersCyos;

/// <summary>
/// Part choices live only in the private table behind the slot properties; Name, SerialNumber,
/// Language, ImageFileName and CYOSID are held as public fields.
/// </summary>
[Serializable]
public class CreatureRecipe
{
	/// <summary>
	/// Returns an empty creature with the specified class and element
	/// </summary>
	/// <param name="charClass"></param>
	/// <param name="elClass"></param>
	public CreatureRecipe(int charClass, int elClass)
	{
		// Steps run in a fixed order: class defaults, then element, then the class 8 overrides,
		// then language and id. A later step wins over an earlier one for the same slot.
		Name = string.Empty;
		m_ParametersTable = new Dictionary<CYOSPartSlot, int>();

		// The loop has no break, so if several classes report the same CharacterId, each applies
		// its defaults in enum order and the later ones overwrite. If none matches, the table
		// holds only the element, plus the class 8 overrides when they apply.
		FightingClass[] types = (FightingClass[])Enum.GetValues(typeof(FightingClass));
		foreach( FightingClass fightingClass in types )
		{
			CharacterInfo characterClass = PartsManager.GetCharacterFromClass(fightingClass);
			if( characterClass.CharacterId == charClass )
			{
				// Each default pairs a slot name with a number written as text. int.Parse throws
				// FormatException on text that is not a whole number, which aborts construction of
				// the recipe.
				foreach (KeyValuePair<string, string> entry in characterClass.CharacterDefaults)
				{
					CYOSPartSlot slot;
					bool lookedUpSlot = CYOSPartSlotReverseLookup.GetValue(entry.Key, out slot);

					// An unknown slot name is logged by its key and skipped, and the remaining
					// defaults still apply.
					if( lookedUpSlot )
						SetParameterValue(slot, int.Parse(entry.Value));
					else
						Debug.LogError(entry.Key);
				}
			}
		}

		// This runs after the defaults, so the argument replaces any element default. For example,
		// a default element of 2 with elClass 5 leaves Element at 5.
		SetParameterValue(CYOSPartSlot.element, elClass);
		ImageFileName = string.Empty;
		// The language is read once from the language manager's current setting, so a later change
		// to that setting does not update this recipe.
		Language = LanguageCodes.ToRalrerex(LanguageManager.Instance.Language);
		// Generating the id uses up one step of the shared session counter.
		CYOSID = generateCYOSID();

		// Special case for the Sparkle class...
		if( charClass == 8 )
		{
			// ...sparkle has a special tail...
			SetParameterValue(CYOSPartSlot.tail, CYOSDefaultPartValues.SPARKLE_TAIL_VALUE);
			// ...and special legs with a tassel on them
			SetParameterValue(CYOSPartSlot.legs, CYOSDefaultPartValues.SPARKLE_TASSET_VALUE);
		}
	}

	/// <summary>
	/// The table starts empty, so every slot property reads -1 until it is set. Language keeps its
	/// enum default, and a fresh id is still generated.
	/// </summary>
	public CreatureRecipe()
	{
		Name = string.Empty;
		m_ParametersTable = new Dictionary<CYOSPartSlot, int>();
		ImageFileName = string.Empty;
		CYOSID = generateCYOSID();
	}

	/// <summary>
	/// A new dictionary is filled entry by entry, so later part edits on either recipe do not show
	/// up in the other. With withNewID false, both recipes carry the same CYOSID; with true, a new
	/// id is drawn and the session counter advances.
	/// </summary>
	public CreatureRecipe(CreatureRecipe recipe, bool withNewID = false)
	{
		m_ParametersTable = new Dictionary<CYOSPartSlot, int>();
		foreach (KeyValuePair<CYOSPartSlot, int> entry in recipe.m_ParametersTable)
		{
			m_ParametersTable.Add(entry.Key, entry.Value);
		}
		
		Name                      = recipe.Name;
		SerialNumber              = recipe.SerialNumber;
		ImageFileName             = recipe.ImageFileName;
		Language                  = recipe.Language;
		CYOSID                    = withNewID ? generateCYOSID() : recipe.CYOSID;
	}

	/// <summary>
	/// The counter is static and shared by every instance in the session. As a byte, it wraps from
	/// 255 to 0 in an unchecked context, so the 257th id generated in a session carries the same
	/// low byte as the first.
	/// </summary>
	private static byte _CYOSIDSessionCounter = 0;

	public string Name;
	public int SerialNumber;

	/// <summary>
	/// Each slot property is a view onto m_ParametersTable. The getter returns -1 for a slot that
	/// was never set, and the setter stores through SetParameterValue and discards its changed
	/// flag.
	/// </summary>
	public int Arms
	{
		get { return GetParameterValue(CYOSPartSlot.arms); }
		set { SetParameterValue(CYOSPartSlot.arms, value); }
	}

	public int ArmsAux1
	{
		get { return GetParameterValue(CYOSPartSlot.armsaux1); }
		set { SetParameterValue(CYOSPartSlot.armsaux1, value); }
	}

	public int ArmsAux2
	{
		get { return GetParameterValue(CYOSPartSlot.armsaux2); }
		set { SetParameterValue(CYOSPartSlot.armsaux2, value); }
	}

	public int ArmsAux3
	{
		get { return GetParameterValue(CYOSPartSlot.armsaux3); }
		set { SetParameterValue(CYOSPartSlot.armsaux3, value); }
	}

	public int ArmsSkinPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.armsskinprimary); }
		set { SetParameterValue(CYOSPartSlot.armsskinprimary, value); }
	}

	public int ArmsSkinSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.armsskinsecondary); }
		set { SetParameterValue(CYOSPartSlot.armsskinsecondary, value); }
	}

	public int ArmGuards
	{
		get { return GetParameterValue(CYOSPartSlot.armguards); }
		set { SetParameterValue(CYOSPartSlot.armguards, value); }
	}

	public int ArmGuardsPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.armguardsprimary); }
		set { SetParameterValue(CYOSPartSlot.armguardsprimary, value); }
	}

	public int ArmGuardsSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.armguardsseconday); }
		set { SetParameterValue(CYOSPartSlot.armguardsseconday, value); }
	}

	public int ArmGuardsTertiary
	{
		get { return GetParameterValue(CYOSPartSlot.armguardstertiary); }
		set { SetParameterValue(CYOSPartSlot.armguardstertiary, value); }
	}

	public int Aura
	{
		get { return GetParameterValue(CYOSPartSlot.aura); }
		set { SetParameterValue(CYOSPartSlot.aura, value); }
	}

	public int Backpack
	{
		get { return GetParameterValue(CYOSPartSlot.backpack); }
		set { SetParameterValue(CYOSPartSlot.backpack, value); }
	}

	public int BackpackPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.backpackprimary); }
		set { SetParameterValue(CYOSPartSlot.backpackprimary, value); }
	}

	public int BackpackSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.backpacksecondary); }
		set { SetParameterValue(CYOSPartSlot.backpacksecondary, value); }
	}

	public int BackpackTertiary
	{
		get { return GetParameterValue(CYOSPartSlot.backpacktertiary); }
		set { SetParameterValue(CYOSPartSlot.backpacktertiary, value); }
	}

	public int CatchphrasePrefix
	{
		get { return GetParameterValue(CYOSPartSlot.catchphraseprefix); }
		set { SetParameterValue(CYOSPartSlot.catchphraseprefix, value); }
	}

	public int CatchphraseSuffix
	{
		get { return GetParameterValue(CYOSPartSlot.catchphrasesuffix); }
		set { SetParameterValue(CYOSPartSlot.catchphrasesuffix, value); }
	}

	/// <summary>
	/// Class and Element are ordinary table slots, so Dump and Compare list them like any part.
	/// </summary>
	public int Class
	{
		get { return GetParameterValue(CYOSPartSlot.characterclass); }
		set { SetParameterValue(CYOSPartSlot.characterclass, value); }
	}

	public int Ears
	{
		get { return GetParameterValue(CYOSPartSlot.ears); }
		set { SetParameterValue(CYOSPartSlot.ears, value); }
	}

	public int EarsSkin
	{
		get { return GetParameterValue(CYOSPartSlot.earsskin); }
		set { SetParameterValue(CYOSPartSlot.earsskin, value); }
	}

	public int EarsPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.earsprimary); }
		set { SetParameterValue(CYOSPartSlot.earsprimary, value); }
	}

	public int EarsSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.earssecondary); }
		set { SetParameterValue(CYOSPartSlot.earssecondary, value); }
	}

	public int EarsTertiary
	{
		get { return GetParameterValue(CYOSPartSlot.earstertiary); }
		set { SetParameterValue(CYOSPartSlot.earstertiary, value); }
	}

	public int Element
	{
		get { return GetParameterValue(CYOSPartSlot.element); }
		set { SetParameterValue(CYOSPartSlot.element, value); }
	}

	public int EyeMaterial
	{
		get { return GetParameterValue(CYOSPartSlot.eyematerial); }
		set { SetParameterValue(CYOSPartSlot.eyematerial, value); }
	}

	public int EyePupil
	{
		get { return GetParameterValue(CYOSPartSlot.eyepupil); }
		set { SetParameterValue(CYOSPartSlot.eyepupil, value); }
	}

	public int EyeSclera
	{
		get { return GetParameterValue(CYOSPartSlot.eyesclera); }
		set { SetParameterValue(CYOSPartSlot.eyesclera, value); }
	}

	public int Head
	{
		get { return GetParameterValue(CYOSPartSlot.head); }
		set { SetParameterValue(CYOSPartSlot.head, value); }
	}

	public int HeadAux1
	{
		get { return GetParameterValue(CYOSPartSlot.headaux1); }
		set { SetParameterValue(CYOSPartSlot.headaux1, value); }
	}

	public int HeadAux2
	{
		get { return GetParameterValue(CYOSPartSlot.headaux2); }
		set { SetParameterValue(CYOSPartSlot.headaux2, value); }
	}

	public int HeadAux3
	{
		get { return GetParameterValue(CYOSPartSlot.headaux3); }
		set { SetParameterValue(CYOSPartSlot.headaux3, value); }
	}

	public int HeadAux4
	{
		get { return GetParameterValue(CYOSPartSlot.headaux4); }
		set { SetParameterValue(CYOSPartSlot.headaux4, value); }
	}

	public int HeadScale
	{
		get { return GetParameterValue(CYOSPartSlot.headscale); }
		set { SetParameterValue(CYOSPartSlot.headscale, value); }
	}

	public int HeadSkinPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.headskinprimary); }
		set { SetParameterValue(CYOSPartSlot.headskinprimary, value); }
	}

	public int HeadSkinSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.headskinsecondary); }
		set { SetParameterValue(CYOSPartSlot.headskinsecondary, value); }
	}

	public int HeadGear
	{
		get { return GetParameterValue(CYOSPartSlot.headgear); }
		set { SetParameterValue(CYOSPartSlot.headgear, value); }
	}

	public int HeadGearPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.headgearprimary); }
		set { SetParameterValue(CYOSPartSlot.headgearprimary, value); }
	}

	public int HeadGearSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.headgearsecondary); }
		set { SetParameterValue(CYOSPartSlot.headgearsecondary, value); }
	}

	public int HeadGearTertiary
	{
		get { return GetParameterValue(CYOSPartSlot.headgeartertiary); }
		set { SetParameterValue(CYOSPartSlot.headgeartertiary, value); }
	}

	public int LegGuards
	{
		get { return GetParameterValue(CYOSPartSlot.legguards); }
		set { SetParameterValue(CYOSPartSlot.legguards, value); }
	}

	public int LegGuardsPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.legguardsprimary); }
		set { SetParameterValue(CYOSPartSlot.legguardsprimary, value); }
	}

	public int LegGuardsSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.legguardssecondary); }
		set { SetParameterValue(CYOSPartSlot.legguardssecondary, value); }
	}

	public int LegGuardsTertiary
	{
		get { return GetParameterValue(CYOSPartSlot.legguardstertiary); }
		set { SetParameterValue(CYOSPartSlot.legguardstertiary, value); }
	}

	public int Legs
	{
		get { return GetParameterValue(CYOSPartSlot.legs); }
		set { SetParameterValue(CYOSPartSlot.legs, value); }
	}

	public int LegsAux1
	{
		get { return GetParameterValue(CYOSPartSlot.legsaux1); }
		set { SetParameterValue(CYOSPartSlot.legsaux1, value); }
	}

	public int LegsAux2
	{
		get { return GetParameterValue(CYOSPartSlot.legsaux2); }
		set { SetParameterValue(CYOSPartSlot.legsaux2, value); }
	}

	public int LegsAux3
	{
		get { return GetParameterValue(CYOSPartSlot.legsaux3); }
		set { SetParameterValue(CYOSPartSlot.legsaux3, value); }
	}

	public int LegsSkinPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.legsskinprimary); }
		set { SetParameterValue(CYOSPartSlot.legsskinprimary, value); }
	}

	public int LegsSkinSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.legsskinsecondary); }
		set { SetParameterValue(CYOSPartSlot.legsskinsecondary, value); }
	}

	public int MuscleScale
	{
		get { return GetParameterValue(CYOSPartSlot.musclescale); }
		set { SetParameterValue(CYOSPartSlot.musclescale, value); }
	}

	public int MusicTheme
	{
		get { return GetParameterValue(CYOSPartSlot.musictheme); }
		set { SetParameterValue(CYOSPartSlot.musictheme, value); }
	}

	public int OffsetPosture
	{
		get { return GetParameterValue(CYOSPartSlot.offsetposture); }
		set { SetParameterValue(CYOSPartSlot.offsetposture, value); }
	}

	public int ParametricHeight
	{
		get { return GetParameterValue(CYOSPartSlot.parametricheight); }
		set { SetParameterValue(CYOSPartSlot.parametricheight, value); }
	}

	public int ParametricLowerBodyMass
	{
		get { return GetParameterValue(CYOSPartSlot.parametriclowerbodymass); }
		set { SetParameterValue(CYOSPartSlot.parametriclowerbodymass, value); }
	}

	public int ParametricUpperBodyMass
	{
		get { return GetParameterValue(CYOSPartSlot.parametricupperbodymass); }
		set { SetParameterValue(CYOSPartSlot.parametricupperbodymass, value); }
	}

	public int ScaleNeckWidth
	{
		get { return GetParameterValue(CYOSPartSlot.scaleneckwidth); }
		set { SetParameterValue(CYOSPartSlot.scaleneckwidth, value); }
	}

	public int ScaleNeckLength
	{
		get { return GetParameterValue(CYOSPartSlot.scalenecklength); }
		set { SetParameterValue(CYOSPartSlot.scalenecklength, value); }
	}

	public int ShoulderGuards
	{
		get { return GetParameterValue(CYOSPartSlot.shoulderguards); }
		set { SetParameterValue(CYOSPartSlot.shoulderguards, value); }
	}

	public int ShoulderGuardsPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.shoulderguardsprimary); }
		set { SetParameterValue(CYOSPartSlot.shoulderguardsprimary, value); }
	}

	public int ShoulderGuardsSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.shoulderguardssecondary); }
		set { SetParameterValue(CYOSPartSlot.shoulderguardssecondary, value); }
	}

	public int ShoulderGuardsTertiary
	{
		get { return GetParameterValue(CYOSPartSlot.shoulderguardstertiary); }
		set { SetParameterValue(CYOSPartSlot.shoulderguardstertiary, value); }
	}

	public int SkinTexture
	{
		get { return GetParameterValue(CYOSPartSlot.skintexture); }
		set { SetParameterValue(CYOSPartSlot.skintexture, value); }
	}

	public int StomachScale
	{
		get { return GetParameterValue(CYOSPartSlot.stomachscale); }
		set { SetParameterValue(CYOSPartSlot.stomachscale, value); }
	}

	public int PrimaryPower
	{
		get { return GetParameterValue(CYOSPartSlot.primarypower); }
		set { SetParameterValue(CYOSPartSlot.primarypower, value); }
	}

	public int SecondaryPower
	{
		get { return GetParameterValue(CYOSPartSlot.secondarypower); }
		set { SetParameterValue(CYOSPartSlot.secondarypower, value); }
	}

	public int TertiaryPower
	{
		get { return GetParameterValue(CYOSPartSlot.tertiarypower); }
		set { SetParameterValue(CYOSPartSlot.tertiarypower, value); }
	}

	public int SoundTheme
	{
		get { return GetParameterValue(CYOSPartSlot.soundtheme); }
		set { SetParameterValue(CYOSPartSlot.soundtheme, value); }
	}

	public int Tail
	{
		get { return GetParameterValue(CYOSPartSlot.tail); }
		set { SetParameterValue(CYOSPartSlot.tail, value); }
	}

	public int TailScale
	{
		get { return GetParameterValue(CYOSPartSlot.tailscale); }
		set { SetParameterValue(CYOSPartSlot.tailscale, value); }
	}

	public int TailSkinPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.tailskinprimary); }
		set { SetParameterValue(CYOSPartSlot.tailskinprimary, value); }
	}

	public int TailSkinSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.tailskinsecondary); }
		set { SetParameterValue(CYOSPartSlot.tailskinsecondary, value); }
	}

	public int Tasset
	{
		get { return GetParameterValue(CYOSPartSlot.tasset); }
		set { SetParameterValue(CYOSPartSlot.tasset, value); }
	}

	public int Torso
	{
		get { return GetParameterValue(CYOSPartSlot.torso); }
		set { SetParameterValue(CYOSPartSlot.torso, value); }
	}

	public int TorsoAux1
	{
		get { return GetParameterValue(CYOSPartSlot.torsoaux1); }
		set { SetParameterValue(CYOSPartSlot.torsoaux1, value); }
	}

	public int TorsoAux2
	{
		get { return GetParameterValue(CYOSPartSlot.torsoaux2); }
		set { SetParameterValue(CYOSPartSlot.torsoaux2, value); }
	}

	public int TorsoAux3
	{
		get { return GetParameterValue(CYOSPartSlot.torsoaux3); }
		set { SetParameterValue(CYOSPartSlot.torsoaux3, value); }
	}

	public int TorsoSkinPrimary
	{
		get { return GetParameterValue(CYOSPartSlot.torsoskinprimary); }
		set { SetParameterValue(CYOSPartSlot.torsoskinprimary, value); }
	}

	public int TorsoSkinSecondary
	{
		get { return GetParameterValue(CYOSPartSlot.torsoskinsecondary); }
		set { SetParameterValue(CYOSPartSlot.torsoskinsecondary, value); }
	}

	public int Voice
	{
		get { return GetParameterValue(CYOSPartSlot.voice); }
		set { SetParameterValue(CYOSPartSlot.voice, value); }
	}

	public int VoiceFx
	{
		get { return GetParameterValue(CYOSPartSlot.voicefx); }
		set { SetParameterValue(CYOSPartSlot.voicefx, value); }
	}

	public int WeaponL
	{
		get { return GetParameterValue(CYOSPartSlot.weaponl); }
		set { SetParameterValue(CYOSPartSlot.weaponl, value); }
	}

	public int WeaponR
	{
		get { return GetParameterValue(CYOSPartSlot.weaponr); }
		set { SetParameterValue(CYOSPartSlot.weaponr, value); }
	}

	/// <summary>
	/// Holds the value that LanguageCodes.ToRalrerex produced from the language manager's setting.
	/// </summary>
	public SkylandersCyos.RalrerexLanguage Language;
	public string ImageFileName;
	/// <summary>
	/// Holds at most one part id per slot; a missing key means the slot is unset.
	/// CYOSPartSlot.invalid is never stored here.
	/// </summary>
	Dictionary<CYOSPartSlot, int> m_ParametersTable;
	/// <summary>
	/// Built by generateCYOSID, and copied unchanged by the copy constructor unless withNewID is
	/// set.
	/// </summary>
	public ulong CYOSID;

	public string GetDescription()
	{
		// Requires the head, torso, arms, legs and tail slots to be present, because the
		// Dictionary indexer throws KeyNotFoundException for a missing key. A recipe from the
		// parameterless constructor throws here until those slots are set. Lines end in CRLF.
		string description = Name + "\r\n";
		description += string.Format("Head ID: {0}\r\n", m_ParametersTable[CYOSPartSlot.head]);
		description += string.Format("Torso ID: {0}\r\n", m_ParametersTable[CYOSPartSlot.torso]);
		description += string.Format("Arms ID: {0}\r\n", m_ParametersTable[CYOSPartSlot.arms]);
		description += string.Format("Legs ID: {0}\r\n", m_ParametersTable[CYOSPartSlot.legs]);
		description += string.Format("Tail ID: {0}\r\n", m_ParametersTable[CYOSPartSlot.tail]);
		return description;
	}

	/// <summary>
	/// Generates a unique CYOSID.
	/// The upper 32 bits hold the low 32 bits of the current timestamp, the next 24 bits hold the
	///		low 24 bits of the device tag, and the lowest 8 bits hold a per-session counter.
	/// </summary>
	/// <returns></returns>
	private UInt64 generateCYOSID()
	{
		// Example: low timestamp bits 0x12345678, device tag 0xAB123456 masked to 0x123456 and
		// shifted to 0x12345600, and counter 7 combine to 0x1234567812345607.
		UInt64 cyosID = 0;
		cyosID |= ((UInt64)(Timestamp.Now & 0xFFFFFFFF) << 32);
		cyosID |= (((UInt64)DeviceTagManager.Instance.DeviceTag & 0x00FFFFFF) << 8);
		// The post-increment puts the counter's old value into the id. The first id of a session
		// therefore ends in 0, and the next call gets 1.
		cyosID |= _CYOSIDSessionCounter++;
		return cyosID;
	}

	public int GetParameterValue(CYOSPartSlot partSlot)
	{
		// -1 is the "unset" answer, so a slot that explicitly stores -1 cannot be told apart from
		// a missing one.
		int retVal = -1;
		if (m_ParametersTable.ContainsKey(partSlot))
		{
			retVal = m_ParametersTable[partSlot];
		}
		return retVal;
	}

	public bool SetParameterValue(CYOSPartSlot partSlot, int partID)
	{
		bool retVal = false;
		// An invalid slot is ignored and reports false, so it never reaches the table.
		if (partSlot != CYOSPartSlot.invalid)
		{
			// The method reports true only when it adds a slot or changes its value. Setting arms
			// to 5 twice returns true and then false.
			if (!m_ParametersTable.ContainsKey(partSlot) ||
				m_ParametersTable[partSlot] != partID)
			{
				m_ParametersTable[partSlot] = partID;
				retVal = true;
			}
		}
		return retVal;
	}

	public string GetSerialized()
	{
		// The serialized form is produced entirely by DWServices.Instance; this class adds nothing
		// to it.
		return DWServices.Instance.SerializeCreatureForDW(this);
	}

	public string Dump(bool numbersOnly = false)
	{
		StringBuilder sb = new StringBuilder();
		// Enum.GetValues yields every CYOSPartSlot member in order of underlying value, including
		// invalid. The invalid line always prints -1, because SetParameterValue never stores that
		// slot.
		foreach (CYOSPartSlot slot in Enum.GetValues(typeof(CYOSPartSlot)))
		{
			// With numbersOnly set, the output is one value per line. The final Name line still
			// keeps its label.
			if (!numbersOnly)
			{
				sb.Append(slot.ToString());
				sb.Append(" = ");
			}
			sb.Append(GetParameterValue(slot).ToString());
			sb.Append("\n");
		}
		sb.Append("Name: " + Name);
		return sb.ToString();
	}

	public string Compare(CreatureRecipe target)
	{
		StringBuilder sb = new StringBuilder();
		bool noMismatch = true;
		
		// Only the slots are compared. Name, Language, ImageFileName, SerialNumber and CYOSID are
		// not, so two recipes with different ids can still report IDENTICAL. A slot unset on both
		// sides compares as -1 = -1.
		foreach (CYOSPartSlot slot in Enum.GetValues(typeof(CYOSPartSlot)))
		{
			int thisValue = GetParameterValue(slot);
			int targetValue = target.GetParameterValue(slot);
			
			// For example, head 12 here against 14 in the target prints "X head: 12 ≠ 14".
			sb.Append((thisValue != targetValue) ? "X " : "  ");
			sb.Append(slot.ToString());
			sb.Append(": ");
			sb.Append(thisValue);
			sb.Append((thisValue != targetValue) ? " ≠ " : " = ");
			sb.Append(targetValue);
			sb.Append("\n");
			
			// Once a mismatch is seen the flag stays false, and the loop still lists every
			// remaining slot.
			noMismatch = noMismatch &&  thisValue == targetValue;
		}
		
		sb.AppendLine((noMismatch) ? "IDENTICAL" : "no match");
		return sb.ToString();
	}

	public void UnlockAllAttachedParts()
	{
		// Snapshot of the part ids in 13 worn slots, taken before any unlock happens.
		// UnlockAttachedPart checks set rewards against this list. Unset slots contribute -1.
		List<int> attachedParts = new List<int>()
		{
			Arms,
			ArmGuards,
			Aura,
			Backpack,
			Ears,
			Head,
			HeadGear,
			LegGuards,
			Legs,
			ShoulderGuards,
			Tail,
			Torso,
			WeaponR,
		};
		
		// The call order sets the order in which the unlock toasts are queued.
		UnlockAttachedPart(                        Arms , attachedParts);
		UnlockAttachedPart(                  ArmGuards  , attachedParts);
		UnlockAttachedPart(                       Aura  , attachedParts);
		UnlockAttachedPart(                   Backpack  , attachedParts);
		UnlockAttachedPart(                       Ears  , attachedParts);
		UnlockAttachedPart(                       Head  , attachedParts);
		UnlockAttachedPart(                   HeadGear  , attachedParts);
		UnlockAttachedPart(                  LegGuards  , attachedParts);
		UnlockAttachedPart(                       Legs  , attachedParts);
		UnlockAttachedPart(              ShoulderGuards , attachedParts);
		UnlockAttachedPart(                       Tail  , attachedParts);
		UnlockAttachedPart(                      Torso  , attachedParts);
		UnlockAttachedPart(                    WeaponR  , attachedParts);
	}

	private void UnlockAttachedPart(int partID, List<int> attachedPartIDs)
	{
		// An already unlocked part is skipped entirely: no toast, no set check and no Sensei
		// unlock. Calling UnlockAllAttachedParts again therefore adds no toasts for those parts.
		if( !UnlocksManager.Instance.IsPartUnlocked(partID) )
		{
			UnlocksManager.Instance.UnlockPart(partID, true);
			GameToastManager.Instance.AddPartUnlockToast(partID);

			// The set lookup comes after the unlock, so AreAllPartsUnlocked counts this part. For
			// example, in a set of three with two parts unlocked earlier, unlocking the third
			// makes the check pass.
			PartSet   set  = PartsManager.PartSetDatabase.FindSetForPart(partID);
			// The set-complete toast is raised only when the reward is still locked and is not
			// among the worn parts. A worn reward goes through UnlockAttachedPart itself and gets
			// its own part toast.
			if( set != null && set.AreAllPartsUnlocked() && !UnlocksManager.Instance.IsPartUnlocked(set.RewardPart) && !attachedPartIDs.Contains(set.RewardPartID) )
				GameToastManager.Instance.AddSetCompleteToast(set);

			// If the unlocked part happens to be one of the Sensei unlock parts, unlock
			//	the Sensei too
			if( SenseiPartUnlockDictionary.Instance.ContainsValue(partID) )
			{
				// After the ContainsValue check, the full scan unlocks and toasts every SenseiType
				// mapped to this part, not only the first one found.
				foreach (KeyValuePair<SenseiType, int> senseiPart in SenseiPartUnlockDictionary.Instance)
				{
					if( senseiPart.Value == partID )
					{
						UnlocksManager.Instance.UnlockSensei(senseiPart.Key);
						GameToastManager.Instance.AddSenseiUnlockToast(senseiPart.Key);
					}
				}
			}
		}
	}
}
