// Stand-in for SRS Labs' SRS_APO2011_ControllerLib_NET35 (see SRSAPOSystem.cs): a DTS endpoint,
// its operating modes and the configuration properties it reports.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SRS_APO2011_ControllerLib_NET35
{
    /// <summary>
    /// Endpoint configuration
    /// </summary>
    public enum SRSAPOEndpointConfig
    {
        SRS_API_CONFIG_NONE,
        SRS_API_CONFIG_USE_DSPENDPOINT
    }

    /// <summary>
    /// A DTS endpoint
    /// </summary>
    public interface ISRSEndpointInfo
    {
        string FriendlyName { get; }
        SRSOperatingMode OpMode { get; set; }
        SRSAPOOpModeEnumerator GetOpModeEnumerator();
        SRSAPOConfigEnumerator config_enum { get; }
        void SetConfig(SRSAPOEndpointConfig config);
    }

    /// <summary>
    /// A DTS endpoint of a driver that may have the Intel DSP
    /// </summary>
    public interface ISRSEndpointInfo5 : ISRSEndpointInfo
    {
        /// <returns>The endpoint's Intel DSP, null if it has none</returns>
        IDTSAPOIntelDSP GetIntelInterface();
    }

    /// <summary>
    /// An endpoint read from slconfig.xml
    /// </summary>
    internal class SRSEndpointInfo : ISRSEndpointInfo5
    {
        private List<SRSOperatingMode> _modes;
        private IDTSAPOIntelDSP _intelDsp;
        private SRSAPOEndpointConfig _config;

        /// <summary>
        /// The endpoint's APO switch: 1 on, 0 off
        /// </summary>
        internal int ApoEnable;

        internal SRSEndpointInfo(XElement endpoint, SRSAPOConfigEnumerator config)
        {
            FriendlyName = (string)endpoint.Attribute("name");
            config_enum = config;
            ApoEnable = (int)endpoint.Attribute("apoEnable");
            _modes = endpoint.Elements("mode").Select(m => new SRSOperatingMode((string)m.Attribute("name"), this)).ToList();
            OpMode = _modes.Find(m => m.Name == (string)endpoint.Attribute("opMode"));
            if ((bool)endpoint.Attribute("intelDsp")) _intelDsp = new DTSAPOIntelDSP();
        }

        public string FriendlyName { get; private set; }

        public SRSOperatingMode OpMode { get; set; }

        public SRSAPOConfigEnumerator config_enum { get; private set; }

        public SRSAPOOpModeEnumerator GetOpModeEnumerator() { return new SRSAPOOpModeEnumerator(_modes.GetEnumerator()); }

        public void SetConfig(SRSAPOEndpointConfig config) { _config = config; }

        public IDTSAPOIntelDSP GetIntelInterface() { return _intelDsp; }
    }

    /// <summary>
    /// Enumerator over an endpoint's operating modes
    /// </summary>
    public class SRSAPOOpModeEnumerator
    {
        private IEnumerator<SRSOperatingMode> _modes;

        internal SRSAPOOpModeEnumerator(IEnumerator<SRSOperatingMode> modes) { _modes = modes; }

        /// <returns>The endpoint's next mode, null at the end</returns>
        public SRSOperatingMode Next() { return _modes.MoveNext() ? _modes.Current : null; }
    }

    /// <summary>
    /// An operating mode of an endpoint
    /// </summary>
    public class SRSOperatingMode
    {
        private SRSEndpointInfo _endpoint;

        internal SRSOperatingMode(string name, SRSEndpointInfo endpoint)
        {
            Name = name;
            _endpoint = endpoint;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The APO switch of the mode's endpoint
        /// </summary>
        public int APOEnable
        {
            get { return _endpoint.ApoEnable; }
            set { _endpoint.ApoEnable = value; }
        }
    }

    /// <summary>
    /// The configuration properties of slconfig.xml
    /// </summary>
    public class SRSAPOConfigEnumerator
    {
        private Dictionary<string, string> _properties;

        internal SRSAPOConfigEnumerator(Dictionary<string, string> properties) { _properties = properties; }

        public SRSAPOConfigProperty get_ConfigProperty(string name) { return new SRSAPOConfigProperty(_properties[name]); }
    }

    /// <summary>
    /// A configuration property
    /// </summary>
    public class SRSAPOConfigProperty
    {
        internal SRSAPOConfigProperty(string value) { Value = value; }

        public string Value { get; private set; }
    }

}   //  end of namespace
