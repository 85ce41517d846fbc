namespace SysaNo.Sound.Players
{
    /// <summary>
    /// Format of a sound stream given to MusicPlayer: Ogg Vorbis is decoded to PCM, WAV is played
    /// as it is.
    /// </summary>
    public enum SoundType
    {
        Ogg,
        Wav
    }
}
