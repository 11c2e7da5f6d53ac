namespace Flow.Enhancements.DTS
{
    /// <summary>
    /// Values associated with DTS messages
    /// </summary>
    public class DTSValues
    {
        /// <summary>
        /// Music mode value
        /// </summary>
        public const string OpModeMusic = @"Baseline";

        /// <summary>
        /// Voice mode value
        /// </summary>
        public const string OpModeVoice = @"Surround";

        /// <summary>
        /// Movie mode value
        /// </summary>
        public const string OpModeMovie = @"3D";

        /// <summary>
        /// VoIP mode value
        /// </summary>
        public const string OpModeVoip = @"Voice2";

        /// <summary>
        /// Internal speaker endpoint value
        /// </summary>
        public const string EndpointTypeInt = @"Internal Stereo";

        /// <summary>
        /// External speaker endpoint value
        /// </summary>
        public const string EndpointTypeExt = @"External Stereo";

        /// <summary>
        /// Headphone endpoint value
        /// </summary>
        public const string EndpointHeadphone = @"Headphone";
    }

}    // end Flow.Enhancements.DTS
