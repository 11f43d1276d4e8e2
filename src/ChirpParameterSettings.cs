/*
 * Describes one packed creature parameter by its value range and by whether the all-ones code
 * means -1, and derives the field's width from these. CalculateBitsNeeded is what fills
 * storageBits and bitOffset, so it must run before either is read.
 */
using System;

/// <summary>
/// Chirp parameter settings.
/// </summary>
public class ChirpParameterSettings
{
	public string paramName;
	public int defaultValue;
	public int rangeMin;
	public int rangeMax;
	public bool maxValueEncodesNegativeOne;
	public string partType;
	public int slotIndex;
	public int storageBits;
	public int bitOffset;

	public ChirpParameterSettings()
	{
		paramName = String.Empty;
		defaultValue = 0;
		rangeMin = 0;
		rangeMax = 65534;
		maxValueEncodesNegativeOne = true;
	}

	public ChirpParameterSettings( string name, int defaultValue, int min, int max,int slot, string partType, bool encodeNegativeOne)
		: this()
	{
		this.defaultValue = defaultValue;
		this.paramName = name;
		this.partType = partType;
		this.rangeMax = max;
		this.rangeMin = min;
		this.slotIndex = slot;
		this.maxValueEncodesNegativeOne = encodeNegativeOne;
	}

	/// <summary>
	/// Calculates the bits needed for the parameter.
	/// </summary>
	/// <returns>The bits needed.</returns>
	/// <param name="currentBitOffset">Current bit offset.</param>
	/// <param name="crc">Running signature CRC.</param>
	public int CalculateBitsNeeded(int currentBitOffset, ChirpCRC crc = null)
	{
		// For 30000..30999 with the -1 code this gives 1000 + 1 = 1001 values, so 10 bits; for
		// 0..127 without the code it gives 128 values, exactly 7 bits.
		int numCombinations = rangeMax - rangeMin + 1;
		if (maxValueEncodesNegativeOne)
		{
			numCombinations += 1;
		}

		// Determine the size of the bit field for the part
		int bitsNeeded = 1;
		// Starts at one bit, so even a one-value range takes a bit.
		while (1 << bitsNeeded < numCombinations)
		{
			bitsNeeded++;
		}
		storageBits = bitsNeeded;
		bitOffset = currentBitOffset;

		if (crc != null)
		{
			// Name and layout are mixed in a fixed order, so reordering these calls or the list
			// itself changes the CRC.
			crc.Mix(paramName);
			crc.Mix(storageBits);
			crc.Mix(bitOffset);
			crc.Mix(rangeMin);
			crc.Mix(rangeMax);
			crc.Mix(maxValueEncodesNegativeOne ? 1 : 0);
		}
		return storageBits;
	}
}
