/*
 * Runs a list of reflected calls in order and logs the total time. For each command it loads the
 * type's public members and picks the first method with a matching name. It builds the arguments,
 * which may use return values of earlier commands, and may take the target instance from an
 * earlier command's return value. The result is stored on the command for later commands to read,
 * so a command can only rely on those run before it.
 */
using UnityEngine;
using System.Reflection;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Holds the public properties and methods reflected from one type, either its static or its
/// instance members, depending on the command.
/// </summary>
public class ObjectInfo
{
	public PropertyInfo[] properties;
	public MethodInfo[] methods;

	public ObjectInfo()
	{

	}
}	


public class CommandRunner : SingletonBehavior<CommandRunner> 
{
	public CommandRunner()
	{

	}

    public void Run(Commands commands)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        for (int i = 0; i < commands.CommandsList.Count; i++)
        {
            Run(commands.CommandsList[i], commands);
        }

        stopwatch.Stop();
        Debug.LogWarning("Commands took" + stopwatch.Elapsed);
    }

    private void Run(Command currentCommand, Commands allCommands)
    {
        currentCommand.Initialize();

        // Invoke a method
        if (currentCommand.IsMethod)
        {
            // Methods are matched by name only, so with overloads the first one reflection returns
            // is called, whatever the argument count.
            for (int j = 0; j < currentCommand.ClassInfo.methods.Length; j++)
            {
                if (currentCommand.ClassInfo.methods[j].Name == currentCommand.Method)
                {
                    object[] paramsArray = ParameterItem.GetParams(currentCommand.Parameters.ToArray(), allCommands);

                    if (currentCommand.IsStatic && currentCommand.Instance != null)
                    {
                        Debug.LogError("Warning a static method should not have a instance for method:" + currentCommand.Method);
                    }

                    // here we are going to look to see if we want to find the instance in a subsequent command.
                    // for example, you may make an instance of Level() before calling a method on it (level.LoadMyLevel).
                    // you can use this variable to accomplish that.
                    if (currentCommand.UseInstanceFromCommandIDReturnValue != null)
                    {
                        Command cmd = allCommands.FindCommandById(currentCommand.UseInstanceFromCommandIDReturnValue);

                        if (cmd != null)
                        {
                            if (cmd.ReturnValue == null)
                            {
                                Debug.LogError("UseInstanceFromCommandIDReturnValue returned null for method" + currentCommand.Method);
                            }

                            currentCommand.Instance = cmd.ReturnValue;
                        }
                        else
                        {
                            Debug.LogError("Could not find instance for method to call.");
                        }
                    }

                    // Exceptions from the target, including argument mismatches, are caught and
                    // logged so the remaining commands still run. ReturnValue then keeps whatever
                    // it held before.
                    try
                    {
                        // invoke the method.
                        currentCommand.ReturnValue = currentCommand.ClassInfo.methods[j].Invoke(currentCommand.Instance, paramsArray);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("Error invoking method: " + currentCommand.Method + e.ToString());
                    }
                    // Void methods also reach this warning, since Invoke returns null for them.
                    if (currentCommand.ReturnValue == null)
                    {
                        Debug.LogWarning("No return value for " + currentCommand.Method);
                    }

                    break;
                }
            }
        }
    }
}
