/*
 * Turns a received payload into a CreatureRecipe by moving one bit position through three
 * sections: the Chirp header, the Params header, and then the packed creature parameters. Header
 * fields are matched by name to public fields or properties of CreatureRecipe through reflection.
 * Parameters are stored through a name-to-slot lookup and SetParameterValue. Parameter widths come
 * from CalculateBitsNeeded, which runs before unpacking, and multi-bit values are taken least
 * significant bit first, starting with the low bits of each byte.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chirp reader.
/// </summary>
public class ChirpReader {

	/// <summary>
	/// Built once per reader; each ReadByteBuffer call rewrites the storageBits and bitOffset held
	/// in these shared entries.
	/// </summary>
	private ChirpParameterSettingsList m_chirpParameterList;

	public ChirpReader()
	{
		m_chirpParameterList = new ChirpParameterSettingsList();
	}

	/// <summary>
	/// Reads from a filename and parses it into the creature recipe.
	/// </summary>
	/// <returns><c>true</c>, if parsing was successful, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	/// <param name="creatureRecipe">Creature recipe.</param>
	public bool ReadBinaryFile(string fileName, CreatureRecipe creatureRecipe)
	{
		// Any exception, from a missing file to a malformed buffer, is logged and reported as
		// false; fields set before the failure remain on the recipe.
		bool success = false;
		try
		{
			var buffer = File.ReadAllBytes(fileName);
			success = ReadByteBuffer(buffer, creatureRecipe);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		return success;
	}

	/// <summary>
	/// Reads a byte buffer and parses it into the creature recipe
	/// </summary>
	/// <returns><c>true</c>, if byte buffer was successful, <c>false</c> otherwise.</returns>
	/// <param name="buffer">Buffer.</param>
	/// <param name="creatureRecipe">Creature recipe.</param>
	public bool ReadByteBuffer(byte[] buffer, CreatureRecipe creatureRecipe)
	{
		var header = new ChirpHeaderSettingList(ChirpHeaderSettingList.HeaderType.Chirp);
		var parameters = new ChirpHeaderSettingList(ChirpHeaderSettingList.HeaderType.Params);

		var processorSettings = new Dictionary<string, object>();

		// Seeded with 1; the sizing loop below mixes each parameter's name and layout into it in
		// list order.
		var crc = new ChirpCRC(1);

		// Calculate the bit offsets for the parameters
		int bitIndex = parameters.BitSize;
		// Must finish before the unpack loop, which reads each storageBits; the offsets recorded
		// here count from bit 96, the size of the Params header.
		foreach (var setting in m_chirpParameterList)
		{
			bitIndex += setting.CalculateBitsNeeded(bitIndex, crc);
		}

		FieldInfo fi;
		int numVal = 0;
		string strVal = String.Empty;

		Type t = typeof(CreatureRecipe);
		// Header reading starts at bit 0; the position reaches 352 after the Chirp header and 448
		// after the Params header, where the parameters begin.
		bitIndex = 0;
		foreach (var setting in header)
		{
			switch (setting.Source)
			{
				case ChirpHeaderSettingList.SettingSource.Recipe:
					// Numeric Recipe fields are read by bit position; for example, Element is an
					// 8-bit field at bit 280, which is byte 35.
					if (setting.Type == typeof(int))
					{
						numVal = readBitsFromBuffer(buffer, bitIndex, setting.BitLength);
						// A public field is tried first and a property second; a name that is
						// neither throws, and ReadBinaryFile turns that into false.
						fi = t.GetField(setting.Name);
						if (fi != null)
						{
							fi.SetValue(creatureRecipe, numVal);
						}
						else
						{
							PropertyInfo info = t.GetProperty(setting.Name);
							if (info == null)
							{
								throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
							}
							info.SetValue(creatureRecipe, numVal, null);
						}
					}
					else if (setting.Type.IsEnum)
					{
						numVal = readBitsFromBuffer(buffer, bitIndex, setting.BitLength);
						fi = t.GetField(setting.Name);
						if (fi != null)
						{
							// Enum.ToObject accepts any number, so a language code with no defined
							// member still becomes an enum value.
							fi.SetValue(creatureRecipe, Enum.ToObject(setting.Type, numVal));
						}
						else
						{
							PropertyInfo info = t.GetProperty(setting.Name);
							if (info == null)
							{
								throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
							}
							info.SetValue(creatureRecipe, Enum.ToObject(setting.Type, numVal), null);
						}
					}
					else if (setting.Type == typeof(string))
					{
						// Strings are read by byte offset, so Name at bit 32 covers bytes 4 to 34,
						// with trailing NULs dropped.
						strVal = readStringFromBuffer(buffer, setting.ByteLength, bitIndex / 8);
						fi = t.GetField(setting.Name);
						if (fi != null)
						{
							fi.SetValue(creatureRecipe, strVal);
						}
						else
						{
							PropertyInfo info = t.GetProperty(setting.Name);
							if (info == null)
							{
								throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
							}
							info.SetValue(creatureRecipe, strVal, null);
						}
					}
					break;
				// Nothing is read, but the bit position still moves past the field at the end of
				// the loop.
				case ChirpHeaderSettingList.SettingSource.Fixed:
					break;
				case ChirpHeaderSettingList.SettingSource.Check:
					if (setting.Type == typeof(int) || setting.Type.IsEnum)
					{
						numVal = readBitsFromBuffer(buffer, bitIndex, setting.BitLength);
					}
					else if (setting.Type == typeof(string))
					{
						strVal = readStringFromBuffer(buffer, setting.ByteLength, bitIndex / 8);
					}
					break;
				case ChirpHeaderSettingList.SettingSource.Processor:
					if (setting.Type == typeof(int))
					{
						// Dictionary.Add throws on a repeated name, so each Processor setting name
						// must be unique across both headers.
						processorSettings.Add(setting.Name, readBitsFromBuffer(buffer, bitIndex, setting.BitLength));
					}
					else if (setting.Type.IsEnum)
					{
						processorSettings.Add(setting.Name, Enum.ToObject(setting.Type, readBitsFromBuffer(buffer, bitIndex, setting.BitLength)));
					}
					else if (setting.Type == typeof(string))
					{
						processorSettings.Add(setting.Name, readStringFromBuffer(buffer, setting.ByteLength, bitIndex / 8));
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			// Advances by BitLength for strings as well, so Name moves the position 248 bits.
			bitIndex += setting.BitLength;
		}

		// The Params header uses the same dispatch: Magic is at bit 352, GameVersion at 360 and
		// Signature at 416, and the header ends at 448. The current layout has no Recipe fields
		// here.
		foreach (var setting in parameters)
		{
			switch (setting.Source)
			{
				case ChirpHeaderSettingList.SettingSource.Recipe:
					if (setting.Type == typeof(int))
					{
						numVal = readBitsFromBuffer(buffer, bitIndex, setting.BitLength);
						fi = t.GetField(setting.Name);
						if (fi != null)
						{
							fi.SetValue(creatureRecipe, numVal);
						}
						else
						{
							PropertyInfo info = t.GetProperty(setting.Name);
							if (info == null)
							{
								throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
							}
							info.SetValue(creatureRecipe, numVal, null);
						}
					}
					else if (setting.Type.IsEnum)
					{
						numVal = readBitsFromBuffer(buffer, bitIndex, setting.BitLength);
						fi = t.GetField(setting.Name);
						if (fi != null)
						{
							fi.SetValue(creatureRecipe, Enum.ToObject(setting.Type, numVal));
						}
						else
						{
							PropertyInfo info = t.GetProperty(setting.Name);
							if (info == null)
							{
								throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
							}
							info.SetValue(creatureRecipe, Enum.ToObject(setting.Type, numVal), null);
						}
					}
					else if (setting.Type == typeof(string))
					{
						strVal = readStringFromBuffer(buffer, setting.ByteLength, bitIndex / 8);
						fi = t.GetField(setting.Name);
						if (fi != null)
						{
							fi.SetValue(creatureRecipe, strVal);
						}
						else
						{
							PropertyInfo info = t.GetProperty(setting.Name);
							if (info == null)
							{
								throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
							}
							info.SetValue(creatureRecipe, strVal, null);
						}
					}
					break;
				case ChirpHeaderSettingList.SettingSource.Fixed:
					break;
				case ChirpHeaderSettingList.SettingSource.Check:
					if (setting.Type == typeof(int) || setting.Type.IsEnum)
					{
						numVal = readBitsFromBuffer(buffer, bitIndex, setting.BitLength);
					}
					else if (setting.Type == typeof(string))
					{
						strVal = readStringFromBuffer(buffer, setting.ByteLength, bitIndex / 8);
					}
					break;
				case ChirpHeaderSettingList.SettingSource.Processor:
					if (setting.Type == typeof(int))
					{
						processorSettings.Add(setting.Name, readBitsFromBuffer(buffer, bitIndex, setting.BitLength));
					}
					else if (setting.Type.IsEnum)
					{
						processorSettings.Add(setting.Name, Enum.ToObject(setting.Type, readBitsFromBuffer(buffer, bitIndex, setting.BitLength)));
					}
					else if (setting.Type == typeof(string))
					{
						processorSettings.Add(setting.Name, readStringFromBuffer(buffer, setting.ByteLength, bitIndex / 8));
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			bitIndex += setting.BitLength;
		}
		
		// Now populate the data onto the "CreatureRecipe"s parameters
		foreach (var setting in m_chirpParameterList)
		{
			int currentValue = setting.defaultValue;
			int bitVal;
			bitVal = readBitsFromBuffer(buffer, bitIndex, setting.storageBits);
			// The all-ones code means -1 only where it is enabled: in a 10-bit field a raw 1023
			// gives -1, while a raw 5 gives 30005 for weaponR.
			if(setting.maxValueEncodesNegativeOne && (bitVal == ((1 << setting.storageBits) - 1)) )
			{
				currentValue = -1;
			}
			else
			{
				// Stored values are offsets from rangeMin; for example, a raw 3 on the torso gives
				// 1003.
				currentValue = bitVal + setting.rangeMin;
			}

			CYOSPartSlot partValue;
			// Parts are found by paramName; an unknown name is logged, and its bits are still
			// skipped at the end of the loop so later fields stay aligned.
			if(CYOSPartSlotReverseLookup.GetValue(setting.paramName, out partValue) )
			{
				creatureRecipe.SetParameterValue(partValue, currentValue);
			}
			else
			{
				Debug.LogWarning("ChirpReader could not set part for slot \"" + setting.paramName + "\"");
			}

			bitIndex += setting.storageBits;
		} // End param grab

		// Returns true whenever no exception escapes; failures inside this method surface as
		// exceptions, not as false.
		return true;
	}

	string readStringFromBuffer(byte[] buffer, int byteLength, int byteOffset)
	{
		// Decodes byteLength bytes as UTF-8 and trims only trailing NULs; a range that runs past
		// the buffer end throws.
		return ChirpHeaderSettingList.StringEncoding.GetString(buffer, byteOffset, byteLength).TrimEnd('\0');
	}

	/// <summary>
	/// Reads bits least significant first: offset 3 with 10 bits takes the top 5 bits of byte 0 as
	/// bits 0 to 4 and the low 5 bits of byte 1 as bits 5 to 9.
	/// </summary>
	int readBitsFromBuffer(byte[] buffer, int bitOffset, int bits)
	{
		int startByteOffset = bitOffset / 8;
		int firstByteLength = bitOffset % 8;
		// firstBits is the number of bits left in the starting byte, capped at the request: 3 bits
		// at offset 6 gives 2.
		int firstBits = bits <= (8 - firstByteLength) ? bits : (8 - firstByteLength);
		int middleBytes = (bits - firstBits) / 8;
		int lastBits = bits - firstBits - middleBytes * 8;
		// When the field ends on a byte boundary, lastBits is 0 and there is no final byte to read,
		// which may lie past the buffer end.
		int lastByteMask = 0xFF >> (8 - lastBits);

		int value = 0;
		int bitShift = 0;

		value |= (buffer[startByteOffset] >> firstByteLength) & (0xFF >> (8 - firstBits));
		bitShift = firstBits;
		startByteOffset++;
		for (int i = 0; i < middleBytes; ++i)
		{
			// In a 32-bit field the last middle byte lands in bits 24 to 31, so a top byte of 128
			// or more makes the result negative.
			value |= (buffer[startByteOffset] << bitShift);
			bitShift += 8;
			startByteOffset++;
		}
		if (lastBits > 0)
			value |= (buffer[startByteOffset] & lastByteMask) << bitShift;
		return value;
	}
}
