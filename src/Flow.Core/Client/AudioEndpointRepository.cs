namespace Flow.Core.Client
{
    /// <summary>
    /// Repository of the audio render endpoints
    /// </summary>
    public class AudioEndpointRepository
    {
        #region Enumeration

        /// <summary>
        /// Render endpoint type - speaker/headset
        /// </summary>
        public enum RenderEndpointType
        {
            /// <summary>
            /// Speaker is 0, the default of an unset RenderEndpointType.
            /// </summary>
            Speaker,
            Headset
        }

        #endregion

    }   //  end of AudioEndpointRepository
}   //  end of namespace
