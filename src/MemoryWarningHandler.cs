/*
 * On a memory warning call, forces a garbage collection and then unloads assets that nothing
 * references.
 */
using System;

using UnityEngine;

public class MemoryWarningHandler : MonoBehaviour
{
    public void HandleMemoryWarning()
    {
        Debug.Log("Memory warning received from App Controller (\"MemoryWarningHandler.mm\").  Unloading unused assets.");

        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
