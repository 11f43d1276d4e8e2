/*
 * A labelled sound and the asset it comes from.
 */
public interface ISoundBite
{
    string Label { get; }
    string AssetName { get; }
}
