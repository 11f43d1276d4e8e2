/*
 * Chooses the music tracks MusicManager plays and how their channels are blended.
 */
using System.Collections.Generic;

public interface IMusicTrackController
{
    IEnumerable<MusicTrack> Tracks { get; }
    float ChannelBlend { get; }
}
