/*
 * Static part IDs used as defaults and "empty" values for each slot. PART_ID_UNKNOWN marks a
 * missing ID. The fields are public and not readonly, so any code can reassign them at runtime.
 */
using UnityEngine;

public class CYOSDefaultPartValues {
    public CYOSDefaultPartValues() {
    }
    public static int PART_ID_UNKNOWN = -1;
    public static int SPARKLE_HEAD_VALUE = 51;
    public static int SPARKLE_CHEST_VALUE = 1038;
    public static int SPARKLE_LEGS_VALUE = 3025;
    public static int SPARKLE_ARMS_VALUE = 2030;
    public static int SPARKLE_TAIL_VALUE = 15029;
    public static int SPARKLE_TASSET_VALUE = 3042;
    public static int NULL_TAIL_VALUE = 15000;
    public static int NULL_ARMGUARDS_VALUE = 10000;
    public static int NULL_BACKPACK_VALUE = 13000;
    public static int NULL_EARS_VALUE = 16000;
    public static int NULL_HEADGEAR_VALUE = 14000;
    public static int NULL_LEGGUARDS_VALUE = 11000;
    public static int NULL_SHOULDERGUARDS_VALUE = 12000;
    public static int NULL_VOICE_VALUE = 32800;
    public static int NULL_VOICEFX_VALUE = 33000;
    public static int NULL_PREFIX_VALUE = 32000;
    public static int NULL_SUFFIX_VALUE = 32200;
    public static int NULL_MUSIC_VALUE = 32400;
    public static int NULL_SOUND_VALUE = 32600;
    /// <summary>
    /// Eyes.switchPart and Eyes.SetColors compare a part's ID with this one. On a match, they use
    /// the head part's own eye material in place of a separate eye part.
    /// </summary>
    public static int DEFAULT_EYE_ID = 33167;
}
