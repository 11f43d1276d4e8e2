/*
 * Keeps creature recipes in memory, both in a dictionary keyed by ID and in an ordered list of
 * IDs, and persists them through coroutines that call the AsyncFS singleton. Loading fetches the
 * index, reads each file it flags true one at a time, then runs a forced save so every recipe gets
 * an image file name and the index is rewritten. Add, edit and delete only change memory and mark
 * IDs or file names; SaveAsync later writes the changed recipes and then the index, and deletes
 * queued files only after the index save succeeds. Each async call is awaited by polling a flag
 * that its callback clears. Storage failures are logged and reported as nonfatal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Linq;


public class CreaturesDatabase {

	protected const string CREATUREINDEXFILENAME = "creatureindex.json";
	protected const string CREATURESDIRECTORY = "creatures/";
	protected const string CREATURESIMAGEDIRECTORY = CREATURESDIRECTORY + "images/";

	/// <summary>
	/// Position in this list is the index used by GetCreature, SaveCreature and DeleteCreature;
	/// AddCreature and DeleteCreature keep it in step with creatureRecipes.
	/// </summary>
	private List<ulong> creatureRecipeList;
	private Dictionary<ulong, CreatureRecipe> creatureRecipes;
	private HashSet<ulong> changed;    // keep track of whether we changed any thingies as part of a save
	private HashSet<ulong> deleted;   // keep track of CreatureRecipes marked for deletion
	private HashSet<string> deletedfiles;   // keep track of files marked for deletion

	public CreaturesDatabase()
	{
		creatureRecipeList = new List<ulong>();
		creatureRecipes = new Dictionary<ulong, CreatureRecipe>();

		changed = new HashSet<ulong>();
		deleted = new HashSet<ulong>();
		deletedfiles = new HashSet<string>();

		IsLoaded = false;
	}

	public int CreatureCount {
		get {
			return creatureRecipeList.Count;
		}
	}

	public bool IsLoaded { get; private set; }

	public void Load(CreaturesManager cm) {
		cm.StartCoroutine(LoadAsync());
	}

	public void Save(CreaturesManager cm, bool forceAll = false) {
		cm.StartCoroutine(SaveAsync(forceAll));
	}

	public string formulateCreatureFilename(CreatureRecipe recipe) {
		return formulateCreatureFilename(recipe.CYOSID);
	}
	public string formulateCreatureFilename(ulong id) {
		return CREATURESDIRECTORY + "C-" + id.ToString() + ".json";
	}
	public string formulateCreatureImageFilename(CreatureRecipe recipe, string type = "png", string prefix = "IMG") {
		return formulateCreatureImageFilename(recipe.CYOSID, type, prefix);
	}

	public string formulateCreatureImageFilename(ulong id, string type = "png", string prefix = "IMG"){
		return CREATURESIMAGEDIRECTORY + prefix + "-" + id.ToString()  + "." + type;
	}


	/// <summary>
	/// Both arguments are read as JSON maps from ID to an exists flag; a null array, or JSON that
	/// parses to null, counts as an empty map.
	/// </summary>
	protected byte[] mergeCreatureIndices(byte[] newIndexBytes, byte[] oldIndexBytes) {

		Dictionary<ulong, bool> newIndex;
		Dictionary<ulong, bool> oldIndex;

		newIndex = (newIndexBytes != null) ? JsonConvert.DeserializeObject<Dictionary<ulong, bool>> (Encoding.UTF8.GetString (newIndexBytes)) : new Dictionary<ulong, bool> ();
		oldIndex = (oldIndexBytes != null) ? JsonConvert.DeserializeObject<Dictionary<ulong, bool>> (Encoding.UTF8.GetString (oldIndexBytes)) : new Dictionary<ulong, bool> ();

		if (newIndex == null) {
			newIndex = new Dictionary<ulong, bool> ();
		}
		if (oldIndex == null) {
			oldIndex = new Dictionary<ulong, bool> ();
		}

		// New entries overwrite old ones and old-only IDs stay, e.g. new {5:true} over old
		// {5:false,7:true} gives {5:true,7:true}.
		foreach(KeyValuePair<ulong, bool> de in newIndex){
			if (oldIndex.ContainsKey(de.Key)) {
				oldIndex [de.Key] = de.Value;
			} else {
				oldIndex.Add (de.Key, de.Value);
			}
		}
		// now write the merged structure
		return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(oldIndex));

	}

	private IEnumerator LoadAsync()
	{
		IsLoaded = false;

		// Shared with the callbacks below: the coroutine yields a frame at a time until a callback
		// sets it false.
		bool waitingforop = true;

		Dictionary<ulong, bool> creatureIndex = new Dictionary<ulong, bool> ();

		// "{}" is passed as the local index together with the merge function, and the data handed
		// to the callback is taken as the index to load.
		AsyncFS.Instance.MergeSave
		(
			CREATUREINDEXFILENAME,
			Encoding.UTF8.GetBytes ("{}"),
			(byte []newIndexBytes, byte[] oldIndexBytes) => {
				// here we specify the merge function that decides
				// how to integrate the new local index with the potentially
				// updated remote index.
				return mergeCreatureIndices (newIndexBytes, oldIndexBytes);
			},
			(AsyncFS.OperationStatus stat, bool merged, byte[] data) =>
			{
				switch(stat)
				{
					// RemoteOnlyFailure is handled like Success, so the returned data is still
					// parsed.
					case AsyncFS.OperationStatus.RemoteOnlyFailure:
					case AsyncFS.OperationStatus.Success:
						try {
							string indexjson = Encoding.UTF8.GetString (data);
							creatureIndex = JsonConvert.DeserializeObject<Dictionary<ulong, bool>> (indexjson);
						} catch (Exception e) {
							creatureIndex = new Dictionary<ulong, bool> ();
							Debug.LogError ("Failed to deserialize creature index: " + e.Message);
						}
						break;
					// Any other status leaves the index empty, so loading finishes with no
					// creatures after reporting a nonfatal failure.
					default:
						creatureIndex = new Dictionary<ulong, bool>();
						BootstrapSceneController.Instance.BootstrapFailure("NONFATAL FS FAILURE TITLE", "Nonfatal FS Failure instructions", false);
						Debug.LogError("Load Index failed: " + stat);
						break;
				}

				waitingforop = false;
			}
		);

		// wait until the async load is done
		while (waitingforop) {
			yield return null;
		}

		// empty the next load op so we can use it
		CreatureRecipe next = null;

		// Collections are replaced only after the index arrives, which drops any unsaved edits and
		// pending deletions from before the reload.
		creatureRecipeList = new List<ulong> ();
		creatureRecipes = new Dictionary<ulong, CreatureRecipe>();

		changed = new HashSet<ulong> ();
		deleted = new HashSet<ulong> ();
		deletedfiles = new HashSet<string>();

		// go through the index of creatures to load
		foreach (KeyValuePair<ulong, bool> entry in creatureIndex)
		{
			// we're actually saving the bool "exists" for some reason
			if (entry.Value) {
				// if its in the index, the creature file should exist
				string creaturefilename = formulateCreatureFilename (entry.Key);
				// Files load one at a time, because the flag and next are shared with each
				// callback.
				waitingforop = true;

				AsyncFS.Instance.Load
				(
					creaturefilename,
					(AsyncFS.OperationStatus stat, byte[] data) =>
					{
						switch (stat)
						{
							case AsyncFS.OperationStatus.RemoteOnlyFailure:
							case AsyncFS.OperationStatus.Success:
								try {
									string creaturejson = Encoding.UTF8.GetString(data);
									next = JsonConvert.DeserializeObject<CreatureRecipe>(creaturejson);
								}
								catch(Exception e) {
									next = null;
									Debug.LogError("Failed to deserialize creature recipe: " + e.Message);
								}
								break;
							default:
								next = null;
								BootstrapSceneController.Instance.BootstrapFailure("NONFATAL FS FAILURE TITLE", "Nonfatal FS Failure instructions", false);
								Debug.LogError("Load Creature #" + entry.Key + " failed: " + stat);
								break;
						}

						waitingforop = false;
					}
				);

				// wait until the async load is done
				while (waitingforop) {
					yield return null;
				}

				// A failed or unparsable file leaves next null, and that ID is dropped. The key
				// used is the recipe's own CYOSID, not the index key, and Add throws if two files
				// give the same CYOSID.
				if (next != null) {
					creatureRecipes.Add (next.CYOSID, next);
					creatureRecipeList.Add (next.CYOSID);
				}
			}
		}

		// Set before the forced save, so callers see the database as loaded while that save is
		// still running.
		IsLoaded = true;

		// now save all the ones we just loaded.
		// (this will put an image file name on creatures that don't have any.)
		yield return SaveAsync (true);
	}


	private IEnumerator SaveAsync(bool forceAll = false)
	{
		bool waitingforop = false;

		// A forced save walks a copy of the list, and otherwise a copy of changed, because the
		// list may change while a save waits and the loop removes IDs from changed as it goes.
		IEnumerable<ulong> recipeIds = forceAll ? new List<ulong> (creatureRecipeList) : new List<ulong> (changed);
		bool indexChanged = forceAll || changed.Count > 0 || deleted.Count > 0;

		CreatureRecipe localrecipe;
		string creatureIndexString;

		bool fail = false;

		// walk the set of recipes we need to save
		foreach (var id in recipeIds) {
			// make sure its still around
			if (creatureRecipes.ContainsKey (id)) {
				waitingforop = true;
				localrecipe = creatureRecipes [id];

				// if the image file name is blank, lets regenerate it.
				if (string.IsNullOrEmpty (localrecipe.ImageFileName)) {
					// This fills in the stored recipe before it is serialized, e.g. ID 42 gets
					// "creatures/images/IMG-42.png".
					localrecipe.ImageFileName = formulateCreatureImageFilename (localrecipe);
				}

				AsyncFS.Instance.Save
				(
					formulateCreatureFilename
						(localrecipe.CYOSID),
					Encoding.UTF8.GetBytes
						(JsonConvert.SerializeObject(localrecipe)),
					(AsyncFS.OperationStatus stat) => {
						switch (stat)
						{
							case AsyncFS.OperationStatus.RemoteOnlyFailure:
							case AsyncFS.OperationStatus.Success:
								break;
							default:
								BootstrapSceneController.Instance.BootstrapFailure("NONFATAL FS FAILURE TITLE", "Nonfatal FS Failure instructions", false);
								Debug.LogError("Save Creature '"
									+ localrecipe.Name + "' #" + id + " failed: " + stat);
								break;
						}

						waitingforop = false;
					}
				);

				while (waitingforop) {
					yield return null;
				}

				// once we've saved for sure, we can clear the changed flag
				changed.Remove (id);

			}
		}

		// make save for the index if necessary
		if(indexChanged) {
			// The JSON is built by hand in list order, e.g. IDs 3 and 9 give {"3": true,"9":
			// true}. The trailing comma is trimmed, and an empty list gives {}.
			string indextext = "{";
			foreach(ulong cid in creatureRecipeList){
				indextext += "\"" + cid + "\": true,";
			}
			// Deleted creatures are marked false, so the merge with the stored index drops them.
			foreach(ulong did in deleted){
				indextext += "\"" + did + "\": false,";
			}
			if (indextext.EndsWith (",")) {
				indextext = indextext.Substring (0, indextext.Length - 1);
			}
			indextext += "}";
			creatureIndexString = indextext;
		} else {
			// A save with nothing added, changed or deleted sends an empty string as the new index
			// content.
			creatureIndexString = "";
		}

		waitingforop = true;

		AsyncFS.Instance.MergeSave(
			CREATUREINDEXFILENAME,
			Encoding.UTF8.GetBytes(creatureIndexString),
			mergeCreatureIndices,
			(AsyncFS.OperationStatus stat, bool merged, byte[] data) =>
			{
				switch (stat)
				{
					case AsyncFS.OperationStatus.RemoteOnlyFailure:
					case AsyncFS.OperationStatus.Success:
						break;
					default:
						BootstrapSceneController.Instance.BootstrapFailure("NONFATAL FS FAILURE TITLE", "Nonfatal FS Failure instructions", false);
						Debug.LogError("Save Index failed: " + stat);
						Debug.LogError ("Index: " + creatureIndexString);
						// Only an index failure sets this, and it holds back the deletions below
						// so that files stay while the index may still list them.
						fail = true;
						break;
				}

				waitingforop = false;
			}
		);

		// wait until the index save is done before deleting any files
		while (waitingforop) {
			yield return null;
		}

		// Deletions run only when at least one ID is queued. DeleteLocal calls are not awaited and
		// their status is ignored, and both queues are cleared right after they are issued.
		if (!fail && deleted.Count > 0) {
			foreach (ulong delid in deleted) {
				changed.Remove (delid);
			}
			// make necessary deletions from local storage
			foreach (string delFileName in deletedfiles) {
				AsyncFS.Instance.DeleteLocal (delFileName, (AsyncFS.OperationStatus stat) => { });
			}

			// we can now clear stuff out since we're done
			deleted.Clear ();
			deletedfiles.Clear ();
		}
	}

	public CreatureRecipe GetCreature(int index) {

		// An index at or past the count returns null.
		if (index < creatureRecipeList.Count) {
			return GetCreatureByID (creatureRecipeList[index]);
		}
		return null;
	}

	public CreatureRecipe GetCreatureByID(ulong id) {
		if (creatureRecipes.ContainsKey(id)) {
			return creatureRecipes[id];
		}
		return null;
	}

	public int GetCreatureIndexByID(ulong id){
		if (creatureRecipes.ContainsKey(id)) {
			// This is a linear search of the list, and it is done only when the dictionary holds
			// the ID.
			return creatureRecipeList.IndexOf (id);
		} else {
			return -1;
		}
	}

	public bool CreatureExists(ulong id) {
		return creatureRecipes.ContainsKey(id);
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate CYOSID, and in that case the list and changed are left
	/// untouched.
	/// </summary>
	public void AddCreature(CreatureRecipe creature) {
		creatureRecipes.Add (creature.CYOSID, creature);
		creatureRecipeList.Add (creature.CYOSID);
		changed.Add (creature.CYOSID);
	}

	/// <summary>
	/// Stores the recipe under its own CYOSID and puts that ID in the given slot; nothing stored
	/// under the slot's previous ID is removed. An index past the end is ignored.
	/// </summary>
	public void SaveCreature(int index, CreatureRecipe creature) {
		if (index < creatureRecipeList.Count) {
			creatureRecipes [creature.CYOSID] = creature;
			creatureRecipeList [index] = creature.CYOSID;
			changed.Add (creature.CYOSID);
		}
	}

	/// <summary>
	/// Removes the recipe from memory at once and queues its ID, its recipe file and any image
	/// file, which the next save deletes if its index save succeeds.
	/// </summary>
	public void DeleteCreature(int index) {
		if (index < creatureRecipeList.Count) {
			ulong id = creatureRecipeList [index];
			CreatureRecipe creature = creatureRecipes [id];
			creatureRecipes.Remove (id);
			creatureRecipeList.RemoveAt (index);
			// just add it for deletion
			deleted.Add (id);
			if (!string.IsNullOrEmpty (creature.ImageFileName)) {
				deletedfiles.Add (creature.ImageFileName);
			}
			deletedfiles.Add (formulateCreatureFilename(id));
		}
	}

	/// <summary>
	/// Returns null when no recipe exists at that index.
	/// </summary>
	public string GetCreatureName(int index) {
		CreatureRecipe creature = GetCreature (index);
		if (creature == null) {
			return null;
		} else {
			return creature.Name;
		}
	}
}
