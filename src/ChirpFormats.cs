/*
 * A dictionary keyed by byte whose ChirpFormat values declare no members of their own.
 */
using System;
using System.Collections.Generic;

public class ChirpFormats : Dictionary<Byte, ChirpFormats.ChirpFormat>
{
	public class ChirpFormat
	{
	}
}
