/*
 * Keeps the active translation table and answers text lookups from it. Setting a new language
 * loads a JSON table from Resources, falls back to the default language's table if that fails, and
 * then starts a coroutine that fetches an online manifest for the requested language. If the
 * manifest yields a version number, the coroutine downloads a JSON table that replaces the loaded
 * one and stores that version in PlayerPrefs. IsLoaded stays false while the coroutine runs, and
 * GetText reads whichever table was loaded last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Debug = UnityEngine.Debug;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

using SkylandersCyos;

using Newtonsoft.Json;

/// <summary>
/// The logic relies on Resources as the location of the bundled localization files. There is currently logic implemented that will pull
/// files from an online bucket.
/// </summary>
public class LocalizationManager : SingletonBehavior<LocalizationManager>
{
    /// <summary>
    /// Replaced by each successful bundled load and each successful online download; null until the
    /// first load succeeds.
    /// </summary>
    private LocalizeInfo _localizationInfo;

    /// <summary>
    /// Set at the start of the online search and cleared on every path that ends it; IsLoaded
    /// reports its inverse.
    /// </summary>
    private bool loadingOnlineVersion;

    //  Load path, local/resource
    public string LoadPath = "Localization";

    // Cloud path, remote/website 
    public string CloudPath = "http://localization.example/Localization";

    // Manifest Filename
    public string ManifestFilename = "manifest.txt";

    // Localization Filename
    public string LocalizationFilename = "localization.json";

    /// <summary>
    /// Starts as Unknown so the first SetLanguage call passes the same-language check, unless the
    /// requested language is itself Unknown.
    /// </summary>
    private AppLanguage _language = AppLanguage.Unknown;

    /// <summary>
    /// Base level language setting.  Setting this will immediately update the localization file and the cloud.
    /// </summary>
    public AppLanguage Language
    {
        get
        {
            return _language;
        }
        set
        {
            SetLanguage(value);
        }
    }

    public bool IsLoaded
    {
        get { return !loadingOnlineVersion; }
    }

    #region Initialize

    /// <summary>
    /// Takes the starting language from LanguageManager; since _language begins as Unknown, this
    /// call performs the first load.
    /// </summary>
    protected override void InitializeInternal()
    {
        base.InitializeInternal();

        SetLanguage(LanguageManager.Instance.Language);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Requesting the current language does nothing, not even an online check. With saveInfo, the
    /// table in memory is first written to the outgoing language's file path, but only when a table
    /// exists and that language is known.
    /// </summary>
    public void SetLanguage(AppLanguage newlang, bool saveInfo = false)
    {
        if (newlang == _language)
        {
            return;
        }

        if (saveInfo && _localizationInfo != null && _language != AppLanguage.Unknown)
        {
            var localPath = GetFilePath(_language);
            Save(localPath, _localizationInfo);
        }

        // LoadLanguage reports a missing bundled file as FileNotFoundException, and any other
        // exception is treated as a parse failure. Either way the default language is tried next.
        // If that also fails, _localizationInfo and _language keep their earlier values.
        try
        {
            LoadLanguage(newlang);
        }
        catch (Exception ex)
        {
            if (ex is FileNotFoundException)
            {
                Debug.LogWarningFormat("We don't have the language file for: '{0}', defaulting to '{1}'.", newlang, LanguageManager.Instance.DefaultLanguage);
            }
            else
            {
                Debug.LogErrorFormat("Failed to parse the language file for: '{0}', defaulting to '{1}'.", newlang, LanguageManager.Instance.DefaultLanguage);
            }

            try
            {
                LoadLanguage(LanguageManager.Instance.DefaultLanguage);
            }
            catch
            {
                Debug.LogError("Failed to load up the localization fallback file.  Ensure that the localization file is formatted correctly.");
            }
        }
        finally
        {
            // Runs after success and failure alike, and searches online for the requested language
            // even when the bundled table came from the default language.
            StartCoroutine(SearchForNewerOnlineVersion(newlang));
        }
    }

	/// <summary>
	/// Parses the JSON into a LocalizeInfo with Json.NET; malformed text throws, which SetLanguage
	/// catches for bundled files.
	/// </summary>
	public static LocalizeInfo Load(string localizationData)
	{
        return JsonConvert.DeserializeObject<LocalizeInfo>(localizationData);
	}

    /// <summary>
    /// FileMode.Create truncates an existing file or creates a new one, so the write replaces the
    /// whole file.
    /// </summary>
    public static void Save(string path, LocalizeInfo info)
    {
        var json = JsonConvert.SerializeObject(info);

        using (var s = new FileStream(path, FileMode.Create))
        {
            using (var writer = new StreamWriter(s))
            {
				writer.Write(json);
            }
        }
    }

    /// <summary>
    /// Returns the key unchanged whenever no translation is found, so untranslated UI shows its key
    /// text. A NullReferenceException, as when no table has been loaded yet, falls through
    /// silently, while a missing key logs a warning.
    /// </summary>
    public static string GetText(string key)
    {
        try
        {
            return Instance._localizationInfo.LocalizedDictionary[key];
        }
		catch (NullReferenceException) 
		{			
		}
        catch (KeyNotFoundException)
        {
            Debug.LogWarningFormat("Translation key not found: '{0}'!", key);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Unknown error trying to translate key: '{0}'!\n{1}", key, e);
        }

        return key;
    }

	/// <summary>
	/// Fills the {0}, {1}, ... placeholders of the translated text from parameters in order; for a
	/// missing key the key itself is formatted.
	/// </summary>
	public static string GetText(string key, object[] parameters)
    {
        return string.Format(GetText(key), parameters);
    }

    /// <summary>
    /// Builds a Resources path from LoadPath, the language name ("Pseudo" for Unknown) and the
    /// localization file name without its extension, because Resources.Load paths omit extensions;
    /// with the defaults these parts are Localization, the language name and localization.
    /// </summary>
    private string GetFilePath(AppLanguage lang)
    {
        string langcode = lang == AppLanguage.Unknown ? "Pseudo" : lang.ToString();
        string filename = Path.GetFileNameWithoutExtension(LocalizationFilename);

		return IOUtil.PathCombine(LoadPath, langcode, filename);
    }

    /// <summary>
    /// _language is updated only after the file is found and parsed, so a failed load leaves the
    /// previous language in place.
    /// </summary>
    private void LoadLanguage(AppLanguage lang)
    {
        var path = GetFilePath(lang);
        var textAsset = Resources.Load<TextAsset>(path);

        if (textAsset == null)
        {
            throw new FileNotFoundException("Failed to load file", path);
        }

        _localizationInfo = Load(textAsset.ToString());

        _language = lang;
    }

    #endregion

    #region Download Methods

    /// <summary>
    /// Fetches the manifest under CloudPath for the language first; a transport error or a 404 page
    /// ends the search quietly and keeps the bundled table.
    /// </summary>
    private IEnumerator SearchForNewerOnlineVersion(AppLanguage newlang)
    {
        loadingOnlineVersion = true;
        string onlineManifestUrl = IOUtil.PathCombine(CloudPath, newlang.ToString(), ManifestFilename);
        onlineManifestUrl = CacheBust(onlineManifestUrl);

        WWW onlineManifestDownload = new WWW(onlineManifestUrl);

        // Polls once per frame until the request finishes.
        while (!onlineManifestDownload.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        var error = GetError(onlineManifestDownload);

        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogFormat("{0}: No online version found at '{1}' -> No Biggie ... abandon online search\n{2}", GetType().FullName, onlineManifestDownload.url, error);

            loadingOnlineVersion = false;

            yield break;
        }

        int? onlineVersion = null;
        if (onlineManifestDownload.text != null)
        {
            var manifestLines = onlineManifestDownload.text.Split(new char[] { '\n' });
            // Array.Find returns null when no line starts with "Version", which the next check
            // treats as no version.
            string versionLine = Array.Find<string>(manifestLines, (line) => { return line.TrimStart().StartsWith("Version"); });

            if (!string.IsNullOrEmpty(versionLine))
            {
                versionLine = versionLine.TrimEnd();

                // The version is the run of digits at the end of that line. For "Version: 12" the
                // loop walks back pushing '2' and then '1', stops at the space, and the stack
                // yields "12". A line with no trailing digits gives an empty string, fails
                // TryParse and logs an error.
                Stack<char> chars = new Stack<char>();
                for (int i = versionLine.Length - 1; i >= 0; i--)
                {
                    if (!char.IsNumber(versionLine[i]))
                    {
                        break;
                    }

                    chars.Push(versionLine[i]);
                }

                string versionText = new string(chars.ToArray());
                int onlineVersionInt;
                if (int.TryParse(versionText, out onlineVersionInt))
                {
                    onlineVersion = onlineVersionInt;
                }
                else
                {
                    Debug.LogErrorFormat("{0}: Error - unable to parse version from text '{1}'!", GetType().FullName, versionLine);
                }
            }
        }
        else
        {
            Debug.LogErrorFormat("{0}: Error ({1}): Null text!", GetType().FullName, onlineManifestDownload.url);
        }

        // Without a parsable version nothing is downloaded and the bundled table stays in use.
        if (!onlineVersion.HasValue)
        {
            Debug.LogFormat("{0}: No online version found.", GetType().FullName);
            loadingOnlineVersion = false;
            yield break;
        }

        int? currentVersion = GetCurrentVersion(newlang);

        // A missing stored version (null) counts as different. The table is downloaded either way,
        // but the cache-busting query is added only when the versions differ; otherwise the plain
        // URL is requested.
        bool forceDownload = onlineVersion != currentVersion;
        Debug.LogFormat("{0}: Found online version {1}, current version {2} -> force download = {3}", GetType().FullName, onlineVersion == null ? "<Null>" : onlineVersion.ToString(), currentVersion == null ? "<Null>" : currentVersion.ToString(), forceDownload);

        var onlineLocUrl = IOUtil.PathCombine(CloudPath, newlang.ToString(), LocalizationFilename);

        if (forceDownload)
        {
            onlineLocUrl = CacheBust(onlineLocUrl);
        }

        WWW onlineLocDownload = new WWW(onlineLocUrl);

        // Wait for download to complete
        while (!onlineLocDownload.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        error = GetError(onlineLocDownload);
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogErrorFormat("{0}: Error ({1}) for '{2}'!", GetType().FullName, error, onlineLocDownload.url);
            loadingOnlineVersion = false;
            yield break;
        }

        if (onlineLocDownload.text != null)
        {
            // The table and the stored version change only after a non-null download; failures
            // keep the bundled table and the previous stored version.
            _localizationInfo = Load(onlineLocDownload.text);
            SetCurrentVersion(newlang, onlineVersion.Value);
        }
        else
        {
            Debug.LogErrorFormat("{0}: Error (No text found) for '{1}'!", GetType().FullName, onlineLocDownload.url);
        }

        loadingOnlineVersion = false;
    }
    /// <summary>
    /// Appends the local time down to the millisecond as a query string, so calls at different
    /// moments yield different URLs.
    /// </summary>
    private string CacheBust(string url)
    {
        DateTime now = DateTime.Now;
        return string.Format("{0}?{1}.{2}", url, now.ToString("yyyy-MM-dd_HH:mm:ss"), now.Millisecond);
    }

    /// <summary>
    /// Returns an empty string on success. A body containing the 404 page text also counts as an
    /// error, even with no transport error.
    /// </summary>
    private string GetError(WWW download)
    {
        if (!string.IsNullOrEmpty(download.error))
        {
            return download.error;
        }

        if (download.text != null && download.text.Contains("404: Page not found"))
        {
            return "404: Page Not Found";
        }

        return string.Empty;
    }

    /// <summary>
    /// int.MinValue marks a language with no stored version and is returned as null.
    /// </summary>
    private int? GetCurrentVersion(AppLanguage language)
    {
        int version = PlayerPrefs.GetInt("LocVersion_" + language.ToString(), int.MinValue);
        if (version == int.MinValue)
        {
            return null;
        }

        return version;
    }

    private void SetCurrentVersion(AppLanguage language, int version)
    {
        PlayerPrefs.SetInt("LocVersion_" + language.ToString(), version);
    }

    #endregion

}
