/*
 * Keeps each save in two stores, a file under the app's persistent data folder and an entry in the
 * cloud reached through CloudBridge, and offers callback-based operations that each run as a Unity
 * coroutine. Every public method only starts a coroutine. The internal routine awaits the cloud
 * and local helpers in turn, collects their statuses in locals captured by lambdas, then maps the
 * pair to one OperationStatus for the caller. Loads pick the copy with the later timestamp and
 * write it back to the other store. Cloud entries carry an 8-byte UTC date appended to the
 * payload, while local files hold raw bytes and are dated by their last write time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsyncFS : SingletonBehavior<AsyncFS>
{
    /// <summary>
    /// In the helpers, OperationFailed means the store answered but the read or write failed
    /// (missing file, or the cloud bridge was Ready but the request failed), FileSystemFailed means
    /// the cloud bridge was not Ready, and Disabled means CloudBridge.DisableCloud is set.
    /// RemoteOnlyFailure is produced only when two statuses are combined: the local side worked and
    /// the cloud did not.
    /// </summary>
    public enum OperationStatus : int { FileSystemFailed = 0, OperationFailed = 1, RemoteOnlyFailure = 2, Disabled = 3, Success = 4};
    private const string FS_TAG = "asyncfsstore";
    /// <summary>
    /// Every cloud entry name starts with this prefix; see toCloudPathname.
    /// </summary>
    private const string CLOUDSAVEPREFIX = FS_TAG + "_%_";
    /// <summary>
    /// Key prefix for the PlayerPrefs store, giving keys like 'asyncfsstore.slot1'.
    /// </summary>
    private const string PLAYERPREFSPATH = FS_TAG + ".";
    private const string CLOUDEXTENSION = ".cys";

    /// <summary>
    /// Root folder for local files, ending in a separator. It is static and set in Awake, and every
    /// local path is built from it.
    /// </summary>
    private static string LOCALSAVEPATH;

    /// <summary>
    /// True once CloudBridge reports IsLoaded; none of the operations below check it themselves.
    /// </summary>
    public bool Ready {
        get {
            return CloudBridge.Instance.IsLoaded;
        }
    }

    protected override void Awake() {
        // The trailing separator lets a filename be appended directly, e.g. root + 'slot1.dat'.
        LOCALSAVEPATH = Application.persistentDataPath + Path.DirectorySeparatorChar + FS_TAG + Path.DirectorySeparatorChar;
        // Only the root is created here; subfolders named in a filename are created by
        // SaveLocalFile.
        if (!Directory.Exists(LOCALSAVEPATH)) {
            Directory.CreateDirectory(LOCALSAVEPATH);
        }
        base.Awake();
    }

    /// <summary>
    /// Returns at once; onLoaded runs when the coroutine finishes, which may be on a later frame.
    /// </summary>
    public void Load(string filename, Action<OperationStatus, byte[]> onLoaded) {
        StartCoroutine(LoadInternal(filename, onLoaded));
    }

    public void Save(string filename, byte[] data, Action<OperationStatus> onSaved) {
        StartCoroutine(SaveInternal(filename, data, onSaved));
    }

    public void Delete(string filename, Action<OperationStatus> onDeleted) {
        StartCoroutine(DeleteInternal(filename, onDeleted));
    }

    public void DeleteLocal(string filename, Action<OperationStatus> onDeleted) {
        StartCoroutine(DeleteLocalFile(filename, onDeleted));
    }

    public void MergeLoad(string filename, Func<byte[], byte[], byte[]> mergeFunction, Action<OperationStatus, byte[]> onLoaded) {
        StartCoroutine(MergeLoadInternal(filename, mergeFunction, onLoaded));
    }

    public void MergeSave(string filename, byte[] data, Func<byte[], byte[], byte[]> mergeFunction, Action<OperationStatus, bool, byte[]> onSaved) {
        StartCoroutine(MergeSaveInternal(filename, data, mergeFunction, onSaved));
    }

    public void LoadQuick(string filename, Action<OperationStatus, byte[]> onLoaded) {
        StartCoroutine(LoadQuickInternal(filename, onLoaded));
    }

    public void VersionComparison(string filename, Func<byte[][], OperationStatus[], int> comparator, Action<int> onComplete, bool ascendingDistance = true, byte[] thisversion = null) {
        StartCoroutine(VersionComparisonInternal(filename, comparator, onComplete, ascendingDistance, thisversion));
    }

    public void GetFreeMB(Action<double> onRead) {
        StartCoroutine(GetFreeMBInternal(onRead));
    }

    /// <summary>
    /// Reads the cloud first, then the local file, and reconciles them: the chosen copy is returned
    /// and also written to the other store. The status of that sync write is ignored.
    /// </summary>
    protected IEnumerator LoadInternal(string filename, Action<OperationStatus, byte[]> onLoaded) {
        ReadData clrd = null, fsrd = null;
        OperationStatus clstat = OperationStatus.FileSystemFailed, fsstat = OperationStatus.FileSystemFailed;
        yield return StartCoroutine(LoadCloud(filename, (stat, rd) => { clrd = rd; clstat = stat; }));
        yield return StartCoroutine(LoadLocalFile(filename, (stat, rd) => { fsrd = rd; fsstat = stat; }));
        switch (fsstat) {
            case OperationStatus.Success:
                switch (clstat) {
                    case OperationStatus.Success:
                        // Only a strictly later cloud date wins, so on equal times the local copy
                        // wins and is pushed up. After a cloud copy is synced down, the rewritten
                        // local file gets a current write time, so on the next load local wins and
                        // is re-uploaded with a fresh date.
                        if (clrd.SavedAt > fsrd.SavedAt) {
                            yield return StartCoroutine(SaveLocalFile(filename, clrd.Data, (stat) => {}));
                            onLoaded(OperationStatus.Success, clrd.Data);
                        } else {
                            yield return StartCoroutine(SaveCloud(filename, fsrd.Data, (stat) => {}));
                            onLoaded(OperationStatus.Success, fsrd.Data);
                        }
                        break;
                    // The local copy exists but the cloud read failed while the bridge was Ready,
                    // e.g. no entry yet, so the local copy is uploaded.
                    case OperationStatus.OperationFailed:
                        yield return StartCoroutine(SaveCloud(filename, fsrd.Data, (stat) => {}));
                        onLoaded(OperationStatus.Success, fsrd.Data);
                        break;
                    case OperationStatus.Disabled:
                        onLoaded(OperationStatus.Success, fsrd.Data);
                        break;
                    // The bridge is not Ready: the upload is still attempted, and the local data
                    // is returned as RemoteOnlyFailure.
                    default:
                        yield return StartCoroutine(SaveCloud(filename, fsrd.Data, (stat) => {}));
                        onLoaded(OperationStatus.RemoteOnlyFailure, fsrd.Data);
                        break;
                }
                break;
            // The local read failed; LoadLocalFile reports both a missing and an unreadable file
            // as OperationFailed.
            default:
                switch (clstat) {
                    case OperationStatus.Success:
                        yield return StartCoroutine(SaveLocalFile(filename, clrd.Data, (stat) => {}));
                        onLoaded(OperationStatus.Success, clrd.Data);
                        break;
                    case OperationStatus.OperationFailed:
                        onLoaded(OperationStatus.OperationFailed, null);
                        break;
                    // Covers both a not-Ready bridge and Disabled, so with the cloud disabled and
                    // no local file this reports FileSystemFailed.
                    default:
                        onLoaded(OperationStatus.FileSystemFailed, null);
                        break;
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Writes the cloud, then local, and folds the two statuses. Local success with cloud Success
    /// or Disabled gives Success, and local success with any other cloud status gives
    /// RemoteOnlyFailure. Local failure gives OperationFailed, or FileSystemFailed when the bridge
    /// was not Ready.
    /// </summary>
    protected IEnumerator SaveInternal(string filename, byte[] data, Action<OperationStatus> onSaved) {
        OperationStatus clstat = OperationStatus.FileSystemFailed, fsstat = OperationStatus.FileSystemFailed;
        yield return StartCoroutine(SaveCloud(filename, data, (stat) => { clstat = stat; }));
        yield return StartCoroutine(SaveLocalFile(filename, data, (stat) => { fsstat = stat; }));
        switch (fsstat) {
            case OperationStatus.Success:
                switch (clstat) {
                    case OperationStatus.Success:
                    case OperationStatus.Disabled:
                        // The log level follows the outcome: Log on success, LogWarning for a
                        // partial result, LogError when local failed and the cloud did not
                        // succeed.
                        Debug.Log("ASYNCFS: Save '" + filename + "' @" + data.Length + "B - Local " + fsstat.ToString() + ", Remote " + clstat.ToString());
                        onSaved(OperationStatus.Success);
                        break;
                    default:
                        Debug.LogWarning("ASYNCFS: Save '" + filename + "' @" + data.Length + "B - Local " + fsstat.ToString() + ", Remote " + clstat.ToString());
                        onSaved(OperationStatus.RemoteOnlyFailure);
                        break;
                }
                break;
            default:
                switch (clstat) {
                    // Even a successful cloud write is reported as OperationFailed when the local
                    // write failed.
                    case OperationStatus.Success:
                        Debug.LogWarning("ASYNCFS: Save '" + filename + "' @" + data.Length + "B - Local " + fsstat.ToString() + ", Remote " + clstat.ToString());
                        onSaved(OperationStatus.OperationFailed);
                        break;
                    case OperationStatus.OperationFailed:
                    case OperationStatus.Disabled:
                        Debug.LogError("ASYNCFS: Save '" + filename + "' @" + data.Length + "B - Local " + fsstat.ToString() + ", Remote " + clstat.ToString());
                        onSaved(OperationStatus.OperationFailed);
                        break;
                    default:
                        Debug.LogError("ASYNCFS: Save '" + filename + "' @" + data.Length + "B - Local " + fsstat.ToString() + ", Remote " + clstat.ToString());
                        onSaved(OperationStatus.FileSystemFailed);
                        break;
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Uses the same status folding as SaveInternal. The cloud entry is cleared by overwriting it
    /// with zero bytes. A missing local file counts as a failed delete, so deleting a file that
    /// exists only in the cloud reports OperationFailed.
    /// </summary>
    protected IEnumerator DeleteInternal(string filename, Action<OperationStatus> onDeleted) {
        OperationStatus clstat = OperationStatus.FileSystemFailed, fsstat = OperationStatus.FileSystemFailed;
        yield return StartCoroutine(DeleteCloud(filename, (stat) => { clstat = stat; }));
        yield return StartCoroutine(DeleteLocalFile(filename, (stat) => { fsstat = stat; }));
        switch (fsstat) {
            case OperationStatus.Success:
                switch (clstat) {
                    case OperationStatus.Success:
                    case OperationStatus.Disabled:
                        onDeleted(OperationStatus.Success);
                        break;
                    default:
                        onDeleted(OperationStatus.RemoteOnlyFailure);
                        break;
                }
                break;
            default:
                switch (clstat) {
                    case OperationStatus.Success:
                        onDeleted(OperationStatus.OperationFailed);
                        break;
                    case OperationStatus.OperationFailed:
                    case OperationStatus.Disabled:
                        onDeleted(OperationStatus.OperationFailed);
                        break;
                    default:
                        onDeleted(OperationStatus.FileSystemFailed);
                        break;
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Works like LoadInternal, except that when both copies load it merges them and writes the
    /// result to both stores through SaveInternal, which gives the cloud copy a current date.
    /// </summary>
    protected IEnumerator MergeLoadInternal(string filename, Func<byte[], byte[], byte[]> mergeFunction, Action<OperationStatus, byte[]> onLoaded) {
        ReadData clrd = null, fsrd = null;
        OperationStatus clstat = OperationStatus.FileSystemFailed, fsstat = OperationStatus.FileSystemFailed;
        yield return StartCoroutine(LoadCloud(filename, (stat, rd) => { clrd = rd; clstat = stat; }));
        yield return StartCoroutine(LoadLocalFile(filename, (stat, rd) => { fsrd = rd; fsstat = stat; }));
        switch (fsstat) {
            case OperationStatus.Success:
                switch (clstat) {

                    case OperationStatus.Success:
                        // mergeFunction always gets the newer copy first. A cloud date later than
                        // the file's write time gives mergeFunction(cloud, local), and equal times
                        // give mergeFunction(local, cloud).
                        if (clrd.SavedAt > fsrd.SavedAt) {
                            byte[] final = mergeFunction(clrd.Data, fsrd.Data);
                            yield return StartCoroutine(SaveInternal(filename, final, (stat) => { }));
                            onLoaded(OperationStatus.Success, final);
                        } else {
                            byte[] final = mergeFunction(fsrd.Data, clrd.Data);
                            yield return StartCoroutine(SaveInternal(filename, final, (stat) => { }));
                            onLoaded(OperationStatus.Success, final);
                        }
                        break;
                    // With the cloud off, the local copy is returned as is and nothing is merged
                    // or written.
                    case OperationStatus.Disabled:
                        onLoaded(OperationStatus.Success, fsrd.Data);
                        break;
                    case OperationStatus.OperationFailed:
                        yield return StartCoroutine(SaveCloud(filename, fsrd.Data, (stat) => { }));
                        onLoaded(OperationStatus.Success, fsrd.Data);
                        break;
                    default:
                        yield return StartCoroutine(SaveCloud(filename, fsrd.Data, (stat) => { }));
                        onLoaded(OperationStatus.RemoteOnlyFailure, fsrd.Data);
                        break;
                }
                break;
            default:
                switch (clstat) {
                    case OperationStatus.Success:
                        yield return StartCoroutine(SaveLocalFile(filename, clrd.Data, (stat) => { }));
                        onLoaded(OperationStatus.Success, clrd.Data);
                        break;
                    // Unlike LoadInternal, Disabled with no local file reports OperationFailed
                    // here rather than FileSystemFailed.
                    case OperationStatus.OperationFailed:
                    case OperationStatus.Disabled:
                        onLoaded(OperationStatus.OperationFailed, null);
                        break;
                    default:
                        onLoaded(OperationStatus.FileSystemFailed, null);
                        break;
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Loads and merges the stored copies first, then merges the caller's data into that result as
    /// mergeFunction(data, loaded) and saves it. onSaved receives the SaveInternal status, whether
    /// a merge happened, and the bytes that were written.
    /// </summary>
    protected IEnumerator MergeSaveInternal(string filename, byte[] data, Func<byte[], byte[], byte[]> mergeFunction, Action<OperationStatus, bool, byte[]> onSaved) {
        OperationStatus loadStatus = OperationStatus.FileSystemFailed, saveStatus = OperationStatus.FileSystemFailed;
        byte[] loadData = null, final = null;
        bool merged = false;
        // When both stored copies exist, MergeLoadInternal has already saved its own merged result
        // before the save below.
        yield return StartCoroutine(MergeLoadInternal(filename, mergeFunction, (stat, d) => { loadStatus = stat; loadData = d; }));
        // Success and RemoteOnlyFailure both come with loaded data, so those cases merge. The
        // other statuses come with null data, and the caller's bytes are saved unchanged.
        switch (loadStatus) {
            case OperationStatus.Success:
                final = mergeFunction(data, loadData);
                yield return StartCoroutine(SaveInternal(filename, final, (stat) => { saveStatus = stat; }));
                merged = true;
                break;
            case OperationStatus.OperationFailed:
            case OperationStatus.Disabled:
                final = data;
                yield return StartCoroutine(SaveInternal(filename, data, (stat) => { saveStatus = stat; }));
                merged = false;
                break;
            case OperationStatus.RemoteOnlyFailure:
                final = mergeFunction(data, loadData);
                yield return StartCoroutine(SaveInternal(filename, final, (stat) => { saveStatus = stat; }));
                merged = true;
                break;
            default:
                final = data;
                yield return StartCoroutine(SaveInternal(filename, data, (stat) => { saveStatus = stat; }));
                merged = false;
                break;
        }
        onSaved(saveStatus, merged, final);
        yield break;
    }

    /// <summary>
    /// Returns the local file without touching the cloud whenever the local read succeeds. The
    /// cloud is read only when that fails, and a cloud hit is then written locally. No dates are
    /// compared, so a newer cloud copy is not seen while a local file exists.
    /// </summary>
    protected IEnumerator LoadQuickInternal(string filename, Action<OperationStatus, byte[]> onLoaded) {
        ReadData clrd = null, fsrd = null;
        OperationStatus clstat = OperationStatus.FileSystemFailed, fsstat = OperationStatus.FileSystemFailed;
        yield return StartCoroutine(LoadLocalFile(filename, (stat, rd) => { fsrd = rd; fsstat = stat; }));
        if (fsstat == OperationStatus.Success || fsstat == OperationStatus.RemoteOnlyFailure) {
            onLoaded(fsstat, fsrd.Data);
            yield break;
        }
        yield return StartCoroutine(LoadCloud(filename, (stat, rd) => { clrd = rd; clstat = stat; }));
        switch (clstat) {
            case OperationStatus.Success:
                yield return StartCoroutine(SaveLocalFile(filename, clrd.Data, (stat) => { }));
                onLoaded(OperationStatus.Success, clrd.Data);
                break;
            case OperationStatus.OperationFailed:
                onLoaded(OperationStatus.OperationFailed, null);
                break;
            // Disabled and a not-Ready bridge both end here as FileSystemFailed.
            default:
                onLoaded(OperationStatus.FileSystemFailed, null);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Builds parallel arrays of candidate payloads and their read statuses, and passes the
    /// comparator's returned int to onComplete unchanged.
    /// </summary>
    protected IEnumerator VersionComparisonInternal(string filename, Func<byte[][], OperationStatus[], int> comparator, Action<int> onComplete, bool ascendingDistance = true, byte[] thisversion = null) {
        List<byte[]> versions = new List<byte[]>();
        List<OperationStatus> statuses = new List<OperationStatus>();
        // A caller-supplied version is listed first and always marked Success.
        if (thisversion != null) {
            versions.Add(thisversion);
            statuses.Add(OperationStatus.Success);
        }
        ReadData clrd = null, fsrd = null;
        OperationStatus clstat = OperationStatus.FileSystemFailed, fsstat = OperationStatus.FileSystemFailed;
        yield return StartCoroutine(LoadCloud(filename, (stat, rd) => { clrd = rd; clstat = stat; }));
        yield return StartCoroutine(LoadLocalFile(filename, (stat, rd) => { fsrd = rd; fsstat = stat; }));
        // A failed read still adds an entry, with null data and its failure status, so the two
        // arrays stay index-aligned.
        versions.Add(fsrd.Data);
        statuses.Add(fsstat);
        versions.Add(clrd.Data);
        statuses.Add(clstat);
        // The default order is [thisversion if given, local, cloud]; reversing gives [cloud,
        // local, thisversion].
        if (!ascendingDistance) {
            versions.Reverse();
            statuses.Reverse();
        }
        int result = comparator(versions.ToArray(), statuses.ToArray());
        onComplete(result);
        yield break;
    }

    /// <summary>
    /// Reports the smaller of the local and cloud figures. GetCloudFreeMB always reports
    /// double.MaxValue, so the result is the local figure.
    /// </summary>
    protected IEnumerator GetFreeMBInternal(Action<double> onRead) {
        double fsmb = 0.0, clmb = 0.0;
        yield return StartCoroutine(GetLocalFreeMB((mb) => { fsmb = mb; }));
        yield return StartCoroutine(GetCloudFreeMB((mb) => { clmb = mb; }));
        onRead((fsmb < clmb) ? fsmb : clmb);
    }

    /// <summary>
    /// Returns a new array holding the payload followed by 8 bytes of dt.ToBinary() in
    /// BitConverter's machine byte order; a 100-byte payload becomes 108 bytes. Null stays null.
    /// </summary>
    protected byte[] appendDate(byte[] data, DateTime dt) {
        if (data == null) return null;
        byte[] output = new byte[data.Length + 8];
        Array.Copy(data, output, data.Length);
        byte[] dateBytes = BitConverter.GetBytes(dt.ToBinary());
        for (int i = 0; i < 8; ++i) {
            output[data.Length + i] = dateBytes[i];
        }
        return output;
    }

    /// <summary>
    /// Drops the trailing 8 date bytes, so 108 bytes become 100. Arrays shorter than 8 are copied
    /// whole, so the zero-byte blank written by a cloud delete reads back as an empty array.
    /// </summary>
    protected byte[] truncateDate(byte[] data) {
        if (data == null) return null;
        int length = data.Length - 8;
        if (data.Length < 8) length = data.Length;
        byte[] output = new byte[length];
        Array.Copy(data, output, length);
        return output;
    }

    /// <summary>
    /// Decodes the trailing 8 bytes written by appendDate. Null or fewer than 8 bytes gives
    /// DateTime.MinValue, which never counts as later in the date comparisons above.
    /// </summary>
    protected DateTime getAppendedDate(byte[] data) {
        byte[] longBytes = new byte[8];
        if (data == null) return DateTime.MinValue;
        int length = data.Length;
        if (length < 8) return DateTime.MinValue;
        for (int i = 0; i < 8; ++i) {
            longBytes[i] = data[data.Length - 8 + i];
        }
        return DateTime.FromBinary(BitConverter.ToInt64(longBytes, 0));
    }

    /// <summary>
    /// Flattens a relative path into one cloud name by turning '.' into '_!_' and '/' into '_%_'.
    /// For example, 'saves/slot.dat' becomes 'asyncfsstore_%_saves_%_slot_!_dat.cys'.
    /// </summary>
    protected string toCloudPathname(string filename) {
        return CLOUDSAVEPREFIX + filename.Replace(".", "_!_").Replace("/", "_%_") + CLOUDEXTENSION;
    }

    /// <summary>
    /// Result of one store read. Every loader passes a new instance even on failure, so callers
    /// read Data as null rather than meeting a null ReadData.
    /// </summary>
    protected class ReadData {
        public byte[] Data = null;
        /// <summary>
        /// Stays MinValue when no date is known.
        /// </summary>
        public DateTime SavedAt = DateTime.MinValue;
    }

    /// <summary>
    /// Polls the bridge operation once per frame until it is Done, then splits the stored bytes
    /// into the payload and its appended date.
    /// </summary>
    protected IEnumerator LoadCloud(string filename, Action<OperationStatus, ReadData> onLoaded) {
        if (CloudBridge.Instance.DisableCloud) {
            onLoaded(OperationStatus.Disabled, new ReadData());
            yield break;
        }
        string cloudname = toCloudPathname(filename);
        CloudOperation loadop = CloudBridge.Instance.LoadFromCloudAsync(cloudname);
        while (loadop.State != CloudOperation.OpState.Done) {
            yield return null;
        }
        ReadData rd = new ReadData();
        // A blank entry is what DeleteCloud leaves, so it reads as no entry.
        if (loadop.Success && loadop.Data != null && loadop.Data.Length > 0) {
            rd.Data = truncateDate(loadop.Data);
            rd.SavedAt = getAppendedDate(loadop.Data);
            onLoaded(OperationStatus.Success, rd);
        } else if (CloudBridge.Instance.Ready) {
            onLoaded(OperationStatus.OperationFailed, rd);
        } else {
            onLoaded(OperationStatus.FileSystemFailed, rd);
        }
    }

    /// <summary>
    /// Appends DateTime.UtcNow to the payload before uploading. With forceBlank and null or empty
    /// data, it uploads zero bytes with no date instead, which is how DeleteCloud clears an entry.
    /// </summary>
    protected IEnumerator SaveCloud(string filename, byte[] data, Action<OperationStatus> onSaved, bool forceBlank = false) {
        if (CloudBridge.Instance.DisableCloud) {
            onSaved(OperationStatus.Disabled);
            yield break;
        }
        string cloudname = toCloudPathname(filename);
        CloudOperation saveop = null;
        if ((data == null || data.Length == 0) && forceBlank) {
            saveop = CloudBridge.Instance.SaveToCloudAsync(cloudname, new byte[0]);
        } else {
            byte[] dataplusdate = appendDate(data, DateTime.UtcNow);
            saveop = CloudBridge.Instance.SaveToCloudAsync(cloudname, dataplusdate);
        }
        // Uses the same per-frame polling and status mapping as LoadCloud.
        while (saveop.State != CloudOperation.OpState.Done) {
            yield return null;
        }
        if (saveop.Success) {
            onSaved(OperationStatus.Success);
        } else if (CloudBridge.Instance.Ready) {
            onSaved(OperationStatus.OperationFailed);
        } else {
            onSaved(OperationStatus.FileSystemFailed);
        }
    }

    protected IEnumerator DeleteCloud(string filename, Action<OperationStatus> onDeleted) {
        // Yielding the enumerator runs SaveCloud as a nested coroutine, so its status goes
        // straight to onDeleted.
        yield return SaveCloud(filename, new byte[0], onDeleted, true);
    }

    protected IEnumerator GetCloudFreeMB(Action<double> onRead) {
        // No cloud quota is read here.
        onRead(double.MaxValue);
        yield break;
    }

    /// <summary>
    /// Alternative local store kept in PlayerPrefs. The payload plus its appended date is stored as
    /// a Base64 string, so here SavedAt comes from the stored date rather than from a file time.
    /// </summary>
    protected IEnumerator LoadPlayerPrefs(string filename, Action<OperationStatus, ReadData> onLoaded) {
        string ppkey = PLAYERPREFSPATH + filename;
        if (PlayerPrefs.HasKey(ppkey)) {
            byte[] dataplusdate = Convert.FromBase64String(PlayerPrefs.GetString(ppkey));
            onLoaded(OperationStatus.Success, new ReadData() { SavedAt = getAppendedDate(dataplusdate), Data = truncateDate(dataplusdate) });
        } else {
            // A missing key is reported as OperationFailed, matching LoadLocalFile.
            onLoaded(OperationStatus.OperationFailed, new ReadData());
        }
        yield break;
    }

    protected IEnumerator SavePlayerPrefs(string filename, byte[] data, Action<OperationStatus> onSaved) {
        string ppkey = PLAYERPREFSPATH + filename;
        // PlayerPrefs.Save writes the change to disk straight away, and the result is always
        // reported as Success.
        PlayerPrefs.SetString(ppkey, System.Convert.ToBase64String(appendDate(data, DateTime.UtcNow)));
        PlayerPrefs.Save();
        onSaved(OperationStatus.Success);
        yield break;
    }

    protected IEnumerator DeletePlayerPrefs(string filename, Action<OperationStatus> onDeleted) {
        string ppkey = PLAYERPREFSPATH + filename;
        // Deleting an absent key still reports Success, unlike DeleteLocalFile.
        PlayerPrefs.DeleteKey(ppkey);
        onDeleted(OperationStatus.Success);
        yield break;
    }

    protected IEnumerator GetPlayerPrefsFreeMB(Action<double> onRead) {
        // Reports the same figure as the local file store.
        yield return GetLocalFreeMB(onRead);
    }

    /// <summary>
    /// Reads the raw bytes, which carry no appended date; SavedAt is the file's last write time in
    /// UTC. A missing file and any read exception both give OperationFailed, so this never reports
    /// FileSystemFailed.
    /// </summary>
    protected IEnumerator LoadLocalFile(string filename, Action<OperationStatus, ReadData> onLoaded) {
        string pathname = LOCALSAVEPATH + filename;
        if (!File.Exists(pathname)) {
            onLoaded(OperationStatus.OperationFailed, new ReadData());
            yield break;
        }
        try {
            ReadData rd = new ReadData();
            rd.Data = File.ReadAllBytes(pathname);
            rd.SavedAt = File.GetLastWriteTimeUtc(pathname);
            onLoaded(OperationStatus.Success, rd);
        } catch {
            onLoaded(OperationStatus.OperationFailed, new ReadData());
        }
        yield break;
    }

    /// <summary>
    /// Splits filename on '/' and creates each missing folder below LOCALSAVEPATH before writing.
    /// For example, 'saves/a/b.dat' creates 'saves', then 'saves/a', and writes b.dat there.
    /// Exceptions are logged and reported as OperationFailed.
    /// </summary>
    protected IEnumerator SaveLocalFile(string filename, byte[] data, Action<OperationStatus> onSaved) {
        string pathname = LOCALSAVEPATH;
        OperationStatus savestat = OperationStatus.OperationFailed;
        try {
            string[] pathparts = filename.Split(new char[] { '/' });
            for (int i = 0; i < pathparts.Length - 1; ++i) {
                pathname += pathparts[i];
                if (!Directory.Exists(pathname)) {
                    Debug.Log("ASYNCFS: Creating local dir '" + pathname + "'...");
                    Directory.CreateDirectory(pathname);
                }
                pathname += Path.DirectorySeparatorChar;
            }
            // The last segment is the file name, so a name with no '/' is written directly into
            // the root.
            pathname += pathparts[pathparts.Length - 1];
            Debug.Log("ASYNCFS: Saving local file '" + pathname + "'...");
            File.WriteAllBytes(pathname, data);
            savestat = OperationStatus.Success;
        } catch (Exception ex) {
            Debug.LogException(ex);
        }
        onSaved(savestat);
        yield break;
    }

    protected IEnumerator DeleteLocalFile(string filename, Action<OperationStatus> onDeleted) {
        string pathname = LOCALSAVEPATH + filename;
        // A missing file counts as a failed delete, not as already deleted.
        if (!File.Exists(pathname)) {
            onDeleted(OperationStatus.OperationFailed);
            yield break;
        }
        try {
            File.Delete(pathname);
            onDeleted(OperationStatus.Success);
        } catch {
            onDeleted(OperationStatus.OperationFailed);
        }
        yield break;
    }

    protected IEnumerator GetLocalFreeMB(Action<double> onRead) {
        // The value from i_disk.info for the persistent data path is passed on as a double,
        // unchanged.
        double availableMB = i_disk.info(Application.persistentDataPath, 0);
        onRead(availableMB);
        yield break;
    }
}
