/*
 * The senseis a creature can train with; invalid stands for none and follows them all.
 */
public enum SenseiType
{
    AirStrike,
    Ambush,
    Aurora,
    BadJuju,
    Barbella,
    BlasterTron,
    BoomBloom,
    Buckshot,
    ChainReaction,
    ChompyMage,
    Chopscotch,
    DrKrankcase,
    Ember,
    FlareWolf,
    GoldenQueen,
    GraveClobber,
    Hoodsickle,
    Kaos,
    KingPen,
    Mysticat,
    Painyatta,
    PitBoss,
    RoBow,
    Starcast,
    TaeKwonCrow,
    Tidepool,
    TriTip,
    WildStorm,
    Wolfgang,
    // Last, so loops from AirStrike up to invalid cover every sensei.
    invalid,
}
