/*
 * Declares every creature parameter packed after the headers, in the exact order their bit fields
 * follow one another, so adding, removing or reordering an entry shifts every later field. Each
 * entry's range fixes its width: fourteen thousand-value fields take 10 bits, the six sliders take
 * 4 bits and each colour takes 7 bits. With the ranges shown the list totals 547 bits. The reader
 * maps entries to recipe slots by name, so names must match its reverse lookup exactly.
 */
using System;
using System.Collections.Generic;

public class ChirpParameterSettingsList : List<ChirpParameterSettings>
{
	public ChirpParameterSettingsList()
		: base()
	{
		// 1000 values plus the -1 code make 1001, so each weapon takes 10 bits, and an all-ones
		// 1023 decodes as -1.
		AddParameter("weaponR", 0, 30000, 30999, 0, String.Empty, true);
		AddParameter("weaponL", 0, 30000, 30999, 0, String.Empty, true);
		AddParameter("Back Attachment (Wings / Backpack)", -1, 13000, 13999, 0, String.Empty, true);
		AddParameter("Hat", -1, 14000, 14999, 0, String.Empty, true);
		AddParameter("armorLeg", -1, 11000, 11999, 0, String.Empty, true);
		AddParameter("armorArm", -1, 10000, 10999, 0, String.Empty, true);
		AddParameter("armorShoulder", -1, 12000, 12999, 0, String.Empty, true);
		AddParameter("Ear", -1, 16000, 16999, 0, String.Empty, true);
		// Nine values with no -1 code fit in 4 bits, so a slider always decodes to a number and
		// never to -1.
		AddParameter("parametricLowerBodyMass", 4, 0, 8, 0, String.Empty, false);
		AddParameter("parametricUpperBodyMass", 4, 0, 8, 0, String.Empty, false);
		AddParameter("parametricHeight", 4, 0, 8, 0, String.Empty, false);
		AddParameter("muscleScale", 4, 0, 8, 0, String.Empty, false);
		AddParameter("head scale", 4, 0, 8, 0, String.Empty, false);
		AddParameter("scaleTailWidth", 4, 0, 8, 0, String.Empty, false);
		AddParameter("head", 0, 0, 999, 0, "eCPT_Head", true);
		AddParameter("torso", 0, 1000, 1999, 1, "eCPT_Torso", true);
		AddParameter("arms", 0, 2000, 2999, 2, "eCPT_Arms", true);
		AddParameter("legs", 0, 3000, 3999, 3, "eCPT_Legs", true);
		// Only 100 tail values plus the -1 code, 101 in all, so the tail fits in 7 bits.
		AddParameter("tail", 0, 15000, 15099, 4, "eCPT_Tail", true);
		// Colours leave out the -1 code, so 0..127 is exactly 128 values in 7 bits; turning the
		// code on would widen each colour to 8 bits and move every later field.
		AddParameter("Head Skin Primary", 0, 0, 127, 1, "eCPT_Head", false);
		AddParameter("Head Skin Secondary", 0, 0, 127, 2, "eCPT_Head", false);
		AddParameter("Head Aux 1", 0, 0, 127, 3, "eCPT_Head", false);
		AddParameter("Head Aux 2", 0, 0, 127, 4, "eCPT_Head", false);
		AddParameter("Head Aux 3", 0, 0, 127, 5, "eCPT_Head", false);
		AddParameter("Ear Skin", 0, 0, 127, 6, "eCPT_Ears", false);
		AddParameter("Arms Skin Primary", 0, 0, 127, 7, "eCPT_Arms", false);
		AddParameter("Arms Skin Secondary", 0, 0, 127, 8, "eCPT_Arms", false);
		AddParameter("Arms Aux 1", 0, 0, 127, 9, "eCPT_Arms", false);
		AddParameter("Arms Aux 2", 0, 0, 127, 10, "eCPT_Arms", false);
		AddParameter("Arms Aux 3", 0, 0, 127, 11, "eCPT_Arms", false);
		AddParameter("Torso Skin Primary", 0, 0, 127, 12, "eCPT_Torso", false);
		AddParameter("Torso Skin Secondary", 0, 0, 127, 13, "eCPT_Torso", false);
		AddParameter("Torso Aux 1", 0, 0, 127, 14, "eCPT_Torso", false);
		AddParameter("Torso Aux 2", 0, 0, 127, 15, "eCPT_Torso", false);
		AddParameter("Torso Aux 3", 0, 0, 127, 16, "eCPT_Torso", false);
		AddParameter("Legs Skin Primary", 0, 0, 127, 17, "eCPT_Legs", false);
		AddParameter("Legs Skin Secondary", 0, 0, 127, 18, "eCPT_Legs", false);
		AddParameter("Legs Aux 1", 0, 0, 127, 19, "eCPT_Legs", false);
		AddParameter("Legs Aux 2", 0, 0, 127, 20, "eCPT_Legs", false);
		AddParameter("Legs Aux 3", 0, 0, 127, 21, "eCPT_Legs", false);
		// List order, not slot number, sets the bit order, so Eye Pupil is read before Eye Sclera
		// even though its slot is higher.
		AddParameter("Eye Pupil", 0, 0, 127, 23, "eCPT_Head", false);
		AddParameter("Eye Sclera", 0, 0, 127, 22, "eCPT_Head", false);
		AddParameter("Tail Skin Primary", 0, 0, 127, 24, "eCPT_Tail", false);
		AddParameter("Tail Skin Secondary", 0, 0, 127, 25, "eCPT_Tail", false);
		AddParameter("Ears Primary", 0, 0, 127, 26, "eCPT_Ears", false);
		AddParameter("Ears Secondary", 0, 0, 127, 27, "eCPT_Ears", false);
		AddParameter("Ears Tertiary", 0, 0, 127, 28, "eCPT_Ears", false);
		AddParameter("Helmet Primary", 0, 0, 127, 32, "eCPT_Helmet", false);
		AddParameter("Helmet Secondary", 0, 0, 127, 33, "eCPT_Helmet", false);
		AddParameter("Helmet Tertiary", 0, 0, 127, 34, "eCPT_Helmet", false);
		AddParameter("Arm Guards Primary", 0, 0, 127, 35, "eCPT_ArmorArms", false);
		AddParameter("Arm Guards Secondary", 0, 0, 127, 36, "eCPT_ArmorArms", false);
		AddParameter("Arm Guards Tertiary", 0, 0, 127, 37, "eCPT_ArmorArms", false);
		AddParameter("Shoulder Guards Primary", 0, 0, 127, 38, "eCPT_Shoulder", false);
		AddParameter("Shoulder Guards Secondary", 0, 0, 127, 39, "eCPT_Shoulder", false);
		AddParameter("Shoulder Guards Tertiary", 0, 0, 127, 40, "eCPT_Shoulder", false);
		AddParameter("Backpack Primary", 0, 0, 127, 41, "eCPT_Backpack", false);
		AddParameter("Backpack Secondary", 0, 0, 127, 42, "eCPT_Backpack", false);
		AddParameter("Backpack Tertiary", 0, 0, 127, 43, "eCPT_Backpack", false);
		AddParameter("Leg Guards Primary", 0, 0, 127, 44, "eCPT_ArmorLegs", false);
		AddParameter("Leg Guards Secondary", 0, 0, 127, 45, "eCPT_ArmorLegs", false);
		AddParameter("Leg Guards Tertiary", 0, 0, 127, 46, "eCPT_ArmorLegs", false);
		AddParameter("SecondaryPower", -1, 20000, 20999, 0, String.Empty, true);
		AddParameter("TertiaryPower", -1, 21000, 21999, 0, String.Empty, true);
		// 64 classes plus the -1 code make 65 values, which need 7 bits.
		AddParameter("Class", -1, 0, 63, 0, String.Empty, true);
		// 33134..33166 is 33 values, 34 with -1, so Aura takes 6 bits; eyeMaterial below is sized
		// the same way.
		AddParameter("Aura", -1, 33134, 33166, 0, String.Empty, true);
		// 200 values plus -1 need 8 bits; the catchphrases, musicTheme and voice have the same
		// width.
		AddParameter("soundTheme", -1, 32600, 32799, 0, String.Empty, true);
		AddParameter("eyeMaterial", -1, 33167, 33199, 0, String.Empty, true);
		AddParameter("catchphrase1", -1, 32000, 32199, 0, String.Empty, true);
		AddParameter("catchphrase2", -1, 32200, 32399, 0, String.Empty, true);
		AddParameter("musicTheme", -1, 32400, 32599, 0, String.Empty, true);
		AddParameter("voice", -1, 32800, 32999, 0, String.Empty, true);
		// 100 values plus -1 need 7 bits.
		AddParameter("voiceFx", -1, 33000, 33099, 0, String.Empty, true);
		// 500 values plus -1 make 501, so the primary power is the only 9-bit field and the last
		// one read.
		AddParameter("PrimaryPower", -1, 22000, 22499, 0, String.Empty, true);
	}

	public void AddParameter(string name, int defaultValue, int min, int max, int slot, string partType, bool encodeNegativeOne)
	{
		Add(new ChirpParameterSettings(name, defaultValue, min, max, slot, partType, encodeNegativeOne));
	}
}
