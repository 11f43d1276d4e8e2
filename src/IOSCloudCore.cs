/*
 * Routes cloud initialization, save, load and delete to native functions linked into the iOS app
 * binary under the given entry points. Unlike the base core, none of these overrides calls a
 * CloudBridge completion callback itself.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class IOSCloudCore : BaseCloudCore {
	[DllImport("__Internal", EntryPoint="InitializeCloud")]
	private static extern void InitializeCloud();

	[DllImport("__Internal", EntryPoint="SaveDataThroughIOSBridge")]
	private static extern void SaveDataThroughIOSBridge(string fileName, IntPtr data, int dataLength);

	[DllImport("__Internal", EntryPoint="LoadDataThroughIOSBridge")]
	private static extern void LoadDataThroughIOSBridge(string fileName);

	[DllImport("__Internal", EntryPoint="DeleteDataThroughIOSBridge")]
	private static extern void DeleteDataThroughIOSBridge(string fileName);

	public IOSCloudCore() {
	}

	public override void InitializeBridge() {
		Debug.Log("Initializing bridge in IOSCore");
		InitializeCloud();
	}

	public override void SaveToCloud(CloudOperation op) {
		// The array is pinned so the garbage collector cannot move it while native code reads it
		// through the raw pointer. The pin is freed as soon as the call returns, so it lasts only
		// for that call.
		GCHandle pinnedArray = GCHandle.Alloc(op.Data, GCHandleType.Pinned);
    	IntPtr ptr = pinnedArray.AddrOfPinnedObject();

		SaveDataThroughIOSBridge(op.FileName, ptr, op.Data.Length);

		pinnedArray.Free();
	}

	public override void LoadFromCloud(CloudOperation op) {
		LoadDataThroughIOSBridge(op.FileName);
	}

	public override void DeleteFromCloud(CloudOperation op) {
		DeleteDataThroughIOSBridge(op.FileName);
	}
}
