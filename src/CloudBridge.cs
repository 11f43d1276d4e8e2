/*
 * Serializes asynchronous cloud save, load and delete requests through one platform core, running
 * at most one at a time. Callers get a CloudOperation back at once and poll it. Update takes the
 * next queued op only while the core reports Available, and the core's completion callbacks finish
 * the active op and clear it so the next one can run. If the core rejects operations or
 * initialization fails, ops are finished as failures instead. With DisableCloud set there is no
 * core at all, and every request returns an already finished Disabled op.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CloudBridge : SingletonBehavior<CloudBridge> {

	/// <summary>
	/// Becomes true once the core has received its initialization response, whether that response
	/// was success or failure.
	/// </summary>
	public bool IsLoaded {
		get {
			return m_cloudCore != null && m_cloudCore.IsLoaded();
		}
	}

	/// <summary>
	/// True only after initialization succeeded, because an Unavailable core stops accepting
	/// operations.
	/// </summary>
	public bool Ready {
		get {
			return m_cloudCore != null && m_cloudCore.IsLoaded() && m_cloudCore.ShouldAcceptCloudOperation();
		}
	}

	public bool DisableCloud;

	private ICloudCore m_cloudCore;
	private Queue<CloudOperation> m_operationQueue;
	private CloudOperation m_activeOp;

	/// <summary>
	/// The queue must exist before any request or initialization callback arrives, because
	/// OnCloudInitialized may purge it.
	/// </summary>
	protected override void InitializeInternal () {
		Debug.Log("Initialize internal cloudbridge");
		m_operationQueue = new Queue<CloudOperation>();
		if (DisableCloud) {
			m_cloudCore = null;
		} else {
			Debug.Log("platform = Android");
			m_cloudCore = new AndroidCloudCore();

			// If the Android core throws during bridge setup, the base core is used, and its setup
			// immediately reports success back through OnCloudInitialized.
			try {
				m_cloudCore.InitializeBridge();
			} catch {
				Debug.Log("Android project not build through Android Studio.  Reverting to base cloud core.");
				m_cloudCore = new BaseCloudCore();
				m_cloudCore.InitializeBridge();
			}
		}
	}

	public void OnCloudInitialized(string msg) {
		bool isAvailable = false;
		// TryParse leaves isAvailable false for any text other than a true or false value, so an
		// unexpected message counts as unavailable.
		bool.TryParse(msg, out isAvailable);
		m_cloudCore.ProcessInitializationResponse(isAvailable);

		// Queued ops would otherwise wait forever, because Update only dispatches while the
		// service is available.
		if ( !m_cloudCore.IsCloudServiceAvailable() ) {
			PurgeOpQueue("Cloud service unavailable");
		}
	}

	/// <summary>
	/// Each purged op is marked Done and failed, so callers polling their handles see the purge
	/// message and stop waiting.
	/// </summary>
	private void PurgeOpQueue(string purgeMsg) {
		Debug.Log("Purge op queue");
		while ( m_operationQueue.Count > 0 ) {
			var op = m_operationQueue.Dequeue();
			op.State = CloudOperation.OpState.Done;
			op.Success = false;
			op.ErrorMsg = purgeMsg;
		}
	}

	public void OnCloudSyncError(string errorMsg) {
		Debug.Log(m_activeOp.Type.ToString() + " failed: " + errorMsg);
		m_activeOp.State = CloudOperation.OpState.Done;
		m_activeOp.Success = false;
		m_activeOp.ErrorMsg = errorMsg;
		m_activeOp = null;
	}

	public void OnCloudSaveCompleted(string msg) {
		Debug.Log("Save success");
		m_activeOp.State = CloudOperation.OpState.Done;
		m_activeOp.Success = true;
		m_activeOp = null;
	}

	/// <summary>
	/// Any load response marks the op successful. Empty or undecodable data leaves Data null, so
	/// callers have to check Data as well as Success.
	/// </summary>
	public void OnCloudLoadCompleted(string msg) {
		if ( m_activeOp == null ) {
			Debug.LogError("Cloud load completed on null active op!");
			return;
		}

		m_activeOp.State = CloudOperation.OpState.Done;
		m_activeOp.Success = true;
		if ( msg != null && msg.Length > 0 ) {
			try {
				// The bridge passes file contents as Base64 text, so for example "AQID" decodes to
				// the three bytes 1, 2, 3.
				m_activeOp.Data = Convert.FromBase64String(msg);
				Debug.Log("Data loaded through bridge with length: " + m_activeOp.Data.Length);
			} catch (Exception e) {
				Debug.Log(e.Message);
				Debug.LogError("Error deserializing data loaded through bridge");
				m_activeOp.Data = null;
			}
		} else {
			m_activeOp.Data = null;
			Debug.Log("Empty data loaded through bridge " + (msg != null ? "(empty string)" : "(null)"));
		}
		m_activeOp = null;
	}

	public void OnCloudDeleteCompleted(string msg) {
		Debug.Log("Delete success");
		m_activeOp.State = CloudOperation.OpState.Done;
		m_activeOp.Success = true;
		m_activeOp = null;
	}

	public CloudOperation LoadFromCloudAsync(string fileName) {
		// The core is null when the cloud is disabled, so this early return must come before any
		// use of m_cloudCore.
		if ( DisableCloud ) return new CloudOperation{Type = CloudOperation.OpType.Disabled, FileName = fileName, Data = null, State = CloudOperation.OpState.Done, Success = false};
		Debug.Log("Loading from cloud async from " + m_cloudCore.GetType().ToString()
			+ ", loaded:" + m_cloudCore.IsLoaded().ToString() + ", accepting:" + m_cloudCore.ShouldAcceptCloudOperation().ToString());
		var op = new CloudOperation{ Type = CloudOperation.OpType.Load, FileName = fileName };
		// A rejected load finishes at once as a failure and is never queued.
		if ( !m_cloudCore.ShouldAcceptCloudOperation() ) {
			op.State = CloudOperation.OpState.Done;
			op.Success = false;
			op.Data = null;
		} else {
			Debug.Log("Enqueuing op");
			// The op stays Pending in the queue until Update sees no active op and an available
			// service.
			op.State = CloudOperation.OpState.Pending;
			m_operationQueue.Enqueue(op);
		}
		return op;
	}

	public CloudOperation SaveToCloudAsync(string fileName, byte[] data) {
		if ( DisableCloud ) return new CloudOperation{Type = CloudOperation.OpType.Disabled, FileName = fileName, Data = data, State = CloudOperation.OpState.Done, Success = false};
		Debug.Log("Cloud save data length before bridge: " + data.Length);
		var op = new CloudOperation{ Type = CloudOperation.OpType.Save, FileName = fileName, Data = data };
		
		if ( !m_cloudCore.ShouldAcceptCloudOperation() ) {
			op.State = CloudOperation.OpState.Done;
			op.Success = false;
			op.ErrorMsg = "Cloud service not available";
			Debug.LogError("Cloud service not available");
		} else {
			op.State = CloudOperation.OpState.Pending;
			m_operationQueue.Enqueue(op);
		}
		return op;
	}

	public CloudOperation DeleteFromCloudAsync(string fileName) {
		if ( DisableCloud ) return new CloudOperation{Type = CloudOperation.OpType.Disabled, FileName = fileName, Data = null, State = CloudOperation.OpState.Done, Success = false};
		Debug.Log("Deleting from cloud async from " + m_cloudCore.GetType().ToString()
			+ ", loaded:" + m_cloudCore.IsLoaded().ToString() + ", accepting:" + m_cloudCore.ShouldAcceptCloudOperation().ToString());
		var op = new CloudOperation{ Type = CloudOperation.OpType.Delete, FileName = fileName };
		if ( !m_cloudCore.ShouldAcceptCloudOperation() ) {
			op.State = CloudOperation.OpState.Done;
			op.Success = false;
			op.Data = null;
		} else {
			Debug.Log("Enqueuing op");
			op.State = CloudOperation.OpState.Pending;
			m_operationQueue.Enqueue(op);
		}
		return op;
	}

	/// <summary>
	/// Runs one op at a time: whichever completion callback the core invokes clears m_activeOp
	/// before the next op can start.
	/// </summary>
	private void ProcessNextOp() {
		if ( DisableCloud )
			return;
		Debug.Log("Processing op");
		// These guards repeat those in Update so that this method stays harmless if it is called
		// on its own.
		if ( !m_cloudCore.IsCloudServiceAvailable() || m_activeOp != null || m_operationQueue.Count == 0 ) return;
		m_activeOp = m_operationQueue.Dequeue();
		m_activeOp.State = CloudOperation.OpState.Processing;
		if ( m_activeOp.Type == CloudOperation.OpType.Save ) {
			SaveToCloudInternal(m_activeOp);
		} else if ( m_activeOp.Type == CloudOperation.OpType.Load ) {
			LoadFromCloudInternal(m_activeOp);
		} else if ( m_activeOp.Type == CloudOperation.OpType.Delete ) {
			DeleteFromCloudInternal(m_activeOp);
		} else {
			// Only Save, Load and Delete are dispatched; any other type is discarded without a
			// callback, and the active slot is cleared so the queue keeps moving.
			Debug.Log("Undefined op type, dropping op");
			m_activeOp = null;
		}
	}

	private void Update() {
		// Checking for a null core first matters because the core is null while the cloud is
		// disabled.
		if ( m_cloudCore != null && m_cloudCore.IsCloudServiceAvailable() && m_activeOp == null && m_operationQueue.Count > 0 && !DisableCloud ) {
			ProcessNextOp();
		}
	}

	private void SaveToCloudInternal(CloudOperation op) {
		Debug.Log("Save to cloud internal");
		m_cloudCore.SaveToCloud(op);
	}

	private void LoadFromCloudInternal(CloudOperation op) {
		Debug.Log("Load data through bridge");
		m_cloudCore.LoadFromCloud(op);
	}

	private void DeleteFromCloudInternal(CloudOperation op) {
		Debug.Log("Delete data through bridge");
		m_cloudCore.DeleteFromCloud(op);
	}
}
