namespace Flow.Core.Client
{
    /// <summary>
    /// Operating modes of an audio enhancement; Off comes first, so a new cached mode starts Off
    /// </summary>
    public enum OpModes
    {
        Off,
        Music,
        Voice,
        Movie,
        /// <summary>
        /// Voip reads back as Voip, yet IsVoiceMode is also true for it.
        /// </summary>
        Voip
    }

}   //  end of namespace
