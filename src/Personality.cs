/*
 * Defines the catalogue of personality choices for a creation: music themes, sound effect themes,
 * voices and voice styles, plus catch phrase prefix and suffix enums. Every choice derives from
 * PersonalityType, which holds a display key and an icon name. Music, effect and voice entries add
 * an asset name and a numeric ID, while styles describe audio settings built from the nested
 * LowPass, HighPass, Chorus and Echo classes. The static arrays in Personality hold the fixed
 * entries, and FindIndexOfId turns a stored ID back into an array position.
 */
using System;
using UnityEngine;

/// <summary>
/// Base for every personality option; both fields are set once in the constructor and read-only
/// after.
/// </summary>
public class PersonalityType
{
    public readonly string DisplayKey;
    public readonly string IconName;

    public PersonalityType(string displayKey, string iconName)
    {
        DisplayKey = displayKey;
        IconName = iconName;
    }

    /// <summary>
    /// Uses the runtime type name, so a music entry with display key "Funk" prints as
    /// PersonalityMusicType(Funk) rather than the base class name.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}({1})", GetType().Name, DisplayKey);
    }
}

/// <summary>
/// Adds the asset name and the ID that FindIndexOfId searches on; the None entries in the arrays
/// use an empty asset name.
/// </summary>
public class PersonalityAssetType : PersonalityType
{
    public readonly string AssetName;
    public readonly int ID;

    public PersonalityAssetType(string displayKey, string iconName, string assetName, int id)
        : base(displayKey, iconName)
    {
        AssetName = assetName;
        ID = id;
    }
}

/// <summary>
/// Adds nothing to its base; the separate type lets music entries be told apart from effect entries
/// by type.
/// </summary>
public class PersonalityMusicType : PersonalityAssetType
{
    public PersonalityMusicType(string displayKey, string iconName, string assetName, int id)
        : base(displayKey, iconName, assetName, id)
    {
    }
}

public class PersonalityEffectType : PersonalityAssetType
{
    public PersonalityEffectType(string displayKey, string iconName, string assetName, int id)
        : base(displayKey, iconName, assetName, id)
    {
    }
}

public class PersonalityVoiceType : PersonalityAssetType
{
    /// <summary>
    /// A second number kept apart from ID; the None voice uses -1 here while every other voice has
    /// a positive value.
    /// </summary>
    public readonly int Index;

    public PersonalityVoiceType(string displayKey, string iconName, string assetName, int id, int index)
        : base(displayKey, iconName, assetName, id)
    {
        Index = index;
    }
}

/// <summary>
/// Describes a voice style as playback rate, pitch, distortion, an optional reverb preset and four
/// optional filters. It has no asset name and does not derive from PersonalityAssetType, so
/// FindIndexOfId cannot search sStyles.
/// </summary>
public class PersonalityStyleType : PersonalityType
{
    public readonly float PlaybackRate;
    public readonly float Pitch;
    public readonly float Distortion;
    /// <summary>
    /// Nullable, so a style can leave reverb unset; the four filter fields use null the same way.
    /// </summary>
    public readonly AudioReverbPreset? Reverb;
    public readonly Personality.LowPass LowPass;
    public readonly Personality.HighPass HighPass;
    public readonly Personality.Chorus Chorus;
    public readonly Personality.Echo Echo;
    /// <summary>
    /// Plays the same role as the asset types' ID; the sStyles values run from 33000 to 33012.
    /// </summary>
    public readonly int ID;

    /// <summary>
    /// Shortcut for styles with only rate and pitch: it chains to the full constructor with
    /// distortion 0 and no reverb or filters.
    /// </summary>
    public PersonalityStyleType(string displayKey, string iconName, float playbackRate, float pitch, int id)
        : this(displayKey, iconName, playbackRate, pitch, 0.0f, null, null, null, null, null, id)
    {
    }

    public PersonalityStyleType(string displayKey, string iconName,
                                float playbackRate, float pitch, float distortion, AudioReverbPreset? reverb,
                                Personality.LowPass lowPass, Personality.HighPass highPass,
                                Personality.Chorus chorus, Personality.Echo echo,
                                int id)
        : base(displayKey, iconName)
    {
        // Stores every argument unchanged, with no range checks, so nulls and zero values pass
        // straight through.
        PlaybackRate = playbackRate;
        Pitch = pitch;
        Distortion = distortion;
        Reverb = reverb;
        LowPass = lowPass;
        HighPass = highPass;
        Chorus = chorus;
        Echo = echo;
        ID = id;
    }
}

public static class Personality
{
    /// <summary>
    /// Members take consecutive values from 0 except where set explicitly, so ForecastCallsFor is 0
    /// and TimeFor is 29. Reordering, inserting or removing a member shifts every value after it up
    /// to the next explicit one.
    /// </summary>
    public enum CatchPhrasePrefix
    {
        ForecastCallsFor,          // PHRASE_FORECASTCALLSFOR
        TheWindHowlsFor,           // PHRASE_THEWINDHOWLSFOR
        Fear,                      // PHRASE_FEAR
        CowerBefore,               // PHRASE_COWERBEFORE
        IDig,                      // PHRASE_IDIG
        RockOn,                    // PHRASE_ROCKON
        FiredUpFor,                // PHRASE_FIREDUPFOR
        SomethingsBurningMustBe,   // PHRASE_SOMETHINGSBURNINGMUSTBE
        ILiveFor,                  // PHRASE_ILIVEFOR
        RootingFor,                // PHRASE_ROOTINGFOR
        ShiningThrough,            // PHRASE_SHININGTHROUGH
        CantHoldACandleTo,         // PHRASE_CANTHOLDACANDLETO
        ISummon,                   // PHRASE_ISUMMON
        DestinedFor,               // PHRASE_DESTINEDFOR
        Engage,                    // PHRASE_ENGAGE
        FueledBy,                  // PHRASE_FUELEDBY
        BeAfraidOf,                // PHRASE_BEAFRAIDOF
        HauntedBy,                 // PHRASE_HAUNTEDBY
        RainDown,                  // PHRASE_RAINDOWN
        MakingASplashWith,         // PHRASE_MAKINGASPLASHWITH
        AllHail,                   // PHRASE_ALLHAIL
        PortalMasterGrantMe,       // PHRASE_PORTALMASTERGRANTME
        CheckOut,                  // PHRASE_CHECKOUT
        IWillAvenge,               // PHRASE_IWILLAVENGE
        ILike,                     // PHRASE_ILIKE
        DontMessWith,              // PHRASE_DONTMESSWITH
        ThisOneGoesOutTo,          // PHRASE_THISONEGOESOUTTO
        YouCantHandle,             // PHRASE_YOUCANTHANDLE
        PartyWith,                 // PHRASE_PARTYWITH
        TimeFor,                   // PHRASE_TIMEFOR
        /// <summary>
        /// Starts a new run at 31, leaving 30 unused; ImCrazyFor then follows as 32.
        /// </summary>
        DontForget = 31,           // PHRASE_DONTFORGET
        ImCrazyFor,                // PHRASE_IMCRAZYFOR
        ThisLooksLikeAJobFor,      // PHRASE_THISLOOKSLIKEaJOBFOR
        MakeWayFor,                // PHRASE_MAKEWAYFOR
        YoureNoMatchFor,           // PHRASE_YOURENOMATCHFOR
        SayHelloTo,                // PHRASE_SAYHELLOTO
        PrepareToFace,             // PHRASE_PREPARETOFACE
        NeverUnderestimate,        // PHRASE_NEVERUNDERESTIMATE
        ImAllAbout,                // PHRASE_IMALLABOUT
        TooCoolFor,                // PHRASE_TOOCOOLFOR
        ThePasswordIs,             // PHRASE_THEPASSWORDIS
        GetReadyFor,               // PHRASE_GETREADYFOR
        Unleash,                   // PHRASE_UNLEASH
        /// <summary>
        /// Leaves 44 unused, so the members after it run from 46 up to IAmOneWith at 58.
        /// </summary>
        CantStop = 45,             // PHRASE_CANTSTOP
        YouCanCountOn,             // PHRASE_YOUCANCOUNTON
        HearThatSoundsLike,        // PHRASE_HEARTHATSOUNDSLIKE
        NoOneExpects,              // PHRASE_NOONEEXPECTS
        MasterOf,                  // PHRASE_MASTEROF
        IRuleOver,                 // PHRASE_IRULEOVER
        NothingBetterThan,         // PHRASE_NOTHINGBETTERTHAN
        KnockKnockWhosThere,       // PHRASE_KNOCKKNOCKWHOSTHERE
        TheReturnOf,               // PHRASE_THERETURNOF
        StrengthCourageAnd,        // PHRASE_STRENGTHCOURAGEAND
        Behold,                    // PHRASE_BEHOLD
        BewareOf,                  // PHRASE_BEWAREOF
        BraceFor,                  // PHRASE_BRACEFOR
        IAmOneWith                 // PHRASE_IAMONEWITH
    };

    /// <summary>
    /// Each implicit value equals the number in the member's PHRASE_SUFFIX key, e.g. TheStorm is 0
    /// and MyUltimateAwesomeness is 56; the explicit values below keep that match where the key
    /// numbers skip.
    /// </summary>
    public enum CatchPhraseSuffix
    {
        TheStorm,          // PHRASE_SUFFIX_00
        TheAir,            // PHRASE_SUFFIX_01
        TheDark,           // PHRASE_SUFFIX_02
        Doom,              // PHRASE_SUFFIX_03
        TheUnknown,        // PHRASE_SUFFIX_04
        FallingRocks,      // PHRASE_SUFFIX_05
        RockAndRoll,       // PHRASE_SUFFIX_06
        TheEarth,          // PHRASE_SUFFIX_07
        Explosives,        // PHRASE_SUFFIX_08
        Fire_CATCHPHRASE,  // PHRASE_SUFFIX_09
        FlowerPower,       // PHRASE_SUFFIX_10
        Life_CATCHPHRASE,  // PHRASE_SUFFIX_11
        PureRadiance,      // PHRASE_SUFFIX_12
        TheLight,          // PHRASE_SUFFIX_13
        Glitter,           // PHRASE_SUFFIX_14
        Magic_CATCHPHRASE, // PHRASE_SUFFIX_15
        TheMachines,       // PHRASE_SUFFIX_16
        MySuperiorTechnology, // PHRASE_SUFFIX_17
        ZombieDanceParties,   // PHRASE_SUFFIX_18
        TheUndead,            // PHRASE_SUFFIX_19
        MyNightmare,       // PHRASE_SUFFIX_20
        TheTide,           // PHRASE_SUFFIX_21
        Water_CATCHPHRASE, // PHRASE_SUFFIX_22
        MyArrows,          // PHRASE_SUFFIX_23
        MyBow,             // PHRASE_SUFFIX_24
        MyMissiles,        // PHRASE_SUFFIX_25
        TheBoom,           // PHRASE_SUFFIX_26
        MyBlades,          // PHRASE_SUFFIX_27
        MyMoves,           // PHRASE_SUFFIX_28
        MyBarbarianMagnetism, // PHRASE_SUFFIX_29
        MyClub,            // PHRASE_SUFFIX_30
        MyMuscles,         // PHRASE_SUFFIX_31
        MyKnuckles,        // PHRASE_SUFFIX_32
        MyWand,            // PHRASE_SUFFIX_33
        TheCosmos,         // PHRASE_SUFFIX_34
        MyStaff,           // PHRASE_SUFFIX_35
        DoubleTrouble,     // PHRASE_SUFFIX_36
        TheBigGuns,        // PHRASE_SUFFIX_37
        MyBlasters,        // PHRASE_SUFFIX_38
        MySword,           // PHRASE_SUFFIX_39
        MySteel,           // PHRASE_SUFFIX_40
        MyThrowingStars,   // PHRASE_SUFFIX_41
        MySpeed,           // PHRASE_SUFFIX_42
        Mystery,           // PHRASE_SUFFIX_43
        Techno,            // PHRASE_SUFFIX_44
        Emotion,           // PHRASE_SUFFIX_45
        TheMonkeys,        // PHRASE_SUFFIX_46
        Hugs,              // PHRASE_SUFFIX_47
        MySarcasm,         // PHRASE_SUFFIX_48
        TheBananas,        // PHRASE_SUFFIX_49
        Heroism,           // PHRASE_SUFFIX_50
        Hilarity,          // PHRASE_SUFFIX_51
        MyWrath,           // PHRASE_SUFFIX_52
        Glory,             // PHRASE_SUFFIX_53
        MyPower,           // PHRASE_SUFFIX_54
        Victory,           // PHRASE_SUFFIX_55
        MyUltimateAwesomeness, // PHRASE_SUFFIX_56
        /// <summary>
        /// Key 57 has no member, so this is set to 58 and MyValor follows as 59 to match its key.
        /// </summary>
        Evil = 58,         // PHRASE_SUFFIX_58
        MyValor,           // PHRASE_SUFFIX_59
        ThePancakeHouse,   // PHRASE_SUFFIX_60
        Pizza,             // PHRASE_SUFFIX_61
        TheMusic,          // PHRASE_SUFFIX_62
        Justice,           // PHRASE_SUFFIX_63
        MyFriends,         // PHRASE_SUFFIX_64
        TheFuture,         // PHRASE_SUFFIX_65
        Pinatas,           // PHRASE_SUFFIX_66
        Disaster,          // PHRASE_SUFFIX_67
        /// <summary>
        /// Jumps over 68 so the value matches key 69.
        /// </summary>
        Nothing = 69       // PHRASE_SUFFIX_69
    };

    /// <summary>
    /// Holds parameters only; PersonalityStyleType keeps a reference to one per style, and null
    /// there means no low pass. HighPass, Chorus and Echo below follow the same pattern.
    /// </summary>
    public class LowPass
    {
        public readonly float Cutoff, Resonance;
        public LowPass(float cutoff, float resonance) { Cutoff = cutoff; Resonance = resonance; }
    }

    public class HighPass
    {
        public readonly float Cutoff, Resonance;
        public HighPass(float cutoff, float resonance) { Cutoff = cutoff; Resonance = resonance; }
    }

    public class Chorus
    {
        public readonly int DelayMs;
        public readonly float Rate, Depth;
        public Chorus(int delayMs, float rate, float depth) { DelayMs = delayMs; Rate = rate; Depth = depth; }
    }

    public class Echo
    {
        public readonly int DelayMs;
        public readonly float Decay, DryMix, WetMix;
        public Echo(int delayMs, float decay, float dryMix, float wetMix) { DelayMs = delayMs; Decay = decay; DryMix = dryMix; WetMix = wetMix; }
    }

    public const int CatchPhraseSuffixOffset = 59;

    /// <summary>
    /// Array order differs from ID order (Trance, 32409, sits at index 2), so an entry is located
    /// with FindIndexOfId rather than by arithmetic on its ID. Index 0 is the None entry with an
    /// empty asset name.
    /// </summary>
    public static PersonalityMusicType[] sMusicThemes =
    {
        new PersonalityMusicType("None", "None", string.Empty, 32400),
        new PersonalityMusicType("Funk", "Disco", "Funk", 32401),
        new PersonalityMusicType("A State Of Trance", "IntenseElectronic", "Trance", 32409),
        new PersonalityMusicType("Rock", "Rock", "Rock", 32406),
        new PersonalityMusicType("Hip Hop", "OldSkoolHipHop", "HipHop", 32404),
        new PersonalityMusicType("Electronic", "Electronic", "Electronic", 32402 ),
        new PersonalityMusicType("Ska", "Reggae", "Ska", 32405 ),
        new PersonalityMusicType("Fiesta", "Magical", "Fiesta", 32407 ),
        new PersonalityMusicType("Country", "Country", "Country", 32403 ),
        new PersonalityMusicType("Jazz", "Jazz", "Jazz", 32408 ),
    };

    /// <summary>
    /// Same layout as the music themes: None first at index 0 with ID 32600, the rest out of ID
    /// order, e.g. Cartoon 32601 at index 2 after Video Game 32602.
    /// </summary>
    public static PersonalityEffectType[] sEffectThemes =
    {
        new PersonalityEffectType("None", "None", string.Empty, 32600),
        new PersonalityEffectType("Video Game", "VideoGame", "video_game", 32602),
        new PersonalityEffectType("Cartoon", "Cartoon", "cartoon", 32601),
        new PersonalityEffectType("Gassy", "Gassy", "gassy", 32603),
        new PersonalityEffectType("Animal", "Animals", "animal", 32607),
        new PersonalityEffectType("Burpy", "Mouth", "burp", 32615),
        new PersonalityEffectType("Sci Fi", "SciFi", "scifi", 32608),
        new PersonalityEffectType("Guitar", "Guitar", "guitar", 32609),
        new PersonalityEffectType("Orchestra", "Orchestra", "orchestra", 32611),
        new PersonalityEffectType("Party", "Party", "party", 32606),
        new PersonalityEffectType("Squishy", "Squishy", "squishy", 32617),
        new PersonalityEffectType("Machine", "Machine", "robot",  32616),
        new PersonalityEffectType("Haunted", "Haunted", "haunted", 32605),
    };

    /// <summary>
    /// The None voice comes first with ID 32820 and Index -1; the others carry both an ID and an
    /// Index, and neither number follows array position.
    /// </summary>
    public static PersonalityVoiceType[] sVoices =
    {
        new PersonalityVoiceType("None", "None", string.Empty, 32820, -1),
        new PersonalityVoiceType("Hero", "Hero", "male_heroic", 32804, 6102),
        new PersonalityVoiceType("Heroine", "Heroine", "female_heroic", 32803, 6379),
        new PersonalityVoiceType("Ghoul", "Ghoul", "male_ghoul", 32810, 10206),
        new PersonalityVoiceType("Angelic", "Angelic", "female_angelic", 32814, 11671),
        new PersonalityVoiceType("Scientist", "Scientist", "male_scientist", 32815, 10499),
        new PersonalityVoiceType("Soldier", "FemaleMilitary", "female_soldier", 32813, 11964),
        new PersonalityVoiceType("Regal", "Regal", "male_royal", 32816, 10792),
        new PersonalityVoiceType("Beeps", "Computer", "bleep_bloop", 32819, 8314),
        new PersonalityVoiceType("Giant", "BigDopey", "male_brute", 32801, 7282),
        new PersonalityVoiceType("Robot", "BleepBoop", "male_robot", 32811, 7798),
        new PersonalityVoiceType("Cowgirl", "Cowgirl", "female_cowgirl", 32812, 6250),
        new PersonalityVoiceType("Pirate", "Pirate", "male_pirate", 32806, 7669),
        new PersonalityVoiceType("Fairie", "Faerie", "female_fairie", 32807, 12257),
        new PersonalityVoiceType("Troll", "Troll", "male_troll", 32809, 8056),
        new PersonalityVoiceType("Vampiress", "Vampire", "female_vampire", 32817, 7153),
        new PersonalityVoiceType("Islander", "Islander", "male_islander", 32802, 11085),
        new PersonalityVoiceType("Drill Sergeant", "Military", "male_military", 32800, 7540),
        new PersonalityVoiceType("Cool", "Cool", "male_surfer", 32805, 11378),
        new PersonalityVoiceType("Wacky", "Silly", "male_silly", 32808, 7927),
        new PersonalityVoiceType("Alien", "Alien", "alien", 32818, 14600),
    };

    /// <summary>
    /// Settings repeat across entries: Bot pairs pitch 0.85 with the same LowPass, HighPass and
    /// Echo values used by Maxibot and Minibot. Those two differ from Bot only in playback rate,
    /// 0.75 and 1.45, the same rates as Big and Small. Each entry builds its own filter objects
    /// even where the values repeat.
    /// </summary>
    public static PersonalityStyleType[] sStyles =
    {
        new PersonalityStyleType("None", "None", 1, 1, 0, null,
                                 null, null, null, null, 33000),
        new PersonalityStyleType("Warbler", "Warble", 1, 1, 0, AudioReverbPreset.Dizzy,
                                 null, null, new Chorus(30, 5, 0.1f), null, 33002),
        new PersonalityStyleType("Magical", "Wizard", 1, 1, 0, AudioReverbPreset.Psychotic,
                                 null, null, null, null, 33003),
        new PersonalityStyleType("Bot", "Bot", 1, 0.85f, 0, null,
                                 new LowPass(4000, 1), new HighPass(1500, 2), null, new Echo(60, 0.5f, 0.0f, 1.0f), 33001),
        new PersonalityStyleType("Big", "Big", 0.75f, 1, 0, null,
                                 null, null, null, null, 33005),
        new PersonalityStyleType("Small", "Small", 1.45f, 1, 0, null,
                                 null, null, null, null, 33004),
        new PersonalityStyleType("Laser", "Laser", 1, 1, 0, AudioReverbPreset.Dizzy,
                                 null, new HighPass(2000, 4), new Chorus(30, 5, 0.3f), null, 33006),
        new PersonalityStyleType("Radio", "Radio", 1, 1, 0.1f, null,
                                 new LowPass(4500, 1.5f), new HighPass(1500, 1.5f), null, null, 33007),
        new PersonalityStyleType("Maxibot", "Maxibot", 0.75f, 0.85f, 0, null,
                                 new LowPass(4000, 1), new HighPass(1500, 2), null, new Echo(60, 0.5f, 0.0f, 1.0f), 33012),
        new PersonalityStyleType("Minibot", "Minibot", 1.45f, 0.85f, 0, null,
                                 new LowPass(4000, 1), new HighPass(1500, 2), null, new Echo(60, 0.5f, 0.0f, 1.0f), 33011),
        new PersonalityStyleType("Tiny", "Tiny", 1.9f, 1, 0, null,
                                 null, null, null, null, 33009),
        new PersonalityStyleType("Underwater", "Underwater", 1, 1, 0, AudioReverbPreset.Underwater,
                                 null, null, null, new Echo(30, 0.4f, 0.0f, 1.0f), 33008),
        new PersonalityStyleType("Canyon", "Canyon", 1, 1, 0, AudioReverbPreset.Quarry,
                                 null, null, null, new Echo(250, 0.25f, 1f, 0.25f), 33010),
    };

    /// <summary>
    /// Linear search returning the position of the first entry whose ID equals id, or -1 if none
    /// does. Because arrays are covariant, sMusicThemes, sEffectThemes and sVoices can all be
    /// passed; for example FindIndexOfId(sMusicThemes, 32406) returns 3, the Rock entry. Callers
    /// must check for -1 before indexing.
    /// </summary>
    public static int FindIndexOfId(PersonalityAssetType[] assets, int id)
    {
        for (int i = 0; i < assets.Length; ++i)
        {
            if (assets[i].ID == id)
            {
                return i;
            }
        }

        return -1;
    }
}
