/*
 * Lists the fixed-width fields at the start of a payload in the order they sit there, with one
 * layout for the Chirp header and one for the Params header. Each Setting carries a bit width for
 * numeric reads and a byte width for string reads, and BitSize and ByteSize sum those widths over
 * the list. A field's Source tells the reader what to do with it: copy it onto the recipe, skip
 * it, read it as a check, or collect it as a processor value.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ChirpHeaderSettingList : List<ChirpHeaderSettingList.Setting>
{
	public enum HeaderType {Chirp, Params};
	public enum SettingSource {Recipe, Fixed, Processor, Check};
	public static readonly Encoding StringEncoding = Encoding.UTF8;

	/// <summary>
	/// Has no initializer, so the Params constructor records 0 as the GameVersion default.
	/// </summary>
	public int GAMEVERSION;
	public int SAVEFORMATVERSION = 1;
	public int MAGICNUMBER = 48;

	public class Setting
	{
		public string Name;
		public int BitLength;
		public int ByteLength;
		public Type Type;
		public SettingSource Source;
		public Object Default;

		public Setting(string name, int bitlength, int bytelength, Type type, SettingSource source, Object defaultval)
		{
			Name = name;
			BitLength = bitlength;
			ByteLength = bytelength;
			Type = type;
			Source = source;
			Default = defaultval;
		}
	}

	public int BitSize
	{
		get
		{
			int size = 0;
			foreach (var setting in this)
			{
				size += setting.BitLength;
			}
			return size;
		}
	}

	public int ByteSize
	{
		get
		{
			int size = 0;
			foreach (var setting in this)
			{
				size += setting.ByteLength;
			}
			return size;
		}
	}

	/// <summary>
	/// The Chirp layout sums to 352 bits (44 bytes) and the Params layout to 96 bits (12 bytes).
	/// </summary>
	public ChirpHeaderSettingList(HeaderType type = HeaderType.Chirp)
	{
		switch (type)
		{
			case HeaderType.Chirp:
				AddSetting("Version", 8, 1, typeof(int), SettingSource.Check, SAVEFORMATVERSION);
				AddSetting("Language", 8, 1, typeof(SkylandersCyos.RalrerexLanguage), SettingSource.Recipe, 1);
				AddSetting("Money", 16, 2, typeof(int), SettingSource.Fixed, 0);
				// 31 bytes of text; strings are decoded from a byte offset, so this field has to
				// start on a byte boundary.
				AddSetting("Name", 31 * 8, 31, typeof(string), SettingSource.Recipe, string.Empty);
				AddSetting("Element", 8, 1, typeof(int), SettingSource.Recipe, 0);
				AddSetting("SerialNumber", 32, 4, typeof(int), SettingSource.Recipe, 1);
				AddSetting("Experience", 32, 4, typeof(int), SettingSource.Fixed, 0);
				break;
			case HeaderType.Params:
				AddSetting("Magic", 8, 1, typeof(int), SettingSource.Check, MAGICNUMBER);
				AddSetting("GameVersion", 8, 1, typeof(int), SettingSource.Fixed, GAMEVERSION);
				AddSetting("(reserved0)", 8, 1, typeof(int), SettingSource.Fixed, 0);
				AddSetting("(reserved1)", 8, 1, typeof(int), SettingSource.Fixed, 0);
				AddSetting("(reserved2)", 32, 4, typeof(int), SettingSource.Fixed, 0);
				AddSetting("Signature", 32, 4, typeof(int), SettingSource.Processor, 0);
				break;
			default:
				throw new InvalidOperationException("Unknown binary header type.");
		}
	}

	public void AddSetting(string name, int bitlength, int bytelength, Type type, SettingSource source, Object defaultval)
	{
		Add(new Setting(name, bitlength, bytelength, type, source, defaultval));
	}
}
