/*
 * Builds a shared table of localized catchphrases once, at first use of the class, by looking up
 * each enum name plus "Catchphrase", e.g. "KaosCatchphrase".
 */
using System.Collections.Generic;

public class SenseiCatchphraseDictionary : Dictionary<SenseiType, string>
{
    private static SenseiCatchphraseDictionary s_Instance = new SenseiCatchphraseDictionary();

    private SenseiCatchphraseDictionary()
    {
        // Covers every sensei from AirStrike up to invalid; the text is read only this once, so a
        // later language change is not picked up.
        for (var type = SenseiType.AirStrike; type < SenseiType.invalid; type ++)
        {
            this[type] = LocalizationManager.GetText(type + "Catchphrase");
        }
    }

    public static SenseiCatchphraseDictionary Instance
    {
        get
        {
            return s_Instance;
        }
    }
}
