/*
 * Names a colour group, an optional parent slot and a fixed set of five part slots that share it;
 * unused entries hold CYOSPartSlot.invalid.
 */
using System;
using UnityEngine;

public class ColorGroup
{
    public ColorGroup()
    {
        Name = String.Empty;
        ParentPartSlot = CYOSPartSlot.invalid;
        // Fixed at five entries; Copy and ContainsPartSlot both index 0 to 4, so the array must
        // keep this length.
        PartSlots = new CYOSPartSlot[5];
        for(int i = 0; i < 5; i++)
        {
            PartSlots[i] = CYOSPartSlot.invalid;
        }
    }
    
    public ColorGroup(string name, CYOSPartSlot parentPartSlot = CYOSPartSlot.invalid) : this()
    {        
        Name = name;
        ParentPartSlot = parentPartSlot;
    }

    public ColorGroup(string name, CYOSPartSlot parentPartSlot, CYOSPartSlot slot1, CYOSPartSlot slot2, CYOSPartSlot slot3, CYOSPartSlot slot4, CYOSPartSlot slot5)  : this(name, parentPartSlot)
    {        
        PartSlots[0] = slot1;
        PartSlots[1] = slot2;
        PartSlots[2] = slot3;
        PartSlots[3] = slot4;
        PartSlots[4] = slot5;
    }
    
    public string Name { get; set; }

    public CYOSPartSlot[] PartSlots;
    public CYOSPartSlot ParentPartSlot;

    /// <summary>
    /// Copies element by element into this group's own array, so the two groups never share one.
    /// </summary>
    public void Copy(ColorGroup source)
    {
        Name = source.Name;
        ParentPartSlot = source.ParentPartSlot;
        for(int i = 0; i < 5; i++)
        {
            PartSlots[i] = source.PartSlots[i];
        }
    }
    
    public bool ContainsPartSlot(CYOSPartSlot partSlot)
    {   
        bool retval = false;
        // invalid is never reported as contained, even though empty entries hold it.
        if(partSlot != CYOSPartSlot.invalid)
        {
            for(int i = 0; i < 5; i++)
            {
                if(PartSlots[i] == partSlot)
                {
                    retval = true;
                    break;
                }
            }
        }

        return retval;
    }
}
