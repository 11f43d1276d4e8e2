/*
 * Translates between the app language enum, the Ralrerex language enum, two-letter ISO codes and
 * locale strings. The forward tables are written out by hand; the static constructor inverts three
 * of them and then derives the defaults from the language manager's default app language. Each To
 * method looks its input up in one table and falls back to the matching default when the key is
 * missing. The routes can disagree: ToISO(AppLanguage.Mexican) gives "mx", while
 * ToISO(ToRalrerex(AppLanguage.Mexican)) gives "es".
 */
using System.Collections.Generic;
using SkylandersCyos;

public static class LanguageCodes
{
    // ---------------------
    // Public Static Fields
    // ---------------------
    public static AppLanguage DefaultAppLanguage;
    public static RalrerexLanguage DefaultRalrerexLanguage;
    public static string DefaultIsoLanguage;
    public static string DefaultLocaleLanguage;

    public static readonly Dictionary<AppLanguage, string> AppISOLanguage = new Dictionary<AppLanguage,string>()
    {
        { AppLanguage.Danish,       "da" },
        { AppLanguage.Dutch,        "nl" },
        { AppLanguage.English,      "en" },
        { AppLanguage.Finnish,      "fi" },
        { AppLanguage.French,       "fr" },
        { AppLanguage.German,       "de" },
        { AppLanguage.Italian,      "it" },
        { AppLanguage.Mexican,      "mx" },
        { AppLanguage.Norwegian,    "no" },
        { AppLanguage.Portuguese,   "pt" },
        { AppLanguage.Spanish,      "es" },
        { AppLanguage.Swedish,      "sv" },
    };

    public static readonly Dictionary<AppLanguage, string> AppLocaleLanguage = new Dictionary<AppLanguage,string>()
    {
        { AppLanguage.Danish,       "da_DK" },
        { AppLanguage.Dutch,        "nl_NL" },
        { AppLanguage.English,      "en_US" },
        { AppLanguage.Finnish,      "fi_FI" },
        { AppLanguage.French,       "fr_FR" },
        { AppLanguage.German,       "de_DE" },
        { AppLanguage.Italian,      "it_IT" },
        { AppLanguage.Mexican,      "es_MX" },
        { AppLanguage.Norwegian,    "no_NO" },
        { AppLanguage.Portuguese,   "pt_BR" },
        { AppLanguage.Spanish,      "es_ES" },
        { AppLanguage.Swedish,      "sv_SE" },
    };

    /// <summary>
    /// Filled in the static constructor as the inverse of AppISOLanguage, so "fr" maps to French.
    /// </summary>
    public static readonly Dictionary<string, AppLanguage> ISOAppLanguage;

    public static readonly Dictionary<AppLanguage, RalrerexLanguage> AppRalrerexLanguage = new Dictionary<AppLanguage,RalrerexLanguage>()
    {
        { AppLanguage.Danish,       RalrerexLanguage.Danish },
        { AppLanguage.Dutch,        RalrerexLanguage.Dutch },
        { AppLanguage.English,      RalrerexLanguage.English },
        { AppLanguage.Finnish,      RalrerexLanguage.Finnish },
        { AppLanguage.French,       RalrerexLanguage.French },
        { AppLanguage.German,       RalrerexLanguage.German },
        { AppLanguage.Italian,      RalrerexLanguage.Italian },
        { AppLanguage.Mexican,      RalrerexLanguage.Spanish_mexican },
        { AppLanguage.Norwegian,    RalrerexLanguage.Norwegian },
        { AppLanguage.Portuguese,   RalrerexLanguage.Portuguese },
        { AppLanguage.Spanish,      RalrerexLanguage.Spanish },
        { AppLanguage.Swedish,      RalrerexLanguage.Swedish },
    };

    public static readonly Dictionary<RalrerexLanguage, AppLanguage> RalrerexAppLanguage;

    public static readonly Dictionary<RalrerexLanguage, string> RalrerexISOLanguage = new Dictionary<RalrerexLanguage,string>()
    {
        { RalrerexLanguage.Arabic,           "ar" },
        { RalrerexLanguage.Bulgarian,        "bg" },
        { RalrerexLanguage.Chinese,          "zh" },
        { RalrerexLanguage.Czech,            "cs" },
        { RalrerexLanguage.Danish,           "da" },
        { RalrerexLanguage.Dutch,            "nl" },
        { RalrerexLanguage.English,          "en" },
        { RalrerexLanguage.Finnish,          "fi" },
        { RalrerexLanguage.French,           "fr" },
        { RalrerexLanguage.German,           "de" },
        { RalrerexLanguage.Greek,            "el" },
        { RalrerexLanguage.Hebrew,           "he" },
        { RalrerexLanguage.Hindi,            "hi" },
        { RalrerexLanguage.Hungarian,        "hu" },
        { RalrerexLanguage.Italian,          "it" },
        { RalrerexLanguage.Japanese,         "ja" },
        { RalrerexLanguage.Korean,           "ko" },
        { RalrerexLanguage.Norwegian,        "no" },
        { RalrerexLanguage.Polish,           "pl" },
        { RalrerexLanguage.Portuguese,       "pt" },
        { RalrerexLanguage.Russian,          "ru" },
        { RalrerexLanguage.Spanish,          "es" },
        { RalrerexLanguage.Spanish_mexican,  "es" },
        { RalrerexLanguage.Swedish,          "sv" },
        { RalrerexLanguage.Turkish,          "tr" },
    };

    /// <summary>
    /// The inverse of RalrerexISOLanguage; because "es" belongs to both Spanish and
    /// Spanish_mexican, only one of them can be stored under "es".
    /// </summary>
    public static readonly Dictionary<string, RalrerexLanguage> ISORalrerexLanguage;
    
    // --------------
    // Static Methods
    // --------------
    static LanguageCodes()
    {
        // Field initializers run before this body, so the forward tables are already filled;
        // sizing each inverse by its source count avoids regrowth.
        ISOAppLanguage = new Dictionary<string,AppLanguage>( AppISOLanguage.Count );
        RalrerexAppLanguage = new Dictionary<RalrerexLanguage,AppLanguage>( AppRalrerexLanguage.Count );
        ISORalrerexLanguage = new Dictionary<string,RalrerexLanguage>( RalrerexISOLanguage.Count );
        
        foreach ( KeyValuePair<AppLanguage, string> kvp in AppISOLanguage )
        {
            // Add throws on a duplicate key, and the empty catch skips that entry so one shared
            // code does not abort the constructor.
            try { ISOAppLanguage.Add( kvp.Value, kvp.Key ); } catch { }
        }

        // There is no catch here: the values in AppRalrerexLanguage are all distinct, and a
        // duplicate added later would throw from the static constructor and make the whole class
        // unusable.
        foreach ( KeyValuePair<AppLanguage, RalrerexLanguage> kvp in AppRalrerexLanguage )
            RalrerexAppLanguage.Add( kvp.Value, kvp.Key );

        foreach ( KeyValuePair<RalrerexLanguage, string> kvp in RalrerexISOLanguage )
        {
            try { ISORalrerexLanguage.Add( kvp.Value, kvp.Key ); } catch { }
        }

        // The defaults are set in this order, and the To methods fall back to default fields that
        // are still unset here, so a DefaultLanguage missing from a table yields the enum's zero
        // value or a null string.
        DefaultAppLanguage    = LanguageManager.Instance.DefaultLanguage;
        DefaultRalrerexLanguage   = ToRalrerex( DefaultAppLanguage );
        DefaultIsoLanguage   = ToISO( DefaultAppLanguage );
        DefaultLocaleLanguage = ToLocale( DefaultAppLanguage );
    }
    
    // ---------------------
    // Public Static Methods
    // ---------------------
    public static string ToISO( AppLanguage applang )
    {
        // A missing key such as AppLanguage.Unknown returns DefaultIsoLanguage.
        return ( AppISOLanguage.ContainsKey( applang ) ) ? AppISOLanguage[applang] : DefaultIsoLanguage;
    }

    public static string ToISO( RalrerexLanguage cyoslang )
    {
        return ( RalrerexISOLanguage.ContainsKey( cyoslang ) ) ? RalrerexISOLanguage[cyoslang] : DefaultIsoLanguage;
    }
    
    public static string ToLocale( AppLanguage applang )
    {
        return ( AppLocaleLanguage.ContainsKey( applang ) ) ? AppLocaleLanguage[applang] : DefaultLocaleLanguage;
    }

    public static RalrerexLanguage ToRalrerex( AppLanguage applang )
    {
        return ( AppRalrerexLanguage.ContainsKey( applang ) ) ? AppRalrerexLanguage[applang] : DefaultRalrerexLanguage;
    }

    /// <summary>
    /// String keys use the dictionary's default comparer, which is case-sensitive: "es" matches,
    /// while "ES" falls back to DefaultRalrerexLanguage.
    /// </summary>
    public static RalrerexLanguage ToRalrerex( string isolang )
    {
        return ( ISORalrerexLanguage.ContainsKey( isolang ) ) ? ISORalrerexLanguage[isolang] : DefaultRalrerexLanguage;
    }

    public static AppLanguage ToApp( RalrerexLanguage tfblang )
    {
        return ( RalrerexAppLanguage.ContainsKey( tfblang ) ) ? RalrerexAppLanguage[tfblang] : DefaultAppLanguage;
    }

    /// <summary>
    /// The lookup is also case-sensitive and covers only ISO codes: "mx" maps to Mexican, while a
    /// locale string such as "es_MX" falls back to DefaultAppLanguage.
    /// </summary>
    public static AppLanguage ToApp( string isolang )
    {
        return ( ISOAppLanguage.ContainsKey( isolang ) ) ? ISOAppLanguage[isolang] : DefaultAppLanguage;
    }
}
