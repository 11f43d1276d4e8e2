/*
 * String-keyed disk cache. Each save writes its payload to a newly named .bin file under the
 * persistent data path and records the key, expiry and path in a CacheInfo index. The index is
 * read from cachedata.json when the singleton is first used and written back only in
 * OnApplicationQuit. Expiries maps expiry time to key in sorted order, so a sweep walks from the
 * earliest entry and stops at the first future time. Save and load calls run a sweep at most every
 * three minutes, and a load also rejects an expired entry directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class FileCache : IOnApplicationQuit
{
	private static readonly string CACHEDIR = Application.persistentDataPath + "/FileCache/";
	private static readonly string JSONSAVEPATH = CACHEDIR + "cachedata.json";
	private static readonly TimeSpan SWEEPINTERVAL = new TimeSpan(0, 3, 0);

	private static FileCache _instance;
	private CacheInfo _cacheinfo;
	private int _counter;
	private DateTime _nextsweep;

	public static FileCache Instance {
		get {
			if (_instance == null) {
				_instance = new FileCache();
			}

			return _instance;
		}
	}


	private FileCache()
	{
		if (!Directory.Exists(CACHEDIR)) {
			Directory.CreateDirectory(CACHEDIR);
		}

		loadCache();
		_nextsweep = DateTime.Now + SWEEPINTERVAL;
	}


	/// <summary>
	/// If the index is corrupt or unreadable, the exception is logged and the cache starts empty;
	/// the .bin files it listed stay on disk untracked.
	/// </summary>
	private void loadCache()
	{
		try {
			if (File.Exists(JSONSAVEPATH)) {
				_cacheinfo = JsonConvert.DeserializeObject<CacheInfo>(File.ReadAllText(JSONSAVEPATH));
			} else {
				_cacheinfo = new CacheInfo();
			}
		} catch (Exception e) {
			_cacheinfo = new CacheInfo();
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Expiries is rebuilt from Files before writing, so it holds no slot that Files lacks.
	/// </summary>
	private void saveCache()
	{
		regenerateExpiries();
		File.WriteAllText(JSONSAVEPATH, JsonConvert.SerializeObject(_cacheinfo));
	}

	/// <summary>
	/// The per-run counter plus the current ticks keep file names from repeating within a session.
	/// </summary>
	private string generateFilename()
	{
		_counter++;
		return "fc" + _counter + "_" + DateTime.Now.Ticks + ".bin";
	}

	private void deleteEntry(string key)
	{
		// An unknown key is ignored, so a stale Expiries key reached by a later sweep does no
		// harm.
		if (!_cacheinfo.Files.ContainsKey(key)) {
			return;
		}

		File.Delete(_cacheinfo.Files[key].Path);
		// The key's expiry slot goes too, so a later sweep cannot delete a fresh entry under it.
		DateTime expires = _cacheinfo.Files[key].Expires;
		string slotKey;
		if (_cacheinfo.Expiries.TryGetValue(expires, out slotKey) && slotKey == key) {
			_cacheinfo.Expiries.Remove(expires);
		}
		_cacheinfo.Files.Remove(key);
	}

	/// <summary>
	/// Two entries with the same expiry instant share one slot, and the one enumerated last keeps
	/// it. The other is not removed by sweeps but is still dropped when loaded after its expiry.
	/// </summary>
	private void regenerateExpiries()
	{
		_cacheinfo.Expiries.Clear();

		foreach (KeyValuePair<string, CacheEntry> kvp in _cacheinfo.Files) {
			_cacheinfo.Expiries[kvp.Value.Expires] = kvp.Value.Key;
		}
	}

	private void sweepTimeout()
	{
		if (DateTime.Now < _nextsweep) {
			return;
		}

		SweepExpiredData();
	}


	/// <summary>
	/// This is the only place the index is saved; entries added since the last quit are lost if it
	/// never runs, while their files remain.
	/// </summary>
	public void OnApplicationQuit()
	{
		saveCache();
	}

	public void SweepExpiredData()
	{
		var dtnow = DateTime.Now;
		var delkeys = new List<string>();

		// The list is ascending, so the loop stops at the first future time. For example, with
		// expiries 10:00, 10:05 and 11:00, a sweep at 10:06 deletes the first two.
		foreach (KeyValuePair<DateTime, string> kvp in _cacheinfo.Expiries) {
			if (dtnow < kvp.Key) {
				break;
			}

			delkeys.Add(kvp.Value);
		}

		foreach (string deletableKey in delkeys) {
			deleteEntry(deletableKey);
		}

		_nextsweep = DateTime.Now + SWEEPINTERVAL;
	}

	public void SaveBytes(byte[] data, string key, DateTime expires)
	{
		// The key's old file is deleted first, so the Files.Add below does not hit an existing
		// key.
		var path = CACHEDIR + generateFilename();

		deleteEntry(key);
		sweepTimeout();

		File.WriteAllBytes(path, data);
		_cacheinfo.Files.Add(key, new CacheEntry(key, expires, path));
		// The indexer replaces any other key that has the same expiry instant.
		_cacheinfo.Expiries[expires] = key;
	}

	public void SaveText(string data, string key, DateTime expires)
	{
		var path = CACHEDIR + generateFilename();

		deleteEntry(key);
		sweepTimeout();

		File.WriteAllText(path, data, Encoding.UTF8);
		_cacheinfo.Files.Add(key, new CacheEntry(key, expires, path));
		_cacheinfo.Expiries[expires] = key;
	}

	public void SaveTexture2D(Texture2D data, string key, DateTime expires)
	{
		var path = CACHEDIR + generateFilename();

		deleteEntry(key);
		sweepTimeout();

		File.WriteAllBytes(path, data.EncodeToPNG());
		_cacheinfo.Files.Add(key, new CacheEntry(key, expires, path));
		_cacheinfo.Expiries[expires] = key;
	}

	public byte[] LoadBytes(string key)
	{
		sweepTimeout();

		if (!_cacheinfo.Files.ContainsKey(key)) {
			return null;
		}

		var entry = _cacheinfo.Files[key];

		// An entry read at exactly its expiry instant is still returned here, while a sweep at
		// that instant deletes it.
		if (DateTime.Now > entry.Expires) {
			deleteEntry(key);
			return null;
		}

		return File.ReadAllBytes(entry.Path);
	}

	public string LoadText(string key)
	{
		sweepTimeout();

		if (!_cacheinfo.Files.ContainsKey(key)) {
			return null;
		}

		var entry = _cacheinfo.Files[key];

		if (DateTime.Now > entry.Expires) {
			deleteEntry(key);
			return null;
		}

		return File.ReadAllText(entry.Path, Encoding.UTF8);
	}

	public Texture2D LoadTexture2D(string key)
	{
		sweepTimeout();

		if (!_cacheinfo.Files.ContainsKey(key)) {
			return null;
		}

		var entry = _cacheinfo.Files[key];

		if (DateTime.Now > entry.Expires) {
			deleteEntry(key);
			return null;
		}

		// LoadImage resizes the 16×16 placeholder to the stored PNG's dimensions.
		var tex = new Texture2D(16, 16);
		tex.LoadImage(File.ReadAllBytes(entry.Path));
		return tex;
	}


	/// <summary>
	/// Json.NET writes and reads these public fields; the constructor parameter names match the
	/// field names.
	/// </summary>
	private class CacheEntry
	{
		public string Key;
		public DateTime Expires;
		public string Path;

		public CacheEntry(string key, DateTime expires, string path)
		{
			Key = key;
			Expires = expires;
			Path = path;
		}
	}

	private class CacheInfo
	{
		public Dictionary<string, CacheEntry> Files;
		/// <summary>
		/// Kept sorted by expiry so SweepExpiredData can stop early; it holds only one key per
		/// instant.
		/// </summary>
		public SortedList<DateTime, string> Expiries;

		public CacheInfo()
		{
			Files = new Dictionary<string, CacheEntry>();
			Expiries = new SortedList<DateTime, string>();
		}
	}
}
