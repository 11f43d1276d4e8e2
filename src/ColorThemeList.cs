/*
 * Appends colour themes read from a JSON resource to this list. Each call adds to the entries
 * already there, so loading twice duplicates them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ColorThemeList : List<ColorTheme> {
    
    public bool ReadJSONFile(string fileName)  {
        bool result = false;
        try
        {
            // A missing resource gives null, so reading text throws, gets logged, and the method
            // returns false.
            TextAsset file = Resources.Load(fileName) as TextAsset;
            var themeJson = JsonConvert.DeserializeObject<ColorThemeList>(file.text);
            foreach (ColorTheme colorTheme in themeJson) 
            {
                Add(colorTheme);    
            }
            result = true;
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("{0} Exception: {1}", GetType().Name, ex);
        }

        return result;
    }
}
