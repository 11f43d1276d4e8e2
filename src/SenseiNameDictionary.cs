/*
 * Maps each SenseiType to the display name shown for that mentor, such as DrKrankcase to "Dr.
 * Krankcase". Names that differ in spelling from the enum, like Hoodsickle to "Hood Sickle" or
 * Painyatta to "Pain-Yatta", come only from this table. The private constructor fills it once when
 * the static field is initialized, and every caller reads the same shared Instance. Its 29 keys
 * are the same ones used by the part unlock and asset tables.
 */
using System.Collections.Generic;

public class SenseiNameDictionary : Dictionary<SenseiType, string>
{
    /// <summary>
    /// Created eagerly by the static initializer, so the table is already complete when any reader
    /// reaches Instance.
    /// </summary>
    private static SenseiNameDictionary s_Instance = new SenseiNameDictionary();

    private SenseiNameDictionary()
    {
        this[SenseiType.AirStrike] = "Air Strike";
        this[SenseiType.Ambush] = "Ambush";
        this[SenseiType.Aurora] = "Aurora";
        this[SenseiType.BadJuju] = "Bad Juju";
        this[SenseiType.Barbella] = "Barbella";
        this[SenseiType.BlasterTron] = "Blaster-Tron";
        this[SenseiType.BoomBloom] = "Boom Bloom";
        this[SenseiType.Buckshot] = "Buckshot";
        this[SenseiType.ChainReaction] = "Chain Reaction";
        this[SenseiType.ChompyMage] = "Chompy Mage";
        this[SenseiType.Chopscotch] = "Chopscotch";
        this[SenseiType.DrKrankcase] = "Dr. Krankcase";
        this[SenseiType.Ember] = "Ember";
        this[SenseiType.FlareWolf] = "Flare Wolf";
        this[SenseiType.GoldenQueen] = "Golden Queen";
        this[SenseiType.GraveClobber] = "Grave Clobber";
        this[SenseiType.Hoodsickle] = "Hood Sickle";
        this[SenseiType.Kaos] = "Kaos";
        this[SenseiType.KingPen] = "King Pen";
        this[SenseiType.Mysticat] = "Mysticat";
        this[SenseiType.Painyatta] = "Pain-Yatta";
        this[SenseiType.PitBoss] = "Pit Boss";
        this[SenseiType.RoBow] = "Ro-Bow";
        this[SenseiType.Starcast] = "Starcast";
        this[SenseiType.TaeKwonCrow] = "Tae Kwon Crow";
        this[SenseiType.Tidepool] = "Tidepool";
        this[SenseiType.TriTip] = "Tri-Tip";
        this[SenseiType.WildStorm] = "Wild Storm";
        this[SenseiType.Wolfgang] = "Wolfgang";
    }

    public static SenseiNameDictionary Instance
    {
        get
        {
            return s_Instance;
        }
    }
}
