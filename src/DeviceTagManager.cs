/*
 * Gives this device a random 24-bit tag kept in PlayerPrefs and recorded in a shared JSON list of
 * tags saved through AsyncFS. Startup waits for CloudBridge, then reuses a confirmed stored tag,
 * tries to confirm an unconfirmed one, or creates a new one. Confirmation compares the tag against
 * every copy of the list that AsyncFS returns. Creating or saving a tag first merge-saves an empty
 * list to read the current union, then writes the union with the tag added. IsLoaded becomes true
 * only when one of these paths finishes; a fatal file-system status reports a bootstrap failure
 * and leaves it false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Security.Cryptography;
using System.Text;
using System;

using Newtonsoft.Json;

public class DeviceTagManager : SingletonBehavior<DeviceTagManager> {

	public bool IsLoaded {
		get;
		private set;
	}

	public int DeviceTag {
		get;
		private set;
	}

	public bool DeviceTagConfirmed {
		get;
		private set;
	}

	/// <summary>
	/// Generated tags are at least zero, so -1 never collides with a real tag.
	/// </summary>
	protected int NOTAG = -1;
	protected const string PPKEY = "@@DEVICETAG";
	protected const string PPKEY_OK = "@@DEVICETAG-CONFIRMED";
	protected const string TAGLISTFILENAME = "devtags.json";

	/// <summary>
	/// Possible results of the comparison in ConfirmTag, which decide whether the tag is kept,
	/// replaced or left unconfirmed.
	/// </summary>
	private const int CONFIRMTAG_CONFIRM = 0;
	private const int CONFIRMTAG_REPLACE = 1;
	private const int CONFIRMTAG_CANNOTCONFIRM = 2;

	/// <summary>
	/// Returns the set union of two JSON int lists as JSON bytes. A null array or JSON null counts
	/// as empty. For example, [3,5] and [5,7] give the three values 3, 5 and 7, with no guaranteed
	/// order.
	/// </summary>
	protected byte[] mergeTagLists(byte[] newListBytes, byte[] oldListBytes) {
		
		List<int> newlist = newListBytes != null ? JsonConvert.DeserializeObject<List<int>>(Encoding.UTF8.GetString(newListBytes)) : new List<int>();
		List<int> oldlist = oldListBytes != null ? JsonConvert.DeserializeObject<List<int>>(Encoding.UTF8.GetString(oldListBytes)) : new List<int>();
		if (newlist == null) newlist = new List<int>();
		if (oldlist == null) oldlist = new List<int>();
		HashSet<int> set = new HashSet<int>(oldlist);
		set.UnionWith(newlist);
		
		// The HashSet has already removed duplicates, so the array holds each tag once.
		int[] list = new int[set.Count];
		set.CopyTo(list);
		return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(list));
		
	}

	protected override void InitializeInternal() {
		IsLoaded = false;
		DeviceTagConfirmed = false;
		DeviceTag = NOTAG;
		StartCoroutine(AsyncInitialization());
	}

	/// <summary>
	/// Startup is asynchronous: callers should poll IsLoaded rather than read DeviceTag right after
	/// initialization.
	/// </summary>
	protected IEnumerator AsyncInitialization() {
		// Wait for the cloud bridge to finish loading
		while(!CloudBridge.Instance.IsLoaded && !CloudBridge.Instance.DisableCloud) {
			yield return null;
		}

		if ( UnityEngine.PlayerPrefs.HasKey(PPKEY) ) {
			DeviceTag = UnityEngine.PlayerPrefs.GetInt(PPKEY);
			// A missing confirmation key reads as 0, so a tag stored without that key counts as
			// unconfirmed.
			DeviceTagConfirmed = UnityEngine.PlayerPrefs.GetInt(PPKEY_OK) == 1;
			//This tag has already been confirmed
			if ( DeviceTagConfirmed ) {
				IsLoaded = true;
			} else {
				Debug.Log("Trying to confirm tag");
				yield return StartCoroutine(ConfirmTag());
			}
		} else {
			Debug.Log("Trying to create tag");
			yield return StartCoroutine(CreateTag());
		}

		Debug.Log("Device Tag Manager loaded. Tag is " + DeviceTag.ToString("X6") + " and " + (DeviceTagConfirmed ? "is" : "is not") + " confirmed.");
	}

	/// <summary>
	/// Sets confirmation to one of the CONFIRMTAG values, then saves the tag, keeps it unconfirmed,
	/// or replaces it with a new tag.
	/// </summary>
	private IEnumerator ConfirmTag() {
		
		int confirmation = CONFIRMTAG_REPLACE;
		var waitingforop = true;

		// The comparator receives one byte array and one status per copy of the tag list, and its
		// integer result is passed to the second callback.
		AsyncFS.Instance.VersionComparison(TAGLISTFILENAME, (byte[][] files, AsyncFS.OperationStatus[] statuses) => {
			//With fewer than two files there is nothing to compare against, so accept the tag
			if ( files.Length < 2 ) return CONFIRMTAG_CONFIRM; 
			//Bail if we couldn't grab a file from one of the streams!
			for ( var i = 0; i < statuses.Length; i++ ) {
				if ( statuses[i] == AsyncFS.OperationStatus.OperationFailed || statuses[i] == AsyncFS.OperationStatus.RemoteOnlyFailure || statuses[i] == AsyncFS.OperationStatus.Disabled) {
					return CONFIRMTAG_CANNOTCONFIRM;
				}
			}

			//We need to see if one of these lists contains the tag!
			int numfound = 0;
			// A null entry means that copy is missing and is skipped. For example, if the local
			// list holds the tag and the cloud list does not, numfound is 1.
			for ( var i = 0; i < files.Length; i++ ) {
				if ( files[i] == null ) continue;
				var devtaglist = JsonConvert.DeserializeObject<List<int>>(Encoding.UTF8.GetString(files[i]));
				if ( devtaglist.Contains(DeviceTag) ) numfound++;
			}

			//Return that we've confirmed this device tag if it was found in exactly one list
			if ( numfound == 1 ) return CONFIRMTAG_CONFIRM;
			// No copy holding the tag, or two or more copies holding it, both fall through to
			// replacing the tag.
			return CONFIRMTAG_REPLACE;
		}, (int result) => {
			confirmation = result;
			waitingforop = false;
		}, true);


		while(waitingforop) {
			yield return null;
		}

		Debug.Log("Confirmation status: " + confirmation);

		// The default branch also covers an unexpected result, so any value other than confirm or
		// cannot-confirm creates a new tag.
		switch(confirmation) {
			//We've confirmed the tag, now just save it to ensure that this device is listed.
		case CONFIRMTAG_CONFIRM:
			yield return StartCoroutine(SaveTag());
			break;

			//The tag could not be checked, keep it unconfirmed
		case CONFIRMTAG_CANNOTCONFIRM:
			// The existing tag is kept and stored as unconfirmed, so the next startup tries
			// confirmation again.
			DeviceTagConfirmed = false;
			SavePPState();
			IsLoaded = true;
			break;

			//This tag didnt exist!
		case CONFIRMTAG_REPLACE:
		default:
			yield return StartCoroutine(CreateTag());
			break;
		}
	}

	/// <summary>
	/// Merge-saving an empty list yields the current union of all copies, which is needed to pick a
	/// tag that no other device already holds.
	/// </summary>
	private IEnumerator CreateTag() {
		var waitingforop = true;
		List<int> existinglist = null;
		// A remote-only failure still returns the merged local data, so a tag can be created
		// offline.
		AsyncFS.Instance.MergeSave(TAGLISTFILENAME, Encoding.UTF8.GetBytes("[]"), (byte[] newBytes, byte[] oldBytes) => { return mergeTagLists(newBytes,oldBytes);}, (AsyncFS.OperationStatus stat, bool merged, byte[] data) => {
			switch (stat) {
				//This is bad, but we've got the local list of device tags backed up
			case AsyncFS.OperationStatus.RemoteOnlyFailure:
			case AsyncFS.OperationStatus.Success:
				existinglist = JsonConvert.DeserializeObject<List<int>>(Encoding.UTF8.GetString(data));
				break;
			case AsyncFS.OperationStatus.OperationFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS ERROR TITLE", "Fatal FS Error instructions", true);
				//Bail, we dont have a list to compare, which means we cant confirm a tag!
				break;
			default:
			case AsyncFS.OperationStatus.FileSystemFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS FAILURE TITLE", "Fatal FS Failure instructions", true);
				//Bail
				break;
			}
			waitingforop = false;

		});
		
		
		while(waitingforop) {
			yield return null;
		}
		// A fatal status left existinglist null. The coroutine stops here, so IsLoaded stays false
		// and DeviceTag keeps its previous value.
		if ( existinglist == null ) yield break;
		int newtag = generateDeviceTag();
		// With about sixteen million possible values a collision is rare, but the loop regenerates
		// until the tag is new to the list.
		while ( existinglist.Contains(newtag) ) {
			newtag = generateDeviceTag();
		}
		DeviceTag = newtag;

		// Adding the tag locally means the second merge-save writes the list with this device
		// included.
		existinglist.Add(newtag);
		waitingforop = true;
		//Save the new created list, and save our tag confirmation!
		AsyncFS.Instance.MergeSave(TAGLISTFILENAME, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(existinglist.ToArray())), (byte[] newBytes, byte[] oldBytes) => { return mergeTagLists(newBytes,oldBytes);}, (AsyncFS.OperationStatus stat, bool merged, byte[] data) => {
			switch(stat) {
			// Confirmation requires that the list holding the new tag was stored remotely as well
			// as locally.
			case AsyncFS.OperationStatus.Success:
				DeviceTagConfirmed=true;
				break;
			case AsyncFS.OperationStatus.RemoteOnlyFailure:
				DeviceTagConfirmed=false;
				break;
				//This is catastropic, we couldn't write a new device tag, since we had trouble with the file system!
			case AsyncFS.OperationStatus.OperationFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS ERROR TITLE", "Fatal FS Error instructions", true);
				break;
			default:
			case AsyncFS.OperationStatus.FileSystemFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS FAILURE TITLE", "Fatal FS Failure instructions", true);
				break;
			}
			
			waitingforop = false;
			

		});
		while(waitingforop) {
			yield return null;
		}
		// This is reached after every status of the second save, so the tag is stored even when it
		// is unconfirmed.
		SavePPState();
		IsLoaded = true;
		yield break;
	}

	/// <summary>
	/// Works like CreateTag but re-registers the current tag instead of generating one, using the
	/// set so that a tag already in the list is not repeated.
	/// </summary>
	private IEnumerator SaveTag() {
		var waitingforop = true;
		List<int> existinglist = null;
		AsyncFS.Instance.MergeSave(TAGLISTFILENAME, Encoding.UTF8.GetBytes("[]"), (byte[] newBytes, byte[] oldBytes) => { return mergeTagLists(newBytes,oldBytes);}, (AsyncFS.OperationStatus stat, bool merged, byte[] data) => {
			switch (stat) {
				//This is bad, but we've got the local list of device tags backed up
			case AsyncFS.OperationStatus.RemoteOnlyFailure:
			case AsyncFS.OperationStatus.Success:
				existinglist = JsonConvert.DeserializeObject<List<int>>(Encoding.UTF8.GetString(data));
				break;
			case AsyncFS.OperationStatus.OperationFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS ERROR TITLE", "Fatal FS Error instructions", true);
				//Bail, we dont have a list to compare, which means we cant confirm a tag!
				break;
			default:
			case AsyncFS.OperationStatus.FileSystemFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS FAILURE TITLE", "Fatal FS Failure instructions", true);
				//Bail
				break;
			}
			waitingforop = false;

		});
		
		
		while(waitingforop) {
			yield return null;
		}
		// A fatal read leaves the tag unconfirmed and IsLoaded false.
		if ( existinglist == null ) yield break;

		HashSet<int> tagset = new HashSet<int>(existinglist);
		tagset.Add(DeviceTag);
		int[] newlist = new int[tagset.Count];
		tagset.CopyTo(newlist);
		waitingforop = true;
		//Save the new created list, and save our tag confirmation!
		AsyncFS.Instance.MergeSave(TAGLISTFILENAME, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(newlist)), (byte[] newBytes, byte[] oldBytes) => { return mergeTagLists(newBytes,oldBytes);}, (AsyncFS.OperationStatus stat, bool merged, byte[] data) => {
			switch(stat) {
			case AsyncFS.OperationStatus.Success:
				DeviceTagConfirmed=true;
				break;
			case AsyncFS.OperationStatus.RemoteOnlyFailure:
				DeviceTagConfirmed=false;
				break;
				//This is catastropic, we couldn't write a new device tag, since we had trouble with the file system!
			case AsyncFS.OperationStatus.OperationFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS ERROR TITLE", "Fatal FS Error instructions", true);
				break;
			default:
			case AsyncFS.OperationStatus.FileSystemFailed:
				BootstrapSceneController.Instance.BootstrapFailure("FATAL FS FAILURE TITLE", "Fatal FS Failure instructions", true);
				break;
			}
			
			waitingforop = false;
			

		});
		while(waitingforop) {
			yield return null;
		}
		SavePPState();
		IsLoaded = true;
		yield break;
	}

	/// <summary>
	/// Both keys are written together so the stored tag and its confirmation flag always match.
	/// </summary>
	private void SavePPState() {
		UnityEngine.PlayerPrefs.SetInt(PPKEY, DeviceTag);
		UnityEngine.PlayerPrefs.SetInt(PPKEY_OK, DeviceTagConfirmed ? 1 : 0 );
	}

	/// <summary>
	/// Hashes the device identifier with a random int, so repeated calls on the same device give
	/// different tags.
	/// </summary>
	private int generateDeviceTag() {
		SHA256 sha = SHA256.Create();
		byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString()));
		// Packs the first three hash bytes into a 24-bit value; for example bytes 0x12, 0x34, 0x56
		// give 0x123456, which is 1193046. The result lies in 0 to 0xFFFFFF and fits the X6 log
		// format.
		int value = (0 | (hash[0] << 16) | (hash[1] << 8) | hash[2]);
		return value;
	}


}
