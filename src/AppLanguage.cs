/*
 * Languages the app can be shown in; LanguageCodes maps each to ISO, locale and Ralrerex codes.
 * Unknown means none has been chosen yet.
 */
public enum AppLanguage
{
    Unknown = -1,
    Danish,
    Dutch,
    English,
    Finnish,
    French,
    German,
    Italian,
    Mexican,
    Norwegian,
    Portuguese,
    Spanish,
    Swedish,
}

// Imported by BundleCacheHandler.cs and CatchPhrasePlayer.cs for AppLanguage, which every file sees.
namespace SyrodexCyos { }
