/*
 * Builds a shared table of localized sensei biographies once, at first use of the class, by
 * looking up each enum name plus "Bio", e.g. "KaosBio".
 */
using System.Collections.Generic;

public class SenseiBioDictionary : Dictionary<SenseiType, string>
{
    private static SenseiBioDictionary s_Instance = new SenseiBioDictionary();

    private SenseiBioDictionary()
    {
        for (var type = SenseiType.AirStrike; (int)type < 29; type ++)
        {
            this[type] = LocalizationManager.GetText(type + "Bio");
        }
    }

    public static SenseiBioDictionary Instance
    {
        get
        {
            return s_Instance;
        }
    }
}
