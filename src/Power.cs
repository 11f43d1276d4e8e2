/// <summary>
/// Power data whose constructor sets ID to -1 and every string to empty.
/// </summary>
public class Power
{
	public int ID;
	public string Name;
	public string Description;
	public string IconPath;

	public Power()
	{
		ID = -1;
		Name = string.Empty;
		Description = string.Empty;
		IconPath = string.Empty;
	}
}
