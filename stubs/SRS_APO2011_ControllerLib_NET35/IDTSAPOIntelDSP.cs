// Stand-in for SRS Labs' SRS_APO2011_ControllerLib_NET35 (see SRSAPOSystem.cs): the Intel driver's
// cache of the DTS settings, which keeps the mode and the APO flag it is given.
namespace SRS_APO2011_ControllerLib_NET35
{
    /// <summary>
    /// Intel DSP interface of an endpoint
    /// </summary>
    public interface IDTSAPOIntelDSP
    {
    }

    /// <summary>
    /// Intel DSP interface that takes the DTS settings into the driver's cache
    /// </summary>
    public interface IDTSAPOIntelDSP2 : IDTSAPOIntelDSP
    {
        void WriteControls(SRSOperatingMode mode, object reserved, int flags);
        void set_APOEnable(int enable, int flags);
    }

    /// <summary>
    /// The Intel driver's cache
    /// </summary>
    internal class DTSAPOIntelDSP : IDTSAPOIntelDSP2
    {
        private SRSOperatingMode _mode;
        private int _apoEnable;

        public void WriteControls(SRSOperatingMode mode, object reserved, int flags) { _mode = mode; }

        public void set_APOEnable(int enable, int flags) { _apoEnable = enable; }
    }

}   //  end of namespace
