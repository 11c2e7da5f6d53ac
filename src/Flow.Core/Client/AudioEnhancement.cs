using System.Collections.Generic;

namespace Flow.Core.Client
{
    /// <summary>
    /// Base class of an audio enhancement client
    /// </summary>
    public abstract class AudioEnhancement
    {
        #region Members

        /// <summary>
        /// Version of the enhancement interface, reported by an installed enhancement
        /// </summary>
        public const double EnhancementVersion = 1.0;

        /// <summary>
        /// Endpoints of the enhancement
        /// </summary>
        protected List<Endpoint> _endpointNameList = new List<Endpoint>();

        /// <summary>
        /// Operating mode of each endpoint, by endpoint index
        /// </summary>
        protected List<OpModes> _endpointModeList = new List<OpModes>();

        #endregion
        #region Properties

        /// <summary>
        /// Product name of the enhancement, empty until the enhancement reads it
        /// </summary>
        public static string ProductName { get; set; } = string.Empty;

        /// <summary>
        /// Get or set whether enhancements are enabled
        /// </summary>
        public abstract bool IsEnhancementsEnabled { get; set; }

        /// <summary>
        /// Get current playback mode - music mode
        /// </summary>
        public abstract bool IsMusicMode { get; }

        /// <summary>
        /// Get current playback mode - voice mode
        /// </summary>
        public abstract bool IsVoiceMode { get; }

        /// <summary>
        /// Get current playback mode - movie mode
        /// </summary>
        public abstract bool IsMovieMode { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Return the current operating mode
        /// </summary>
        /// <returns>Current operating mode</returns>
        public abstract OpModes GetCurrentOpMode();

        /// <summary>
        /// Toggle enhancements on or off
        /// </summary>
        /// <param name="isEnabled">true: enable enhancements ; false: disable enhancements</param>
        public abstract void ToggleEnhancements(bool isEnabled);

        /// <summary>
        /// Change the active endpoint
        /// </summary>
        /// <param name="epType">Render endpoint type - speaker/headset</param>
        public abstract void ChangeCurrentEndpoint(AudioEndpointRepository.RenderEndpointType epType);

        /// <summary>
        /// Change the operating mode of all endpoints
        /// </summary>
        /// <param name="newMode">New operating mode</param>
        /// <returns>Operating mode in force</returns>
        public abstract OpModes ChangeOperatingMode(OpModes newMode);

        /// <summary>
        /// Setup the endpoint list
        /// </summary>
        /// <returns>false if no endpoints were found, otherwise true</returns>
        public abstract bool GenerateEndpointList();

        #endregion

    }   //  end of AudioEnhancement
}   //  end of namespace
