/*
 * Holds one voice clip as an immutable label, asset name and numeric ID; the asset name and ID
 * together form the clip's name inside an asset bundle.
 */
using System;

public class SoundBite : ISoundBite
{
  readonly string m_Label;
  readonly string m_AssetName;
  readonly int m_Id;

  /// <summary>
  /// Copy constructor, creates a shallow copy
  /// </summary>
  /// <param name="soundBite">SoundBite to be copied</param>
  public SoundBite(SoundBite soundBite)
  {
    m_Label = soundBite.m_Label;
    m_AssetName = soundBite.m_AssetName;
    m_Id = soundBite.m_Id;
  }

  public SoundBite(string label, string assetName, int id)
  {
    m_Label = label;
    m_AssetName = assetName;
    m_Id = id;
  }

  public string Label
  {
    get
    {
      return m_Label;
    }
  }

  public string ClipName
  {
    get
    {
      // Pads the ID to five digits, so asset name foo with Id 42 gives vo_foo_00042.
      return String.Format("vo_{0}_{1:00000}", m_AssetName, m_Id);
    }
  }

  public string AssetName
  {
    get
    {
      return m_AssetName;
    }
  }

  public int Id
  {
    get
    {
      return m_Id;
    }
  }
}
