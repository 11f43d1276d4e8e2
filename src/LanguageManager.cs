/*
 * Chooses the app language once at initialization from Unity's system language, splitting Spanish
 * by the precise locale ID and using DefaultLanguage when no case matches. It also strips names
 * down to the listed letters and spaces with one shared regular expression.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

using SkylandersCyos;

public class LanguageManager : SingletonBehavior<LanguageManager>
{
    // ------------------
    // Public Properties
    // ------------------
    public AppLanguage DefaultLanguage;
    public AppLanguage OverrideEditorLanguage = AppLanguage.Unknown;

    public AppLanguage Language
    {
        get { return m_Language; }
    }

    // ------------------
    // Private Properties
    // ------------------
    private static string[] s_SpanishLanguageIDs = new string[] { "es_ES" };

    private AppLanguage m_Language;
    
    /// <summary>
    /// The leading ^ negates the class, so the pattern matches any single character that is not one
    /// of these letters or a space.
    /// </summary>
    private static readonly Regex ms_badCharacters = new Regex( @"[^A-ZÀÁÂÃÄÇÈÉÊËÌÍÎÑÒÓÔÕÖÙÚÛÜÝŸßÅÆÐØŠŽa-zàáâãäçèéêëìíîñòóôõöùúûüýÿßåæðøšž ]" );
    
    // ---------------------------------------------------------
    // Inherited from SingletonBehavior< LanguageManager >
    // ---------------------------------------------------------
    protected override void InitializeInternal()
    {
        base.InitializeInternal();

        // If detection throws, the error is logged and m_Language keeps the enum's zero value
        // rather than DefaultLanguage.
        try
        {
            m_Language = DetermineLanguage();
        }
        catch ( Exception ex )
        {
            Debug.LogErrorFormat( "{0}.InitializeInternal -> Exception thrown:\n{1}", GetType().FullName, ex );
        }
    }

    // ---------------
    // Private Methods
    // ---------------
    private AppLanguage DetermineLanguage()
    {
        var appLanguage = ConvertLanguage( Application.systemLanguage );
        Debug.LogFormat( "{0}.DetermineLanguage -> [SysLang={1}] [LangID={2}] [AppLang={3}]",
            GetType().FullName, Application.systemLanguage, PreciseLocale.GetLanguageID(), appLanguage
            );
        return ( appLanguage.HasValue ) ? appLanguage.Value : DefaultLanguage;
    }

    private AppLanguage? ConvertLanguage( SystemLanguage language )
    {
        switch ( language )
        {
            case SystemLanguage.English:
                return AppLanguage.English;
            case SystemLanguage.French:
                return AppLanguage.French;
            case SystemLanguage.German:
                return AppLanguage.German;
            case SystemLanguage.Italian:
                return AppLanguage.Italian;
            case SystemLanguage.Spanish:
                // Only an ID equal to "es_ES", ignoring case, gives Spanish; any other Spanish
                // locale, such as "es_MX" or "es_AR", gives Mexican.
                return ( ContainsLanguageId( s_SpanishLanguageIDs, PreciseLocale.GetLanguageID() ) ) ? AppLanguage.Spanish : AppLanguage.Mexican;
            case SystemLanguage.Finnish:
                return AppLanguage.Finnish;
            case SystemLanguage.Swedish:
                return AppLanguage.Swedish;
            case SystemLanguage.Norwegian:
                return AppLanguage.Norwegian;
            case SystemLanguage.Danish:
                return AppLanguage.Danish;
            case SystemLanguage.Dutch:
                return AppLanguage.Dutch;
            case SystemLanguage.Portuguese:
                return AppLanguage.Portuguese;
        }

        // Unlisted system languages such as Japanese return null, which DetermineLanguage replaces
        // with DefaultLanguage.
        return null;
    }

    private bool ContainsLanguageId( string[] languageIdOptions, string languageId )
    {
        // FindIndex returns -1 when no entry matches, so a result of 0 or more means the ID was
        // found.
        return Array.FindIndex( languageIdOptions, ( string id ) => languageId.Equals( id, StringComparison.OrdinalIgnoreCase ) ) >= 0;
    }

    public string FilterCharacters( string str )
    {
        // Every character outside the pattern's letters and the space is removed, including digits
        // and punctuation: "Zap 2!" becomes "Zap ".
        return ms_badCharacters.Replace( str, string.Empty );
    }
}
