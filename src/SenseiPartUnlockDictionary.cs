/*
 * Maps each of the 29 SenseiType values to one integer, held in a shared table that the private
 * constructor builds once and that callers reach through Instance. The keys are the same as in the
 * name and asset tables. Looking up an enum value that the constructor does not add makes the
 * indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;

public class SenseiPartUnlockDictionary : Dictionary<SenseiType, int>
{
	private static SenseiPartUnlockDictionary s_Instance = new SenseiPartUnlockDictionary();

	private SenseiPartUnlockDictionary()
	{
		// Numbers are stored exactly as written; nothing here checks them against loaded parts.
		this[SenseiType.AirStrike] = 13041;
		this[SenseiType.Ambush] = 14094;
		this[SenseiType.Aurora] = 14058;
		this[SenseiType.BadJuju] = 14088;
		this[SenseiType.Barbella] = 11035;
		this[SenseiType.BlasterTron] = 14092;
		this[SenseiType.BoomBloom] = 14096;
		this[SenseiType.Buckshot] = 10008;
		this[SenseiType.ChainReaction] = 14095;
		this[SenseiType.ChompyMage] = 13031;
		this[SenseiType.Chopscotch] = 14011;
		this[SenseiType.DrKrankcase] = 14089;
		this[SenseiType.Ember] = 14075;
		this[SenseiType.FlareWolf] = 14066;
		this[SenseiType.GoldenQueen] = 14021;
		this[SenseiType.GraveClobber] = 10019;
		this[SenseiType.Hoodsickle] = 13003;
		this[SenseiType.Kaos] = 13002;
		this[SenseiType.KingPen] = 14002;
		this[SenseiType.Mysticat] = 15016;
		this[SenseiType.Painyatta] = 13007;
		this[SenseiType.PitBoss] = 10052;
		this[SenseiType.RoBow] = 14070;
		this[SenseiType.Starcast] = 12016;
		this[SenseiType.TaeKwonCrow] = 13006;
		this[SenseiType.Tidepool] = 14093;
		this[SenseiType.TriTip] = 14028;
		this[SenseiType.WildStorm] = 10007;
		this[SenseiType.Wolfgang] = 3053;
	}

	public static SenseiPartUnlockDictionary Instance
	{
		get
		{
			return s_Instance;
		}
	}
}
