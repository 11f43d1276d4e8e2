/*
 * Moves a pooled particle around a circle centred on a transform, with radius and size read from
 * curves at its lifetime fraction. Start picks a random material, speed and starting angle, and
 * hides the renderer until Update has placed the particle. The emitter calls ResetParticle and
 * sets TimeToLive on each spawn. An optional coroutine keeps the particle turned to match the
 * camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FFParticle : MonoBehaviour,  IFFParticle
{

	public float TimeToLive{ set; get;}

	// Extra info about partile
	//==============================================================================
	public AnimationCurve Radius;

	public float StartPositionOffsetRandomStart;
	public float YMovementRange;
	public bool Clockwise;

	public float RotateSpeedRangeStart = 2;
	public float RotateSpeedRangeEnd = 2;

	public Transform center;

	public bool Billboard = false;

	public AnimationCurve SizeOverTime;

	public Material[] materials;

	public float UpdateBillBoardingTime;

	private Camera camera;

	private Renderer renderer;

	private float initialY;

	//==============================================================================
	private float timeLived;

	private float rotateSpeed;
	private float angle;

	/// <summary>
	/// Values restored by ResetParticle. Angle is the start angle picked in Start, and
	/// YMovementRange is always stored as 0, so a reset particle has no vertical bob.
	/// </summary>
	private InitialVariableState initalState = new InitialVariableState();
	private class InitialVariableState{
		public float Angle;
		public float YMovementRange;
	}

	// Use this for initialization
	void Start () {
		initialY = this.transform.position.y;

		Renderer rendererComponent = gameObject.GetComponent<Renderer>();
		Material material = materials[UnityEngine.Random.Range(0, materials.Length)];

		rendererComponent.material = material;
		camera = Camera.main;

		rotateSpeed = UnityEngine.Random.Range(RotateSpeedRangeStart,RotateSpeedRangeEnd);

		if (UpdateBillBoardingTime > 0) {
			StartCoroutine ("UpdateBillboard", UpdateBillBoardingTime);
		}
		renderer = gameObject.GetComponentInChildren<Renderer>();
		// Hidden until the first Update positions it, so it is not drawn at its spawn point.
		renderer.enabled = false;

		angle = UnityEngine.Random.Range(0, Mathf.PI*2);
		initalState.Angle = angle;
		initalState.YMovementRange = 0;
	}

	public void ResetParticle()
	{
		timeLived = 0;
		angle = initalState.Angle;
		YMovementRange = initalState.YMovementRange;
	}

	// Update is called once per frame
	void Update () {

		timeLived += Time.deltaTime;
		// Lifetime fraction in 0 to 1, used to sample Radius and SizeOverTime; with TimeToLive 4
		// and 1 s lived it is 0.25.
		float timePercentage = Mathf.Clamp(timeLived / TimeToLive, 0, 1);

		if (Clockwise) {
			angle -= rotateSpeed * Time.deltaTime;
		} else {
			angle += rotateSpeed * Time.deltaTime;
		}

		float radius = Radius.Evaluate(timePercentage);

		Vector3 pos = Vector3.zero;

		if (radius != 0) {
			// Circle in the x-z plane, with y moving opposite to sin(angle). At angle π/2 and
			// radius 2 the offset is (0, initialY − YMovementRange, 2). A radius of 0 leaves the
			// position as it was.
			pos = new Vector3 (Mathf.Cos (angle) * radius, Mathf.Sin (-angle) * YMovementRange + initialY, Mathf.Sin (angle) * radius);
			this.transform.position = center.position + pos;
		}

		float scale = SizeOverTime.Evaluate(timePercentage);
		this.transform.localScale = new Vector3(scale,scale,scale);

		renderer.enabled = true;
	}

	/// <summary>
	/// Loops until the coroutine is stopped or the object is deactivated. Each pass turns the
	/// particle toward the camera's forward direction with the camera's up, then waits the given
	/// seconds.
	/// </summary>
	private IEnumerator UpdateBillboard(float seconds) {
		while (true) {
			foreach (object wait in BillboardAndWait (seconds)) {
				yield return wait;
			}
		}
	}

	private IEnumerable BillboardAndWait(float seconds) {
			this.transform.LookAt(this.transform.position + camera.transform.rotation * Vector3.forward, camera.transform.rotation * Vector3.up);
			yield return new WaitForSeconds(seconds);
	}	
}
