/*
 * Keeps one asset bundle cached through AssetManager for a language and key, and swaps it when the
 * path from a caller-supplied delegate changes. Refresh releases the old bundle and starts an
 * asynchronous cache request; CacheBundleComplete then records the result, retrying once with the
 * default language when a load fails. The base class exposes the loading state and the cached path
 * to readers.
 */
using UnityEngine;
using System;
using SyrodexCyos;



/// <summary>
/// Holds the state shared with readers: the last requested path, the path that finished caching,
/// and whether a load is still in flight.
/// </summary>
public abstract class BundleCachePaths
{
    protected string m_RequestedBundlePath;
    protected string m_CachedBundlePath;
    protected bool m_IsLoading;

    protected BundleCachePaths()
    {
    }

    public bool IsLoading 
    { 
        get { return m_IsLoading; } 
    }

    public bool LoadSuccessful
    {
        // An empty string is stored after a failed default-language load, so this is false both
        // before any load and after a final failure.
        get { return !string.IsNullOrEmpty(m_CachedBundlePath); }
    }

    public string CurrentPath
    {
        get { return m_CachedBundlePath; }
    }
}



public class BundleCacheHandler<T> : BundleCachePaths 
{
    private readonly BundlePathDelegate m_GetBundlePath;

    /// <summary>
    /// Returns null or empty when there is nothing to load for the given language and key.
    /// </summary>
    public delegate string BundlePathDelegate(AppLanguage? language, T type);



    public BundleCacheHandler(BundlePathDelegate getBundlePath)
    {
        m_GetBundlePath = getBundlePath;
    }

    public void Refresh(AppLanguage? language, T type) 
    {
        string bundlePath = m_GetBundlePath(language, type);
        // Compares with the requested path rather than the cached one, so a request that is still
        // loading is not sent again.
        if (bundlePath != m_RequestedBundlePath) {
            // A request still loading is released too, so its completion is not taken as current.
            string oldPath = m_IsLoading ? m_RequestedBundlePath : m_CachedBundlePath;
            if (!string.IsNullOrEmpty(oldPath)) {
                if (AssetManager.Instance != null) {
                    AssetManager.Instance.UncacheBundle(oldPath, false);
                }
                m_CachedBundlePath = null;
            }
            if (!string.IsNullOrEmpty(bundlePath)) {
                if (AssetManager.Instance != null)
                {
                    m_IsLoading = true;
                    // English is loaded from StreamingAssets and every other language from
                    // Resources.
                    AssetManager.LoadSource loadSourceType = (language == AppLanguage.English)?
                        AssetManager.LoadSource.StreamingAssets:
                        AssetManager.LoadSource.Resources;
                    AssetManager.Instance.CacheBundle(loadSourceType, bundlePath, (bp, s) => { CacheBundleComplete(bp, s, language.Value, type); });
                }
            }
            m_RequestedBundlePath = bundlePath;
        }
    }

    private void CacheBundleComplete(string bundlePath, AssetManager.OnCompleteStatus status, AppLanguage language, T type)
    {
        Debug.LogFormat("Caching of CatchPhrase bundle '{0}' complete - {1}.", bundlePath, status);

        m_IsLoading = false;
        switch (status) 
        {
            case AssetManager.OnCompleteStatus.Success:
                m_CachedBundlePath = bundlePath;
                break;

            case AssetManager.OnCompleteStatus.FailCouldNotLoad:
                // If a non-default language fails, the handler retries with the default language's
                // path. That completion passes the default language, so a second failure stops
                // with an empty path instead of retrying again.
                if (language != LanguageManager.Instance.DefaultLanguage)
                {
                    string name = m_GetBundlePath(LanguageManager.Instance.DefaultLanguage, type);
                    AssetManager.Instance.CacheBundle(
                        name, 
                        (bp, s) => { CacheBundleComplete(bp, s, LanguageManager.Instance.DefaultLanguage, type); } );
                    m_IsLoading = true;
                }
                else
                {
                    m_CachedBundlePath = String.Empty;
                }
                break;
        }
    }

}
