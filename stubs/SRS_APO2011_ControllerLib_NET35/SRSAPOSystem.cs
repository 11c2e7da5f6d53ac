// Stand-in for SRS Labs' SRS_APO2011_ControllerLib_NET35, the COM interop library of the DTS audio
// driver's APO controller, which needs Windows, the driver and its device. This plain replacement plays
// one device read from slconfig.xml: its endpoints, their modes, their APO switch and the Intel DSP cache.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SRS_APO2011_ControllerLib_NET35
{
    /// <summary>
    /// The APO system of the DTS driver
    /// </summary>
    public interface SRSAPOSystem
    {
        void InitializeSystem(object reserved);
        ISRSEndpointEnumerator EnumerateSRSEndpoints();
    }

    /// <summary>
    /// Enumerator over the DTS endpoints
    /// </summary>
    public interface ISRSEndpointEnumerator
    {
        /// <returns>The next endpoint, null at the end</returns>
        ISRSEndpointInfo Next();
    }

    /// <summary>
    /// The APO system, loaded from slconfig.xml
    /// </summary>
    public class SRSAPOSystemClass : SRSAPOSystem
    {
        private List<SRSEndpointInfo> _endpoints = new List<SRSEndpointInfo>();

        /// <summary>
        /// Load the device from slconfig.xml in the SRS Labs APO folder of the common application data
        /// </summary>
        public void InitializeSystem(object reserved)
        {
            string configFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SRS Labs\APO\" + @"slconfig.xml";
            XElement root = XDocument.Load(configFile).Root;
            SRSAPOConfigEnumerator config = new SRSAPOConfigEnumerator(
                root.Elements("property").ToDictionary(p => (string)p.Attribute("name"), p => (string)p.Attribute("value")));
            _endpoints = root.Elements("endpoint").Select(e => new SRSEndpointInfo(e, config)).ToList();
        }

        /// <returns>A new enumerator over the same endpoints</returns>
        public ISRSEndpointEnumerator EnumerateSRSEndpoints()
        {
            return new SRSEndpointEnumerator(_endpoints.GetEnumerator());
        }
    }

    /// <summary>
    /// Enumerator over the endpoints of the APO system
    /// </summary>
    internal class SRSEndpointEnumerator : ISRSEndpointEnumerator
    {
        private IEnumerator<SRSEndpointInfo> _endpoints;

        internal SRSEndpointEnumerator(IEnumerator<SRSEndpointInfo> endpoints) { _endpoints = endpoints; }

        public ISRSEndpointInfo Next() { return _endpoints.MoveNext() ? _endpoints.Current : null; }
    }

}   //  end of namespace
