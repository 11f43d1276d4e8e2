/*
 * Builds and animates the print base and shell around the store character while spinning it.
 * CreateShell finds the root's child named "Character" and parents a base 20 units below it and a
 * shell 20 units above it. Update then eases both toward their final heights and ramps up the
 * spin. Start sets the start heights and clears all references, so CreateShell must run after this
 * Start.
 */
using UnityEngine;

public class Print3DShellBuilder : MonoBehaviour
{
	public GameObject BasePrefab;
	public GameObject ShellPrefab;

	private GameObject baseObject;
	private GameObject shellObject;

	private float initialShellY;
	private float finalShellY;
	private float initialBaseY;
	private float finalBaseY;

	public float AnimationSpeed;

	public float RotationSpeed;
	public float RotationAcceleration;
	private float currentRotationSpeed;
	private Transform characterTransform;

	// Use this for initialization
	void Start ()
	{
		initialShellY = 20.0f;
		finalShellY	= 0;		
		initialBaseY = -20.0f;
		finalBaseY	= -0.6f;
		baseObject = null;
		shellObject = null;
		characterTransform = null;
		currentRotationSpeed = 0.0f;
	}

	//Add some cool marching in animation
	private void shiftObject(GameObject shellObject, float destinationY)
	{
		if (shellObject != null)
		{
			if ( shellObject.transform.localPosition.y != destinationY )
			{
				// Each frame covers the fraction deltaTime * AnimationSpeed of the remaining
				// distance, which slows the motion near the end. Going from 20 toward 0 with a
				// fraction of 0.1, the shell moves to 18, then 16.2.
				float lerp = Mathf.Lerp( shellObject.transform.localPosition.y, destinationY, Time.deltaTime * AnimationSpeed);
				shellObject.transform.localPosition = new Vector3( shellObject.transform.localPosition.x, lerp, shellObject.transform.localPosition.z);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (characterTransform != null )
		{
			shiftObject( shellObject, finalShellY );
			shiftObject( baseObject, finalBaseY );

			// Spin speed grows by RotationAcceleration per second until it reaches RotationSpeed,
			// and can overshoot by up to one frame's increase.
			if (currentRotationSpeed < RotationSpeed) currentRotationSpeed += RotationAcceleration * Time.deltaTime;
			characterTransform.Rotate (new Vector3 (0.0f, currentRotationSpeed * Time.deltaTime, 0.0f));
		}
	}

	public void CreateShell(GameObject parent)
	{
		characterTransform = parent.transform.FindChild("Character");
		if (characterTransform != null)
		{
			baseObject = GameObject.Instantiate(BasePrefab) as GameObject;
			baseObject.transform.SetParent (characterTransform);
			baseObject.transform.localPosition = new Vector3(0.0f, initialBaseY, 0.0f);

			shellObject = GameObject.Instantiate(ShellPrefab) as GameObject;
			shellObject.transform.SetParent (characterTransform);
			shellObject.transform.localPosition = new Vector3(0.0f, initialShellY, 0.0f);
		} else {
			Debug.LogError("CharacterRoot -> Character object not found.");
		}
	}
}
