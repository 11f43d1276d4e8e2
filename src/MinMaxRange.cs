/*
 * A float range set in the inspector: MinMaxValue holds Min and Max (one float sets both), and
 * MinMaxRangeAttribute gives the limits the inspector lets them take.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class MinMaxRangeAttribute : PropertyAttribute
{
    public readonly float MinLimit, MaxLimit;

    public MinMaxRangeAttribute(float minLimit, float maxLimit)
    {
        MinLimit = minLimit;
        MaxLimit = maxLimit;
    }
}

[Serializable]
public class MinMaxValue
{
    public float Min;
    public float Max;

    public MinMaxValue(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public static implicit operator MinMaxValue(float value)
    {
        return new MinMaxValue(value, value);
    }
}
