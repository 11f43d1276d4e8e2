/// <summary>
/// Pairs an option's ID, which is reported on selection, with its display name and Resources icon
/// path.
/// </summary>
public class RotateSelectorOption
{
	public RotateSelectorOption(int id, string name, string iconPath)
	{
		ID=id;
		Name=name;
		IconPath=iconPath;
	}
	
	public int ID { get; set; }
	public string Name { get; set; }
	public string IconPath { get; set; }
}
