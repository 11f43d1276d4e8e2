/// <summary>
/// Delegate type for any parameterless method that returns an int.
/// </summary>
public delegate int GetID();
