/*
 * A list of ColorDescription entries that can be filled from a JSON resource. Colours are looked
 * up by description or by position.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft;

public class ColorLookUpTable : List<ColorDescription> {

	public ColorLookUpTable() {
	}

	public void AddColor(int red, int green, int blue, int alpha, string description) {
        Add(new ColorDescription(red, green, blue, alpha, description));
    }

    /// <summary>
    /// The first entry with an exactly equal description wins. If none matches, the result is
    /// transparent black.
    /// </summary>
    public Color GetColor(string description) {
        Color c = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        foreach (ColorDescription col in this) {
            if (col.Description == description) {
                c = col.GetColor();
                break;
            }
        }
        return c;
    }

    /// <summary>
    /// Out-of-range indexes return transparent black instead of throwing.
    /// </summary>
    public Color GetColor(int index) {
        Color c = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        if (index >= 0 && index < Count) {
            c = this[index].GetColor();
        }
        return c;
    }

    /// <summary>
    /// Entries are appended only after the whole resource parses, so a failure adds nothing.
    /// Repeated calls accumulate entries. Any exception is logged and gives false.
    /// </summary>
    public bool ReadJSONFile(string fileName) {
        var success = false;
        try {
            TextAsset settingsText = (TextAsset)Resources.Load(fileName);
            var table = Newtonsoft.Json.JsonConvert.DeserializeObject<ColorLookUpTable>(settingsText.text);

            foreach (ColorDescription col in table) {
                Add( col );
            }

            success = true;

        } catch (System.Exception e) {
            Debug.LogErrorFormat("{0} Exception: {1}", GetType().Name, e);
        }
        return success;
    }

}
