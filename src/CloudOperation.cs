/*
 * Record of one cloud request: callers poll State until it reaches Done, then read Success,
 * ErrorMsg and, for loads, Data.
 */
using UnityEngine;
using System;

public class CloudOperation {
	public enum OpType {
		Undefined,
		Disabled,
		Save,
		Load,
		Delete
	}

	public enum OpState {
		Initialized,
		Pending,
		Processing,
		Done
	}

	public OpType Type;
	public string FileName;
	public OpState State;
	public bool Success;
	public string ErrorMsg;
	public byte[] Data;

	public CloudOperation() {
		State = OpState.Initialized;
		Type = OpType.Undefined;
	}
}
