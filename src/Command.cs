/*
 * Describes one reflected call and, when first run, resolves its type into the public members the
 * runner searches. The type name is the namespace plus the class, with the assembly appended when
 * given. For example, "Game", "Level" and "Assembly-CSharp" give "Game.Level,Assembly-CSharp",
 * which Type.GetType needs for types outside the calling assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

// A single reflected call, loaded together with the others from JSON.
[Serializable]
public class Command
{
	public string ID;
	public string AssemblyName;
	public string NameSpace;
	public string Class;
	public string Method;
	public List<ParameterItem> Parameters;
	public bool IsMethod;
	public bool IsStatic;
	public object Instance;
	public string UseInstanceFromCommandIDReturnValue;
	public object ReturnValue;

	private bool initialized;

	public Command()
	{

	}

	public ObjectInfo ClassInfo { get; set; }

	public void Initialize()
	{
		if (initialized)
		{
			return;
		}

		string typeName = NameSpace + "." + Class;
		if (!string.IsNullOrEmpty(AssemblyName))
		{
			typeName = typeName + "," + AssemblyName;
		}

		Type type = Type.GetType(typeName);
		ClassInfo = GetInfo(type);
	}

	private ObjectInfo GetInfo(Type type)
	{
		ObjectInfo info = new ObjectInfo();
		BindingFlags flags;
		if (IsStatic)
		{
			flags = BindingFlags.Static | BindingFlags.Public;
		}
		else
		{
			flags = BindingFlags.Instance | BindingFlags.Public;
		}

		info.properties = type.GetProperties(flags);
		info.methods = type.GetMethods(flags);
		return info;
	}
}
