/*
 * Carries one settable string-to-string dictionary, which stays null until it is assigned.
 */
using System.Collections.Generic;

public class LocalizeInfo
{

    public LocalizeInfo()
    { }

    public Dictionary<string, string> LocalizedDictionary    { get; set; }
}
