using System;
using System.Collections.Generic;

/// <summary>
/// http://stackoverflow.com/questions/24242861/ambiguities-between-method-and-class-type-with-same-name
/// For some reason the serialization isn't getting generated properly unless I declare these classes
/// directly and don't use "Using TSomething = ..." type declarations
/// </summary>
public class igStringIntHashTable : Dictionary<String, int>
{
}
