/*
 * Stores integer default values for each fighting class and element. The data is a list of
 * classes, each with a list of elements, and each element maps value names to numbers. Find
 * methods create and append any missing level, while Get methods only search and return null. The
 * whole tree is written as indented JSON to a file path and read back from a Unity Resources text
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public class CreatureDefaultValues : List<FightingClassDefaultValues>
{
    public CreatureDefaultValues()
    {
    }

    /// <summary>
    /// Never returns null: a missing class is appended with an empty element list.
    /// </summary>
    public FightingClassDefaultValues FindFightingClass( int fightingClass )
    {
        FightingClassDefaultValues fc = this.GetFightingClass( fightingClass );
        if (fc == null)
        {
            fc = new FightingClassDefaultValues();
            fc.FightingClass = fightingClass;            
            this.Add( fc );
        }
        return fc;
    }

    /// <summary>
    /// Linear search; when FightingClass values repeat, the first one in list order wins.
    /// </summary>
    public FightingClassDefaultValues GetFightingClass( int fightingClass )
    {
        FightingClassDefaultValues fc = null;
        foreach (FightingClassDefaultValues fightingClassDefaultValues in this)
        {
            if (fightingClassDefaultValues.FightingClass == fightingClass)
            {
                fc = fightingClassDefaultValues;
                break;
            }
        }
        return fc;
    }

    public ElementDefaultValues FindElementDefaultValues( int fightingClass, int element )
    {
        FightingClassDefaultValues fc = this.FindFightingClass( fightingClass );
        return fc.FindElement( element );
    }

    /// <summary>
    /// Never creates anything; returns null if either the class or the element is absent.
    /// </summary>
    public ElementDefaultValues GetElementDefaultValues( int fightingClass, int element )
    {
        ElementDefaultValues ed = null;
        FightingClassDefaultValues fc = this.GetFightingClass( fightingClass );
        if (fc != null)
        {
            ed = fc.GetElement( element );
        }
        return ed;
    }

    /// <summary>
    /// Overwrites any existing file. Any exception, such as a bad path, is logged and the method
    /// returns false.
    /// </summary>
    public bool WriteJSONFile( string jsonFileName )
    {
        bool success = false;
        try
        {
            string contents = JsonConvert.SerializeObject( this, Formatting.Indented );
            File.WriteAllText( jsonFileName, contents );
            success = true;
        }
        catch (System.Exception ex)
        {
            Debug.Log( "Exception: " + ex.ToString() );
        }

        return success;
    }

    /// <summary>
    /// fileName is a Resources path, not the file path WriteJSONFile takes. The parsed classes are
    /// appended, not swapped in, so reading twice duplicates them and lookups keep using the first
    /// copy. A missing resource makes Resources.Load return null; the exception this causes is
    /// logged and the method returns false.
    /// </summary>
    public bool ReadJSONFile( string fileName )
    {
        bool success = false;
        try
        {
            TextAsset resource = Resources.Load<TextAsset>( fileName );
            CreatureDefaultValues defaultValues = JsonConvert.DeserializeObject<CreatureDefaultValues>( resource.text );
            foreach (FightingClassDefaultValues fightingClass in defaultValues)
            {
                this.Add( fightingClass );
            }
            success = true;
        }
        catch (System.Exception ex)
        {
            Debug.Log( "Exception: " + ex.ToString() );
        }

        return success;
    }
}

public class FightingClassDefaultValues
{
    //c flags, -1 === all(debug)
    public int FightingClass
    {
        get;
        set;
    }
    /// <summary>
    /// A public field, so Newtonsoft.Json serializes it along with FightingClass.
    /// </summary>
    public List<ElementDefaultValues> ElementValuesList;

    public FightingClassDefaultValues()
    {
        this.FightingClass = -1;
        ElementValuesList = new List<ElementDefaultValues>();
    }

    /// <summary>
    /// Same create-if-missing rule as CreatureDefaultValues.FindFightingClass, one level down.
    /// </summary>
    public ElementDefaultValues FindElement( int element )
    {
        ElementDefaultValues ed = this.GetElement( element );
        if (ed == null)
        {
            ed = new ElementDefaultValues();
            ed.Element = element;
            this.ElementValuesList.Add( ed );
        }
        return ed;
    }

    public ElementDefaultValues GetElement( int element )
    {
        ElementDefaultValues ed = null;
        foreach (ElementDefaultValues elementDefaults in this.ElementValuesList)
        {
            if (elementDefaults.Element == element)
            {
                ed = elementDefaults;
                break;
            }
        }
        return ed;
    }
}

public class ElementDefaultValues
{
    /// <summary>
    /// Keyed by value name.
    /// </summary>
    public Dictionary<string, int> ValueList;

    public int Element
    {
        get;
        set;
    }

    public ElementDefaultValues()
    {
        // Element stays -1 until FindElement or the JSON sets it.
        this.Element = -1;
        ValueList = new Dictionary<string, int>();
    }
}
