/// <summary>
/// Builds an int hash: each Mix XORs a value into the total and then multiplies by KPRIME, and
/// strings are mixed one character at a time.
/// </summary>
public class ChirpCRC
{
	private const int KPRIME = 16777619;
	private int _value;

	public ChirpCRC(int x)
	{
		_value = 0;
		Mix(x);
	}

	public int Value { get { return _value; } }

	public void Reset()
	{
		_value = 0;
	}

	public void Mix(int x)
	{
		_value = (_value ^ x);
		_value = _value * KPRIME;
	}

	public void Mix(string s)
	{
		foreach (char c in s)
		{
			Mix(c);
		}
	}
}
