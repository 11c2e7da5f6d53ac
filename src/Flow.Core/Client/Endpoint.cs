namespace Flow.Core.Client
{
    /// <summary>
    /// Audio render endpoint of an enhancement
    /// </summary>
    public class Endpoint
    {
        #region Members

        /// <summary>
        /// Index of the endpoint in the enhancement's endpoint lists
        /// </summary>
        public int devIndex;

        /// <summary>
        /// Device id of the endpoint
        /// </summary>
        public string deviceId;

        /// <summary>
        /// Endpoint name
        /// </summary>
        public string endPointName;

        /// <summary>
        /// Name shown to the user
        /// </summary>
        public string displayName;

        /// <summary>
        /// True if the endpoint is a headphone
        /// </summary>
        public bool isHeadphone;

        /// <summary>
        /// True if the endpoint is a HID USB device
        /// </summary>
        public bool isHidUsb;

        #endregion

    }   //  end of Endpoint
}   //  end of namespace
