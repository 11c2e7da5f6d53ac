using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

using Flow.Core;
using Flow.Core.Client;

using SRS_APO2011_ControllerLib_NET35;

namespace Flow.Enhancements.DTS
{
    /// <summary>
    /// DTS client agent class
    /// </summary>
    public class DTSClient : AudioEnhancement
    {
        #region Members

        private const string _audioAPIDLLName = "SECOMN32.dll";
        private static SRSAPOSystem _apoSystem = null;
        private static IDTSAPOIntelDSP2 _intelDspApo = null;
        private ISRSEndpointEnumerator _endpointEnumerator;                // endpoint enumerator
        private bool _isVoipModeSupported;                                 // true if the APO supports a voice-over-IP mode
        private bool _isEnhancementsEnabled;
        private List<ISRSEndpointInfo> _dtsEndpointList = new List<ISRSEndpointInfo>();

        /// <summary>
        /// -1 means not yet checked, 0 means not installed or failed, and any other value is the
        /// enhancement version. The value is shared by all instances.
        /// </summary>
        private static int _dtsStatus = -1;
        private OpModes _currentDtsOpMode;

        #endregion
        #region Enumeration

        /// <summary>
        /// Returns enumerator for the endpoint name list
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return _endpointNameList.GetEnumerator();
        }

        /// <summary>
        /// Get or set whether enhancements are enabled
        /// </summary>
        public override bool IsEnhancementsEnabled
        {
            set { _isEnhancementsEnabled = value; }
            get { return _isEnhancementsEnabled; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DTSClient()
        {
            // This depends on IsDtsinstalled having set up the shared _apoSystem. Without it the
            // lists stay empty and only the warning below is logged.
            GenerateEndpointList();

            if (_dtsEndpointList.Count > 0)
            {
                // check for voip mode support
                SRSAPOOpModeEnumerator opEnum = _dtsEndpointList[0].GetOpModeEnumerator();
                // Voip support and the enable state are both taken from the first endpoint only.
                // "Voice2" is the same key as DTSValues.OpModeVoip.
                SRSOperatingMode apoMode = opEnum.Next();
                while (apoMode != null)
                {
                    if (apoMode.Name.Contains("Voice2"))
                    {
                        _isVoipModeSupported = true;
                        break;
                    }
                    apoMode = opEnum.Next();
                }
                IsEnhancementsEnabled = (_dtsEndpointList[0].OpMode.APOEnable == 1);
                FlowLog.Log("DTSClient::Constructor", Severity.Info, 
                    "Voip mode: " + (_isVoipModeSupported ? "Supported" : "NOT Supported"));
            }
            else FlowLog.Log("DTSClient::Constructor", Severity.Warning, "No DTS endpoints were detected");
        }
        
        #endregion
        #region Properties

        /// <summary>
        /// Get and set the current DTS operating mode to one of the values in OpModes
        /// </summary>
        OpModes CurrentDtsOpMode
        {
            get { return _currentDtsOpMode; }
            set
            {
                try
                {
                    // Off returns before apiMode is used, so every mode that reaches the endpoint
                    // loop has set it.
                    string apiMode = string.Empty;
                    switch (value)
                    {
                        case OpModes.Music:                                         // DTS music mode
                            _currentDtsOpMode = OpModes.Music;
                            apiMode = DTSValues.OpModeMusic;
                            break;
                        case OpModes.Voice:                                         // DTS voice mode
                            _currentDtsOpMode = OpModes.Voice;
                            apiMode = DTSValues.OpModeVoice;
                            break;
                        case OpModes.Movie:                                         // DTS movie mode
                            _currentDtsOpMode = OpModes.Movie;
                            apiMode = DTSValues.OpModeMovie;
                            break;
                        case OpModes.Voip:                                          // DTS VOIP mode
                            FlowLog.Log("DTSClient::CurrentDtsOpMode.Set", Severity.Info, "Switching to Voip mode!");
                            // The Voip state is recorded even when the device lacks a Voip mode.
                            // The getter then reports Voip while the endpoints run the Surround
                            // (voice) mode.
                            _currentDtsOpMode = OpModes.Voip;                       // if voip not available, use
                            apiMode = _isVoipModeSupported ? DTSValues.OpModeVoip   //     surround which works
                                    : DTSValues.OpModeVoice;                        //     with most headsets
                            break;
                        case OpModes.Off:                                           // DTS off
                            _currentDtsOpMode = OpModes.Off;
                            // Off returns before the endpoint loop, so no operating mode or
                            // _endpointModeList entry changes here. APOEnable is switched only by
                            // ToggleEnhancements.
                            return;
                    }
                    foreach (Endpoint ep in _endpointNameList)
                    {
                        // devIndex doubles as an index into _endpointModeList and
                        // _dtsEndpointList. This holds because GenerateEndpointList fills all
                        // three lists together, in the same order, with devIndex counting from 0.
                        _endpointModeList[ep.devIndex] = _currentDtsOpMode;
                        SRSAPOOpModeEnumerator opEnum = _dtsEndpointList[ep.devIndex].GetOpModeEnumerator();
                        SRSOperatingMode apoMode = opEnum.Next();
                        while (apoMode != null)
                        {
                            // A mode matches only if its name holds both the requested mode key
                            // and the endpoint type key. Headphone-mixer endpoints need
                            // "Headphone" and all others need "Internal Stereo".
                            if (apoMode.Name.Contains(apiMode)
                                && apoMode.Name.Contains(ep.isHeadphone ? DTSValues.EndpointHeadphone : DTSValues.EndpointTypeInt))
                            {
                                //
                                // Only change DTS opmode if different from current
                                //
                                if (_dtsEndpointList[ep.devIndex].OpMode.Name != apoMode.Name)
                                {
                                    // Skipping an unchanged mode also avoids a redundant
                                    // WriteControls call. That call is made only for non-headphone
                                    // endpoints while a DSP interface is held.
                                    _dtsEndpointList[ep.devIndex].OpMode = apoMode;

                                    // Intel's driver caches DTS settings, so DTS settings made through
                                    // COM interface do not take immediate effect.  Intel recommended
                                    // calling IDTSAPOIntelDSP.WriteControls after setting SRS operating mode.
                                    // quote from Intel:  "A DTS driver control API is added who
                                    // will trigger driver DTS code to re-read its cached parameters --
                                    // something like "trigger DSP driver get param
                                    // control by API" -- being called after the upper layer API --
                                    // SetOperatingMode (in COM IDTSAPO).  The API will make whole change
                                    // updated to DTS driver."
                                    if ((_intelDspApo != null) && !ep.isHeadphone)
                                        try   { _intelDspApo.WriteControls(_dtsEndpointList[ep.devIndex].OpMode, null, 0); }
                                        catch(Exception ex) { FlowLog.Log("DTSClient::CurrentDtsOpMode", Severity.Error, 
                                            "Set Intel DTS operating mode failed", ex); }
                                }
                                // The first matching mode in enumerator order wins, whether or not
                                // it was applied.
                                break;
                            }
                            apoMode = opEnum.Next();
                        }
                    }
                }
                catch (Exception ex) { FlowLog.Log("DTSClient::CurrentDtsOpMode", Severity.Error, "Set DTS operating mode failed", ex); }
            }   //  end of Set
        }   //  end of CurrentDTSOpMode

        /// <summary>
        /// Get current playback mode - music mode
        /// </summary>
        public override bool IsMusicMode { get { return CurrentDtsOpMode == OpModes.Music; } }

        /// <summary>
        /// Get current playback mode - voice mode
        /// </summary>
        public override bool IsVoiceMode { get { return CurrentDtsOpMode == OpModes.Voice || CurrentDtsOpMode == OpModes.Voip; } }

        /// <summary>
        /// Get current playback mode - movie mode
        /// </summary>
        public override bool IsMovieMode { get { return CurrentDtsOpMode == OpModes.Movie; } }

        #endregion
        #region Methods

        /// <summary>
        /// Determine if DTS UI is installed
        /// </summary>
        /// <returns>0 if DTS UI is not installed, otherwise the enhancement version</returns>
        public static int IsDtsinstalled()
        {
            try
            {
                // The result is cached in a static field, and this includes 0. After the first
                // call, the config file check and system initialization are never repeated.
                if (_dtsStatus != -1) return _dtsStatus;

                string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string srslabsConfigFile = commonApplicationData + @"\SRS Labs\APO\" + @"slconfig.xml";

                _dtsStatus = File.Exists(srslabsConfigFile) ? 1 : 0;

                FlowLog.Log("DTSClient::IsDtsinstalled()", (_dtsStatus == 1) ? Severity.Info : Severity.Warning,
                                         (_dtsStatus == 1) ? "DTS OK" : "DTS Failed -> " + srslabsConfigFile + " distribution not found!");

                if (_dtsStatus == 1)
                {
                    _apoSystem = new SRSAPOSystemClass();
                    if (_apoSystem != null) _apoSystem.InitializeSystem(null);
                    else { FlowLog.Log("DTSClient::IsDtsinstalled()", Severity.Error, "DTS SRSAPOSystem failed"); _dtsStatus = 0; }

                    // On success the status becomes the enhancement version rather than 1, so
                    // callers can treat any non-zero value as installed.
                    _dtsStatus = (int)AudioEnhancement.EnhancementVersion;
                }
            }
            catch (Exception ex) { FlowLog.Log("DTSClient::IsDtsinstalled()", Severity.Error, "DTS check failed", ex); _dtsStatus = 0; }

            return _dtsStatus;
        }   //  end of IsDTSInstalled


        /// <summary>
        /// Return the DTS mode from endpoint datafeed control
        /// </summary>
        /// <returns>DTS mode from endpoint datafeed control</returns>
        public override OpModes GetCurrentOpMode()
        {
            try
            {
                // Every call rebuilds the lists and reapplies endpoint configs, including the DSP
                // endpoint choice.
                GenerateEndpointList();
                if (_dtsEndpointList != null)
                {
                    // A disabled APO returns Off without touching _currentDtsOpMode, so the last
                    // active mode is kept for when enhancements are turned back on.
                    if (_dtsEndpointList[0].OpMode.APOEnable == 0)
                        return OpModes.Off;
                    if (_dtsEndpointList[0].OpMode.Name.Contains(DTSValues.OpModeMusic))
                        return (CurrentDtsOpMode = OpModes.Music);
                    if (_dtsEndpointList[0].OpMode.Name.Contains(DTSValues.OpModeVoice))
                        return (CurrentDtsOpMode = OpModes.Voice);
                    if (_dtsEndpointList[0].OpMode.Name.Contains(DTSValues.OpModeMovie))
                        return (CurrentDtsOpMode = OpModes.Movie);
                    if (_dtsEndpointList[0].OpMode.Name.Contains(DTSValues.OpModeVoip))
                        return (CurrentDtsOpMode = OpModes.Voip);
                    // A mode name holding none of the known keys leaves the cached mode in place.
                    return CurrentDtsOpMode;
                }
            }
            catch (Exception ex)
            { FlowLog.Log("DTSClient::GetCurrentOpMode()", Severity.Error, ex); }

            // An empty endpoint list makes the index 0 access throw, which is caught above, so the
            // result ends up as Off.
            return OpModes.Off;
        }

        /// <summary>
        /// Toggle data feed DTS playback enhancements on or off
        /// </summary>
        /// <param name="isEnabled">true: enable all DTS enhancements ; false: disable all DTS enhancements</param>
        public override void ToggleEnhancements(bool isEnabled)
        {
            try
            {
                // This runs before the per-endpoint loop. Setting Off first follows the DTS Spec
                // rule quoted below, which requires the mode change before APOEnable is cleared.
                IsEnhancementsEnabled = isEnabled;
                // DTS Spec: to turn post-processing back off, we must first set SRS_OPMODE_OFF before setting APOEnable to false.
                if (!isEnabled) CurrentDtsOpMode = OpModes.Off;
                // toggle the combination of adapter + mixer state
                int i = 0;
                foreach (ISRSEndpointInfo ep in _dtsEndpointList)
                {
                    SRSAPOOpModeEnumerator opEnum = ep.GetOpModeEnumerator();
                    if (opEnum != null)
                    {
                        SRSOperatingMode apoMode = opEnum.Next();
                        while(apoMode != null)
                        {
                            ep.OpMode.APOEnable = isEnabled ? 1 : 0;
                            apoMode = opEnum.Next();
                        }
                    }
                    // Every entry becomes Off whether enabling or disabling, which is what
                    // ChangeCurrentEndpoint later reads.
                    _endpointModeList[i++] = OpModes.Off;
                    // A read-back mismatch is only logged; the method carries on with the next
                    // endpoint.
                    if (ep.OpMode.APOEnable != (isEnabled ? 1 : 0))
                        FlowLog.Log("DTSClient::ToggleEnhancements()", Severity.Error, "Verify toggle DTS enhancements failed: " 
                                    + ep.FriendlyName + " -> " + (isEnabled ? "ON" : "OFF"));
                }
                // Intel's driver caches DTS APO settings, so settings made through
                // DTS old APO interface can not get cached value up-to-date.
                // Intel driver adds a new interface "ISRSEndpointInfo5.GetIntelInterface"
                // for flipping the cached value of APO enabling control.
                if (_intelDspApo != null)
                {
                    try { _intelDspApo.set_APOEnable(isEnabled ? 1 : 0, 0); }
                    catch(Exception ex) { FlowLog.Log("DTSClient::ToggleEnhancements", Severity.Error, 
                        "Toggle Intel DTS enhancements exception -> " + (isEnabled ? "ON" : "OFF"), ex); } 
                }

                IsEnhancementsEnabled = isEnabled;
            }
            catch (Exception ex)
            { FlowLog.Log("DTSClient::ToggleEnhancements", Severity.Error, "Toggle DTS enhancements exception -> " + (isEnabled ? "ON" : "OFF"), ex); }
        }

        /// <summary>
        /// Change the active endpoint and enable the current or default mode for that endpoint
        /// </summary>
        /// <param name="epType">Render endpoint type - speaker/headset</param>
        public override void ChangeCurrentEndpoint(AudioEndpointRepository.RenderEndpointType epType)
        {
            try
            {
                // Entry 0 must be read before GenerateEndpointList rebuilds the list from device
                // state. ToggleEnhancements sets every entry to Off, and this test relies on that.
                bool isHeadphone = (_endpointModeList[0] == OpModes.Off);       // only the headphone endpoint is off
                GenerateEndpointList();
                // Enhancements are forced off only when more than one endpoint exists after the
                // refresh. Otherwise the cached mode is assigned to itself so the setter
                // re-applies it to the rebuilt endpoints.
                if (isHeadphone && _endpointModeList.Count > 1)
                {
                    ToggleEnhancements(false);
                    CurrentDtsOpMode = OpModes.Off;
                    FlowLog.Log("DTSClient::ChangeCurrentEndpoint()", Severity.Info, "Updated headphone endpoint mode to OFF");
                }
                else CurrentDtsOpMode = CurrentDtsOpMode;
            }
            catch (Exception ex) { FlowLog.Log("DTSClient::ChangeCurrentEndpoint()", Severity.Error, ex); }
        }

        /// <summary>
        /// Change mode to the specified value - music, voice, movie, voiceEq, voice+
        /// </summary>
        /// <param name="newMode">New DTS operating mode for all available endpoints</param>
        /// <returns>New DTS operating mode for current endpoint</returns>
        public override OpModes ChangeOperatingMode(OpModes newMode)
        {
            try
            {
                // Off is ignored here; turning DTS off goes through ToggleEnhancements. The
                // returned value is the cached mode, so it can read Voip on a device without Voip.
                if (newMode != OpModes.Off)
                    CurrentDtsOpMode = newMode;
            }
            catch (Exception ex)   { FlowLog.Log("DTSClient::ChangeOperatingMode()", Severity.Error, "Change DTS operating mode failed", ex); }
            return CurrentDtsOpMode;
        }

        /// <summary>
        /// Setup endpoint list with endpoint name, endpoint id and device id
        /// </summary>
        /// <returns>false if the enumerator reported no endpoints, otherwise true</returns>
        public override bool GenerateEndpointList()
        {
            try
            {
                // _apoSystem is created only by IsDtsinstalled, so that must run first or every
                // list stays empty.
                if (_apoSystem != null)
                {

                    ISRSEndpointInfo epInfo = null;

                    // Verify endpoints
                    _endpointEnumerator = _apoSystem.EnumerateSRSEndpoints();
                    if (_endpointEnumerator != null)
                    {
                        epInfo = _endpointEnumerator.Next();

                        // The lists are cleared only once an enumerator exists. If enumeration
                        // fails, the previous lists and _intelDspApo are kept.
                        _dtsEndpointList.Clear();
                        _endpointModeList.Clear();
                        _endpointNameList.Clear();
                        // _intelDspApo is reset on every rebuild, so the DSP endpoint is chosen
                        // afresh each time.
                        _intelDspApo = null;

                        if (epInfo == null)
                        {
                            FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Warning, "No DTS Endpoints Found");
                            return false;
                        }

                        // Starting at -1 with a pre-increment gives 0-based indices that match
                        // positions in _dtsEndpointList.
                        int devIndex = -1;
                        while (epInfo != null)
                        {
                            _dtsEndpointList.Add(epInfo);           // add endpoint to endpoint list

                            OpModes mode = OpModes.Off;             // save current DTS mode
                            try
                            {
                                if (epInfo.OpMode.Name.Contains(DTSValues.OpModeVoice))
                                    mode = OpModes.Voice;
                                else
                                    if (epInfo.OpMode.Name.Contains(DTSValues.OpModeMovie))
                                        mode = OpModes.Movie;
                                    else
                                        if (epInfo.OpMode.Name.Contains(DTSValues.OpModeMusic))
                                            mode = OpModes.Music;
                                        else
                                            if (epInfo.OpMode.Name.Contains(DTSValues.OpModeVoip))
                                                mode = OpModes.Voip;
                            }
                            catch (Exception ex) { FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Error, "Get endpoint OpMode failed", ex); }

                            _endpointModeList.Add(mode);

                            FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Info, "DTS Endpoint Found: " + epInfo.FriendlyName);
                            FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Info, "DTS mode: " + mode);

                            // ProductName is static and filled only once, from the first endpoint
                            // seen while it is empty.
                            if ((epInfo != null) && (AudioEnhancement.ProductName == string.Empty))
                            {
                                AudioEnhancement.ProductName = epInfo.config_enum.get_ConfigProperty("Product Name").Value;
                                FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Warning, "DTS Product Name=" + AudioEnhancement.ProductName);
                            }

                            // Finding any endpoint also marks the enhancement as installed.
                            _dtsStatus = (int)AudioEnhancement.EnhancementVersion;

                            bool headphoneMixer = false;
                            // Only the first endpoint that yields a DSP interface is set to
                            // SRS_API_CONFIG_USE_DSPENDPOINT. Every endpoint after that is
                            // configured as a headphone mixer.
                            if (_intelDspApo == null)
                            {
                                // The explicit cast throws when epInfo does not implement
                                // ISRSEndpointInfo5. The outer catch then ends enumeration with
                                // only the endpoints added so far.
                                ISRSEndpointInfo5 intelEndpointInfo = (ISRSEndpointInfo5)epInfo;
                                if (intelEndpointInfo != null)
                                {
                                    IDTSAPOIntelDSP intelDsp = null;
                                    try { intelDsp = intelEndpointInfo.GetIntelInterface(); }
                                    catch (Exception ex) { FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Error, "SRSAPO GetIntelInterface failed", ex); }
                                    if (intelDsp != null)
                                        try { _intelDspApo = (IDTSAPOIntelDSP2)intelDsp; }
                                        catch (Exception ex) { FlowLog.Log("DTSClient::IsDtsinstalled()", Severity.Error, "SRSAPO Set DSP mode failed", ex); }

                                    // The config follows intelDsp, not the IDTSAPOIntelDSP2 cast.
                                    // If that cast fails, this endpoint still gets the DSP config
                                    // while _intelDspApo stays null, so the next endpoint tries
                                    // again.
                                    if (intelDsp != null)
                                        epInfo.SetConfig(SRSAPOEndpointConfig.SRS_API_CONFIG_USE_DSPENDPOINT);        // Intel DSP headset mixer
                                    else
                                    {
                                        headphoneMixer = true;
                                        epInfo.SetConfig(SRSAPOEndpointConfig.SRS_API_CONFIG_NONE);                   // Headphone mixer
                                    }
                                    FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Info, "DSP " + ((intelDsp == null) ? "OFF" : "ON") + ": " + epInfo.FriendlyName);
                                }
                            }
                            else
                            {
                                headphoneMixer = true;
                                epInfo.SetConfig(SRSAPOEndpointConfig.SRS_API_CONFIG_NONE);                       // Headphone mixer
                            }

                            _endpointNameList.Add(new Endpoint()                // add endpoint to endpoint list
                                    { devIndex = ++devIndex, deviceId = string.Empty, endPointName = epInfo.FriendlyName, displayName = epInfo.FriendlyName, isHeadphone = headphoneMixer, isHidUsb = false });

                            epInfo = _endpointEnumerator.Next();
                        }
                    }
                    else FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Error, "Enumerating DTS endpoints failed");
                }
                else FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Error, "DTS is uninitialized");
            }
            catch (Exception ex) { FlowLog.Log("DTSClient::GenerateEndpointList()", Severity.Error, "Exception error occurred", ex); }
            // True is returned even when the system is uninitialized, enumeration fails or an
            // exception is caught. False means only that the enumerator reported no endpoints.
            return true;
        }

        #endregion

    }   //  end of DTSClient
}   //  end of namespace
