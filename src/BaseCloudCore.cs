/*
 * Supplies the default cloud core, which keeps a three-state connection flag and completes each
 * request at once by calling CloudBridge back. Initialization reports success, saves and deletes
 * report completion, and loads return empty data. The state stays Uninitialized until
 * ProcessInitializationResponse sets it to Available or Unavailable.
 */
using UnityEngine;

public class BaseCloudCore : ICloudCore {
	protected enum CloudConnectionState {
		Uninitialized,
		Available,
		Unavailable
	}

	protected CloudConnectionState m_state;

	public BaseCloudCore() {
	}

	/// <summary>
	/// Uninitialized still counts as accepting, so requests made before initialization finishes are
	/// queued rather than failed.
	/// </summary>
	public virtual bool ShouldAcceptCloudOperation() {
		return m_state != CloudConnectionState.Unavailable;
	}

	public virtual bool IsCloudServiceAvailable() {
		return m_state == CloudConnectionState.Available;
	}

	public virtual bool IsLoaded() {
		return m_state != CloudConnectionState.Uninitialized;
	}

	public virtual void ProcessInitializationResponse(bool success) {
		m_state = success ? CloudConnectionState.Available : CloudConnectionState.Unavailable;
	}

	public virtual void InitializeBridge() {
		Debug.Log("Initializing bridge in base");
		CloudBridge.Instance.OnCloudInitialized("true");
	}

	public virtual void SaveToCloud(CloudOperation op) {
		CloudBridge.Instance.OnCloudSaveCompleted("true");
	}

	public virtual void LoadFromCloud(CloudOperation op) {
		CloudBridge.Instance.OnCloudLoadCompleted(string.Empty);
	}

	public virtual void DeleteFromCloud(CloudOperation op) {
		CloudBridge.Instance.OnCloudDeleteCompleted(string.Empty);
	}
}
