/*
 * Pairs each sensei with the asset name its resources are filed under, a numeric id and a voice
 * pitch multiplier. SenseiAssetData turns a semitone offset into a playback pitch ratio when it is
 * constructed. SenseiAssetDictionary holds one such record for each of the 29 SenseiType values in
 * a single shared instance, built when the static field is initialized. Callers look records up by
 * enum through Instance.
 */
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The data of a single sensei in the dictionary: its asset name, its id and its voice pitch.
/// </summary>
public class SenseiAssetData
{
	/// <summary>
	/// Often differs from the display name, e.g. Aurora is filed as "eona" and FlareWolf as
	/// "firefox".
	/// </summary>
	public readonly string AssetName;
	public readonly int  Id;
	public readonly float Pitch;

	public SenseiAssetData(string assetName, int id, float semitones = 0)
	{
		AssetName = assetName;
		Id = id;

		// Equal temperament: each semitone multiplies the ratio by the twelfth root of two, so the
		// result is 2^(semitones/12). The default of 0 gives 1.0 (unchanged pitch), BoomBloom's 2
		// gives about 1.122, and 12 would double the pitch.
		Pitch = Mathf.Pow(Mathf.Pow(2f, 1f/12f), semitones);
	}
}

/// <summary>
/// The dictionary from the enum of the sensei to the data about its assets.
/// </summary>
public class SenseiAssetDictionary : Dictionary<SenseiType, SenseiAssetData>
{
	private static SenseiAssetDictionary s_Instance = new SenseiAssetDictionary();

	private SenseiAssetDictionary()
	{
		this[SenseiType.AirStrike] = new SenseiAssetData("cyclone", 3995);
		this[SenseiType.Ambush] = new SenseiAssetData("weed_whacker", 15746);
		this[SenseiType.Aurora] = new SenseiAssetData("eona", 4635);
		this[SenseiType.BadJuju] = new SenseiAssetData("bad_juju", 13930);
		this[SenseiType.Barbella] = new SenseiAssetData("boulderella", 15722);
		this[SenseiType.BlasterTron] = new SenseiAssetData("blastertron", 15720);
		// The only entry that passes a semitone offset; every other sensei keeps a pitch of 1.
		this[SenseiType.BoomBloom] = new SenseiAssetData("awesome_blossom", 3090, 2);
		this[SenseiType.Buckshot] = new SenseiAssetData("light_goat", 3662);
		this[SenseiType.ChainReaction] = new SenseiAssetData("chain_reaction", 4995);
		this[SenseiType.ChompyMage] = new SenseiAssetData("chompy_mage", 328);
		this[SenseiType.Chopscotch] = new SenseiAssetData("grim_cleaver", 3392);
		this[SenseiType.DrKrankcase] = new SenseiAssetData("dr_krankcase", 13196);
		this[SenseiType.Ember] = new SenseiAssetData("ember", 4175);
		this[SenseiType.FlareWolf] = new SenseiAssetData("firefox", 4331);
		this[SenseiType.GoldenQueen] = new SenseiAssetData("golden_queen", 13929);
		this[SenseiType.GraveClobber] = new SenseiAssetData("graveclobber", 13932);
		this[SenseiType.Hoodsickle] = new SenseiAssetData("hood_sickle", 13931);
		this[SenseiType.Kaos] = new SenseiAssetData("kaos", 9189);
		this[SenseiType.KingPen] = new SenseiAssetData("king_pen", 1426);
		this[SenseiType.Mysticat] = new SenseiAssetData("cat_sphynx", 4725);
		this[SenseiType.Painyatta] = new SenseiAssetData("painyatta", 13928);
		this[SenseiType.PitBoss] = new SenseiAssetData("viper", 3482);
		this[SenseiType.RoBow] = new SenseiAssetData("robo_hood", 4815);
		this[SenseiType.Starcast] = new SenseiAssetData("dark_star", 3905);
		this[SenseiType.TaeKwonCrow] = new SenseiAssetData("tae_kwon_crow", 13934);
		this[SenseiType.Tidepool] = new SenseiAssetData("aquamarine", 5085);
		this[SenseiType.TriTip] = new SenseiAssetData("tri_tip", 1276);
		this[SenseiType.WildStorm] = new SenseiAssetData("air_knight", 4905);
		this[SenseiType.Wolfgang] = new SenseiAssetData("wolfgang", 495);
	}

	public static SenseiAssetDictionary Instance
	{
		get
		{
			return s_Instance;
		}
	}
}
