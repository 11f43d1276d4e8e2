/*
 * On Start, loads the command file from Resources, parses it with JsonUtility and hands it to the
 * shared CommandRunner.
 */
using UnityEngine;

public class TestCommandRunner : MonoBehaviour
{
	public TestCommandRunner ()
	{
	}

	// Use this for initialization
	void Start () 
	{
		// Open the file...
		RunUnitTest();
	}

	private void RunUnitTest()
	{
		TextAsset file = Resources.Load("ReflectionCommandRunner/UnityCommands") as TextAsset;
		Commands commands = JsonUtility.FromJson<Commands>(file.ToString());

		CommandRunner.Instance.Run(commands);
	}
}
