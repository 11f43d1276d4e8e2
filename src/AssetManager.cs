/*
 * Loads Unity asset bundles from StreamingAssets or a cloud base path with WWW and hands one asset
 * from them to a caller's callback. Retrieve normalizes the path and starts LoadFromSource. That
 * coroutine waits on a bundle registered in m_Bundles by CacheBundle, or else downloads a private
 * copy through LoadBundle and unloads it after the consumer runs. CacheBundle stores an
 * AssetBundleHandler before its download starts, so Retrieve calls made meanwhile poll that
 * handler each frame instead of downloading again. UncacheBundle either unloads a finished bundle
 * or flags an unfinished one as aborted, and CacheBundleToStorage checks that flag once its
 * download returns.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class AssetManager : SingletonBehavior<AssetManager>
{
    /// <summary>
    /// Chooses the base location that LoadBundle builds the URL from. The Source field is the
    /// default used by the overloads that take no source argument.
    /// </summary>
    public enum LoadSource { Cloud, StreamingAssets, Resources }
    /// <summary>
    /// FailCouldNotLoad is reported when a cache download returns no bundle. FailUncached is
    /// reported when UncacheBundle ends a handler that holds a loaded bundle.
    /// </summary>
    public enum OnCompleteStatus { Success, FailCouldNotLoad, FailUncached }
    public delegate void CacheBundleCompleteDelegate(string bundlePath, OnCompleteStatus status);
    /// <summary>
    /// Consumers receive null when the bundle or the asset could not be loaded, together with the
    /// context object that was given to Retrieve.
    /// </summary>
    public delegate void ConsumeAssetDelegate<in T>(T asset, object context = null) where T : UnityEngine.Object;
    private delegate void BundleLoadedDelegate(AssetBundle bundle);

    [RangeAttribute(0.0f, 10.0f)]
    public float LocalRandomDelay;

    public LoadSource Source = LoadSource.StreamingAssets;

    /// <summary>
    /// Base prefix for Cloud loads. LoadBundle joins it in front of the platform folder and the
    /// bundle path.
    /// </summary>
    [TextAreaAttribute(1, 1)]
    public string CloudPath = "https://assets.example/builds/SkyTest/";

    /// <summary>
    /// Keys are bundle paths as passed to CacheBundle, in the form NormalizeBundlePath gives. A key
    /// whose handler has a null Bundle is still downloading; a key with a Bundle is cached. Entries
    /// leave on uncache, on a failed load and on abort.
    /// </summary>
    private readonly Dictionary<string, AssetBundleHandler> m_Bundles = new Dictionary<string, AssetBundleHandler>();

    #region Public API
    public void CacheBundle(string bundlePath, CacheBundleCompleteDelegate onComplete = null, bool disableLogs = false)
    {
        CacheBundle(Source, bundlePath, onComplete, disableLogs);
    }

    /// <summary>
    /// Caches the given bundle to memory. Does nothing if the asset has already been cached.
    /// </summary>
    /// <param name="assetName">Path to asset relative to Streaming Assets/AssetBundles folder.</param>
    /// <param name="onComplete">Callback to be occur once bundle has been cached.</param>
    /// <param name="source">Override using source defined in inspector.</param>"
    public void CacheBundle(LoadSource source, string bundlePath, CacheBundleCompleteDelegate onComplete = null, bool disableLogs = false)
    {
        AssetBundleHandler bundleHandler;
        bundlePath = NormalizeBundlePath(bundlePath);
        // A path that is already registered gets no second download; the listener joins the
        // existing handler instead. If that handler has already reached Success, its list was
        // cleared then, so a listener added now is only called if UncacheBundle later ends it with
        // FailUncached.
        if (m_Bundles.TryGetValue(bundlePath, out bundleHandler))
        {
            if (onComplete != null)
            {
                bundleHandler.AddOnCompleteListener(onComplete);
            }
            // A download that UncacheBundle aborted is still running; asking again keeps its result.
            bundleHandler.IsAborted = false;
        }
        else
        {
            // The handler is stored before the coroutine starts, so Retrieve and repeated
            // CacheBundle calls in the same frame already see the path as in progress.
            m_Bundles[bundlePath] = new AssetBundleHandler(bundlePath, onComplete);
            StartCoroutine(CacheBundleToStorage(source, bundlePath, disableLogs));
        }
    }

    /// <summary>
    /// Removes the given bundle from memory.
    /// </summary>
    /// <param name="bundlePath">Path to asset relative to Streaming Assets/AssetBundles folder.</param>
    public void UncacheBundle(string bundlePath, bool disableLogs = false)
    {
        bundlePath = NormalizeBundlePath(bundlePath);
        if(m_Bundles.ContainsKey(bundlePath))
        {
            // A null Bundle means the download is still running and there is nothing to unload
            // yet. The handler is only flagged, and CacheBundleToStorage removes it when the
            // download returns.
            if (m_Bundles[bundlePath].Bundle != null)
            {
                Debug.LogFormat("{0}: Uncaching bundle '{1}'.", GetType().FullName, bundlePath);
                // End calls any listeners still waiting with FailUncached, then unloads the
                // bundle.
                m_Bundles[bundlePath].End(OnCompleteStatus.FailUncached);
                m_Bundles.Remove(bundlePath);
            } else
            {
                Debug.LogFormat("{0}: Aborting bundle '{1}'.", GetType().FullName, bundlePath);
                // Listeners of an aborted handler are told FailUncached now, because the abort
                // path in CacheBundleToStorage only removes the entry and unloads.
                m_Bundles[bundlePath].End(OnCompleteStatus.FailUncached);
                m_Bundles[bundlePath].IsAborted = true;
            }
            
        }
        else if (!disableLogs)
        {
            Debug.LogErrorFormat("Bundle path '{0}' was not being cached!", bundlePath);
        }
    }

    /// <summary>
    /// Consumes the asset if and when it has loaded by any means necessary (usually calls LoadFromSource<T>).
    /// </summary>
    /// <param name="bundlePath">Path to asset relative to Streaming Assets/AssetBundles folder.</param>
    /// <param name="consumer">Callback to use loaded asset with.</param>
    /// <param name="context">Context object associated with callback.</param>
    /// <typeparam name="T">Expected output type.</typeparam>
    public void Retrieve<T>(string bundlePath, ConsumeAssetDelegate<T> consumer, object context = null, bool disableLogs = false) where T : UnityEngine.Object
    {
        // A null asset name makes LoadFromAssetBundle take the first asset of type T it finds in
        // the bundle.
        Retrieve(Source, bundlePath, null, consumer, context, disableLogs);
    }

    /// <summary>
    /// Consumes the asset if and when it has loaded by any means necessary (usually calls LoadFromSource<T>).
    /// </summary>
    /// <param name="assetName">Path to asset relative to Streaming Assets/AssetBundles folder.</param>
    /// <param name="source">Source to use to download bundle.</param>
    /// <param name="consumer">Callback to use loaded asset with.</param>
    /// <param name="context">Context object associated with callback.</param>
    /// <typeparam name="T">Expected output type.</typeparam>
    public void Retrieve<T>(LoadSource source, string bundlePath, ConsumeAssetDelegate<T> consumer, object context = null, bool disableLogs = false) where T : UnityEngine.Object
    {
        Retrieve<T>(source, bundlePath, null, consumer, context, disableLogs);
    }

    /// <summary>
    /// Consumes the asset if and when it has loaded by any means necessary (usually calls LoadFromSource<T>).
    /// </summary>
    /// <param name="bundlePath">Path to asset relative to Streaming Assets/AssetBundles folder.</param>
    /// <param name="assetName">Name of the asset (without file extension).</param>
    /// <param name="consumer">Callback to use loaded asset with.</param>
    /// <param name="context">Context object associated with callback.</param>
    /// <typeparam name="T">Expected output type.</typeparam>
    public void Retrieve<T>(string bundlePath, string assetName, ConsumeAssetDelegate<T> consumer, object context = null, bool disableLogs = false) where T : UnityEngine.Object
    {
        Retrieve(Source, bundlePath, assetName, consumer, context, disableLogs);
    }

    /// <summary>
    /// Consumes the asset if and when it has loaded by any means necessary (usually calls LoadFromSource<T>).
    /// </summary>
    /// <param name="assetName">Path to asset relative to Streaming Assets/AssetBundles folder.</param>
    /// <param name="assetName">Name of the asset (without file extension).</param>
    /// <param name="source">Source to use to download bundle.</param>
    /// <param name="consumer">Callback to use loaded asset with.</param>
    /// <param name="context">Context object associated with callback.</param>
    /// <typeparam name="T">Expected output type.</typeparam>
    public void Retrieve<T>(LoadSource source, string bundlePath, string assetName, ConsumeAssetDelegate<T> consumer, object context = null, bool disableLogs = false) where T : UnityEngine.Object
    {
        if (bundlePath.EndsWith("256"))
        {
            Debug.LogError("Bundlepath is null.");
        }

        bundlePath = NormalizeBundlePath(bundlePath);
        // Returns at once; the consumer runs later from the coroutine, possibly several frames on.
        StartCoroutine(LoadFromSource(source, bundlePath, assetName, LocalRandomDelay, consumer, context, disableLogs));
    }

    /// <summary>
    /// Only the file name is lowercased and the folder is kept, e.g. "Animations/Full/Knight"
    /// becomes "knight" under "Animations/Full". CacheBundle, UncacheBundle and LoadFromSource all
    /// look m_Bundles up with this form.
    /// </summary>
    private static string NormalizeBundlePath(string bundlePath)
    {
        string folder = Path.GetDirectoryName(bundlePath);
        string fileName = Path.GetFileName(bundlePath).ToLower();
        return Path.Combine(folder, fileName);
    }

    /// <summary>
    /// Clean-up the assets that are unused in memory and do not serve the Context of current scene.
    /// </summary>
    public void AssetCleanup(int generation = 0)
    {
        StartCoroutine(PerformAssetCleanUp(generation));
    }
    #endregion

    #region Platform-Specific Variable
    private static string PlatformPrefix
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.WebGLPlayer:
                    return string.Empty;
                default:
                    return "file://";
            }
        }
    }

    /// <summary>
    /// Get the current Platform in user/dev/deploy machine
    /// </summary>
    private static string PlatformPath
    {
        get
        {
            // Names the platform subfolder that LoadBundle puts first in every bundle path. Any
            // platform not listed, including the Windows editor and player, falls through to
            // "Windows".
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                default:
                    return "Windows";
            }
        }
    }
    #endregion

    #region Asset Bundle Handling
    /// <summary>
    /// Tracks one bundle registered by CacheBundle: the loaded AssetBundle once it exists, an abort
    /// flag, and listeners that are each called once and then cleared.
    /// </summary>
    private class AssetBundleHandler
    {
        private readonly string bundlePath;
        private AssetBundle bundle;
        private readonly List<CacheBundleCompleteDelegate> onCompleteListeners = new List<CacheBundleCompleteDelegate>();
        private bool m_IsAborted;

        /// <summary>
        /// Setting the bundle reports Success to every waiting listener in registration order and
        /// clears the list. That is why listeners added after this point are not told of the
        /// success.
        /// </summary>
        public AssetBundle Bundle
        {
            get { return bundle; }
            set
            {
                bundle = value;
                OnComplete(OnCompleteStatus.Success);
            }
        }

        public bool IsAborted
        {
            get { return m_IsAborted; }
            set { m_IsAborted = value; }
        }

        public AssetBundleHandler(string bundlePath, CacheBundleCompleteDelegate onComplete = null)
        {
            this.bundlePath = bundlePath;
            if (onComplete != null)
            {
                onCompleteListeners.Add(onComplete);
            }
        }

        public void AddOnCompleteListener(CacheBundleCompleteDelegate onComplete)
        {
            // CacheBundle only calls this with a non-null listener, so the throw guards direct
            // misuse.
            if (onComplete == null)
            {
                throw new ArgumentNullException("onComplete");
            }
            onCompleteListeners.Add(onComplete);
        }

        public void End(OnCompleteStatus status)
        {
            // Success may only come from the Bundle setter; End exists for the failure statuses.
            if (status == OnCompleteStatus.Success)
            {
                throw new InvalidOperationException("Loading success is not a valid reason to remove a bundle!");
            }
            OnComplete(status);

            if (Bundle != null)
            {
                // Unload(false) frees the bundle's own data but leaves assets already loaded from
                // it, such as a controller handed to a consumer, usable.
                Bundle.Unload(false);
            }
        }

        private void OnComplete(OnCompleteStatus status)
        {
            onCompleteListeners.ForEach(oc => oc(bundlePath, status));
            onCompleteListeners.Clear();
        }
    }
    #endregion

    #region Pseudo-Loaders
    /// <summary>
    /// Downloads the bundle for a handler that CacheBundle has just stored, then resolves that
    /// handler. It stores the bundle on success, ends and removes the handler on failure, or
    /// removes it and unloads if it was aborted or removed while waiting.
    /// </summary>
    private IEnumerator CacheBundleToStorage(LoadSource source, string bundlePath, bool disableLogs)
    {
        AssetBundle bundle = null;
        yield return StartCoroutine(LoadBundle(source, bundlePath, LocalRandomDelay, disableLogs, (AssetBundle b) => { bundle = b; }));

        // Checked again after the download, because UncacheBundle may have flagged the entry as
        // aborted while it was running.
        if (m_Bundles.ContainsKey(bundlePath) && m_Bundles[bundlePath].IsAborted == false)
        {
            if (bundle != null)
            {
                Debug.LogFormat("{0}: Caching bundle '{1}' from source {2}.", GetType().FullName, bundlePath, source);
                // This setter fires the Success listeners. From here on, LoadFromSource waiters
                // see a non-null Bundle and go on.
                m_Bundles[bundlePath].Bundle = bundle;
            }
            else
            {
                Debug.LogWarningFormat("{0}: Failed to cache bundle '{1}' from source {2}.", GetType().FullName, bundlePath, source);
                // The entry is removed after End, so a later CacheBundle tries the download again.
                // LoadFromSource waiters stop polling and give their consumers null.
                m_Bundles[bundlePath].End(AssetManager.OnCompleteStatus.FailCouldNotLoad);
                m_Bundles.Remove(bundlePath);
            }
        }
        else
        {
            m_Bundles.Remove(bundlePath);
            Debug.LogFormat("{0}: Abandon caching bundle '{1}' - must have been removed while waiting.", GetType().FullName, bundlePath);
            // A bundle that did arrive is unloaded, since no entry holds it any more.
            if (bundle != null)
                bundle.Unload(false);
        }
    }
    #endregion

    #region Loaders
    /// <summary>
    /// Builds the full URL, downloads one bundle with WWW and reports it through bundleLoaded, or
    /// reports null on error; the callback runs once in either branch.
    /// </summary>
    private IEnumerator LoadBundle(LoadSource source, string bundlePath, float delay, bool disableLogs, BundleLoadedDelegate bundleLoaded)
    {
        //Update URL according to Local of CLoud Source Selected.
        bundlePath = IOUtil.PathCombine(PlatformPath, bundlePath);
        // With PlatformPath "Android" and path "animations/full/knight", the relative part is
        // "Android/animations/full/knight". Cloud puts CloudPath in front of it; StreamingAssets
        // puts PlatformPrefix, streamingAssetsPath and "AssetBundles" in front of it.
        switch (source)
        {
            case LoadSource.Cloud:
                bundlePath = IOUtil.PathCombine(CloudPath, bundlePath);
                break;
            case LoadSource.StreamingAssets:
                bundlePath = string.Format("{0}{1}", PlatformPrefix, IOUtil.PathCombine(Application.streamingAssetsPath, "AssetBundles", bundlePath));
                break;
        }

        //Load the AAsset Bundle
        WWW www = new WWW(bundlePath);
        // Yielding a WWW resumes this coroutine once the request has finished.
        yield return www;

        // If Asset Bundle is Received properly
        if (string.IsNullOrEmpty(www.error))
        {
            bundleLoaded(www.assetBundle);
        }
        else
        {
            if (!disableLogs)
            {
                Debug.LogWarningFormat("Failed to load bundle from '{0}'.\n\tError: {1}!", bundlePath, www.error);
            }
            bundleLoaded(null);
        }
        www.Dispose();
    }

    /// <summary>
    /// Loads the asset from the selected source (defaulted to Streaming Assets).
    /// </summary>
    /// <param name="source">Source of asset bundle.</param>
    /// <param name="bundlePath">Path to asset relative to Source.</param>
    /// <param name="delay">Optional delay before download (useful for load-balancing).</param>
    /// <param name="consumer">Callback to use loaded object.</param>
    /// <typeparam name="T">Expected output type.</typeparam>
    private IEnumerator LoadFromSource<T>(LoadSource source, string bundlePath, string assetName, float delay, ConsumeAssetDelegate<T> consumer, object context, bool disableLogs) where T : UnityEngine.Object
    {
        // If the path is registered in m_Bundles, this waits for that shared bundle; otherwise it
        // downloads a private copy and unloads it after the consumer runs.
        AssetBundle bundle = null;
        if (m_Bundles.ContainsKey(bundlePath))
        {
            // Wait for AssetBundle to be cached
            while (m_Bundles.ContainsKey(bundlePath) && (bundle = m_Bundles[bundlePath].Bundle) == null)
            {
                // Polls once per frame until the handler gets its bundle, or until the entry
                // disappears after a failed or aborted cache load, in which case bundle stays
                // null.
                yield return new WaitForEndOfFrame();
            }
            if (bundle == null && !disableLogs)
            {
                Debug.LogFormat("{0}: Failed to load {1} from bundle {2} - must have failed to load or been uncached while waiting!", GetType().FullName, assetName, bundlePath);
            }
        }
        else
        {
            // Load bundle to memory
            yield return StartCoroutine(LoadBundle(source, bundlePath, delay, disableLogs, (AssetBundle b) =>
            {
              bundle = b;
            })); 
        }

        // Load the asset from the bundle and consume the asset
        if (bundle != null)
        {
            var output = LoadFromAssetBundle<T>(bundle, assetName);
            // Consumer exceptions are logged rather than rethrown, so the finally block still
            // unloads a private copy and the coroutine finishes.
            try
            {
                consumer(output, context);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            finally
            {
                // Unload the bundle if it is not being cached
                if (!m_Bundles.ContainsKey(bundlePath))
                {
                    // A bundle registered in m_Bundles stays loaded for other callers; only a
                    // private copy from the else branch above is unloaded here.
                    bundle.Unload(false);
                }
            }
        }
        else
        {
            try
            {
                // Consumers are called with null on failure too, so callers that wait on the
                // callback, such as a flag set inside it, are still released.
                consumer(null, context);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Loads first asset of given type from the asset bundle based on the name.
    /// Ignores the file-name, only referencing the asset names inside the bundle.
    /// </summary>
    /// <param name="bundle">Asset bundle to load from.</param>
    /// <param name="assetName">Path to asset.</param>
    /// <typeparam name="T">Expected output type.</typeparam>
    private T LoadFromAssetBundle<T>(AssetBundle bundle, string assetName) where T : UnityEngine.Object
    {
        // With a name, loads that asset as T. Without one, it tries the bundle's assets in the
        // order GetAllAssetNames returns them and keeps the first that loads as T. If none does,
        // or the bundle is null, it returns null.
        UnityEngine.Object obj = null;
        if (bundle != null)
        {
            if (assetName != null)
            {
                obj = bundle.LoadAsset<T>(assetName);
            }
            else
            { //Context == Input not available hence take 1st Element from Bundle for AssetName
                // GetAllAssetNames returns full asset paths, so each is cut to its file name
                // without extension before LoadAsset, e.g. "assets/anims/knight.controller"
                // becomes "knight".
                var assetNames = bundle.GetAllAssetNames();
                foreach (var nameInBundle in assetNames)
                {
                    //Asset Name Passed From Retrieve Function Compare and Get the Object from Bundle where Asset Name param as NULL.
                    obj = bundle.LoadAsset<T>(System.IO.Path.GetFileNameWithoutExtension(nameInBundle));
                    if (obj != null)
                    {
                        break;
                    }
                }
            }
        }

        return obj as T;
    }

    private IEnumerator PerformAssetCleanUp(int generation)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }
    #endregion
}
