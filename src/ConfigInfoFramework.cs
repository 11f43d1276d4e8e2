/*
 * Reads settings from key=value text assets in Resources through the static LoadInt, LoadBool,
 * LoadFloat and LoadString calls. The first call looks for a ConfigInfoFramework in the scene; if
 * there is none, it creates one, placed under a "Singleton" object when one exists, and keeps it
 * in a static field. Each path is parsed once into a File of Line entries and kept in the
 * serialized Files list, so later lookups reuse the parsed text. The typed getters return null
 * when the asset or key is missing or the value does not parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class ConfigInfoFramework : MonoBehaviour
{
    /// <summary>
    /// Set by the first static Load call and reused after that.
    /// </summary>
    private static ConfigInfoFramework sInstance;

    public List<File> Files = new List<File>();

    /// <summary>
    /// A path with no asset still adds an empty File, so every later lookup for that path returns
    /// null without trying Resources again.
    /// </summary>
    public static int? LoadInt(string filePath, string key)
    {
        if(sInstance == null)
        {
            sInstance = CreateInstance();
        }
        return sInstance.GetFile(filePath).LoadInt(key);
    }
    public static bool? LoadBool(string filePath, string key)
    {
        if(sInstance == null)
        {
            sInstance = CreateInstance();
        }
        return sInstance.GetFile(filePath).LoadBool(key);
    }
    public static float? LoadFloat(string filePath, string key)
    {
        if(sInstance == null)
        {
            sInstance = CreateInstance();
        }
        return sInstance.GetFile(filePath).LoadFloat(key);
    }
    public static string LoadString(string filePath, string key)
    {
        if(sInstance == null)
        {
            sInstance = CreateInstance();
        }
        return sInstance.GetFile(filePath).LoadString(key);
    }

    /// <summary>
    /// Uses an instance already in the scene if there is one; otherwise builds a GameObject named
    /// after the type's full name with this component attached.
    /// </summary>
    private static ConfigInfoFramework CreateInstance()
    {
        var configInfoFramework = FindObjectOfType<ConfigInfoFramework>();
        if(configInfoFramework == null)
        {
            var singleton = GameObject.Find("Singleton");
            Type type = typeof(ConfigInfoFramework);
            var go = new GameObject(type.FullName, new[] { type });
            if(singleton != null)
            {
                go.transform.SetParent(singleton.transform);
            }
            
            configInfoFramework = go.GetComponent<ConfigInfoFramework>();
        }
        return configInfoFramework;
    }

    /// <summary>
    /// Finds the File by exact path with a linear search. Entries are only ever appended, so text
    /// changed after the first lookup is not reread.
    /// </summary>
    private File GetFile(string filePath)
    {
        File file = Files.Find(f => f.Name == filePath);
        if(file == null)
        {
            Files.Add(file = new File(filePath));  
        }
        return file;
    }
    private int? loadInt(string filePath, string key)
    {
        File file = Files.Find(f => f.Name == filePath);
        if(file == null)
        {
            Files.Add(file = new File(filePath));  
        }
        return file.LoadInt(key);
    }

    private bool? loadBool(string filePath, string key)
    {
        File file = Files.Find(f => f.Name == filePath);
        if(file == null)
        {
            Files.Add(file = new File(filePath));  
        }
        return file.LoadBool(key);
    }

    private float? loadFloat(string filePath, string key)
    {
        File file = Files.Find(f => f.Name == filePath);
        if(file == null)
        {
            Files.Add(file = new File(filePath));  
        }
        return file.LoadFloat(key);
    }

    private string loadString(string filePath, string key)
    {
        File file = Files.Find(f => f.Name == filePath);
        if(file == null)
        {
            Files.Add(file = new File(filePath));  
        }
        return file.LoadString(key);
    }
    
    [Serializable]
    public class Line
    {
        public string Text;
        public string Key;
        public string Value;
        
        /// <summary>
        /// Only a line with exactly one '=' gets a Key and Value: "a=b" becomes Key "a" and Value
        /// "b", while "a=b=c" or a line with no '=' keeps both null. Nothing is trimmed, so "key =
        /// 5" gives Key "key ".
        /// </summary>
        public Line(string text)
        {
            Text = text;
            string[] split = Text.Split('=');
            if(split.Length == 2)
            {
                Key = split[0];
                Value = split[1];
            }
        }
    }
    
    [Serializable]
    public class File
    {
        public string Name;
        [Multiline]
        public string FileText;
        public List<Line> Lines = new List<Line>();

        public File(string filePath)
        {
            Name = filePath;
            var resourcesPath = filePath;
            // The path is relative to a Resources folder and has no extension. If no asset is
            // found, Lines stays empty and nothing is logged.
            var asset = Resources.Load<TextAsset>(resourcesPath);
            if(asset != null)
            {
                LoadFile(asset.text);
            }
        }
    
        public int? LoadInt(string key)
        {
            int? value = null;
            // When a key appears more than once, the first matching line wins.
            Line line = Lines.Find(l => l.Key == key);
            if(line != null)
            {
                int temp;
                if(int.TryParse(line.Value, out temp))
                {
                    value = temp;
                }
            }
            return value;
        }
    
        public bool? LoadBool(string key)
        {
            bool? value = null;
            Line line = Lines.Find(l => l.Key == key);
            if(line != null)
            {
                bool temp;
                // bool.TryParse accepts "true" or "false" in any case, and the branches below add
                // "t" and "f" in any case. For example, "T" gives true, and "yes" gives null.
                if(bool.TryParse(line.Value, out temp))
                {
                    value = temp;
                }
                else if(line.Value.ToLower() == "t")
                {
                    value = true;
                }
                else if(line.Value.ToLower() == "f")
                {
                    value = false;
                }
            }
            return value;
        }
    
        public float? LoadFloat(string key)
        {
            float? value = null;
            Line line = Lines.Find(l => l.Key == key);
            if(line != null)
            {
                float temp;
                // float.TryParse uses the current culture, so "1.5" can fail where a comma is the
                // decimal separator.
                if(float.TryParse(line.Value, out temp))
                {
                    value = temp;
                }
            }
            return value;
        }
    
        public string LoadString(string key)
        {
            string value = null;
            Line line = Lines.Find(l => l.Key == key);
            if(line != null)
            {
                // Returns the raw text after '=', with no parsing or trimming.
                value = line.Value;
            }
            return value;
        }
    
        private void LoadFile(string fileText)
        {
            FileText = fileText;
            // Splits on '\n' only and skips empty lines. With CRLF text, each Value keeps a
            // trailing '\r', which LoadString returns unchanged.
            foreach (var line in FileText.Split('\n'))
            {
                if (!string.IsNullOrEmpty(line))
                {
                    Lines.Add(new Line(line));
                }
            }
        }
    }
}
