/*
 * Holds an element value together with its display name and icon path.
 */
using UnityEngine;
using UnityEngine.UI;

public class CYOSElement
{
    public ElementClass Element;
    public string Name;
    public string IconPath;

    public CYOSElement(ElementClass element, string name, string iconPath)
    {
        Element = element;
        Name = name;
        IconPath = iconPath;
    }
}
