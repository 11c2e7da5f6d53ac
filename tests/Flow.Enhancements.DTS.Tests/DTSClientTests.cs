/*
 * Exercises DTSClient against the device that the sample slconfig.xml describes. The tests cover
 * the endpoint list, the installed version, mode changes, the enhancement switch and endpoint
 * changes. Several tests check through a second client, to show a change reached the device and
 * not only one client's cache.
 */
using System;
using System.Collections;
using System.IO;

using Flow.Core.Client;
using Flow.Enhancements.DTS;
using Xunit;

namespace Flow.Enhancements.DTS.Tests
{
    /// <summary>
    /// DTSClient's jobs on the stand-in device that the sample slconfig.xml describes. IsDtsinstalled keeps
    /// the APO system in statics, so one device serves every test: each sets the state it starts from.
    /// </summary>
    public class DTSClientTests
    {
        private DTSClient _client;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test.
        /// </summary>
        public DTSClientTests()
        {
            string configFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SRS Labs\APO\" + @"slconfig.xml";
            Directory.CreateDirectory(Path.GetDirectoryName(configFile));
            // Overwrite is on, so a copy left by an earlier run does not make File.Copy throw.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "slconfig.xml"), configFile, true);
            DTSClient.IsDtsinstalled();
            _client = new DTSClient();
            // Starts each test enabled, since an earlier test may have left the shared device off.
            _client.ToggleEnhancements(true);
        }

        [Fact]
        public void IsDtsinstalledAnswersTheEnhancementVersion()
        {
            // EnhancementVersion 1.0 cast to int gives 1.
            Assert.Equal((int)AudioEnhancement.EnhancementVersion, DTSClient.IsDtsinstalled());
        }

        [Fact]
        public void ClientListsTheDeviceEndpoints()
        {
            // The sample device has exactly two endpoints, speakers first, so a third MoveNext
            // must fail.
            IEnumerator endpoints = _client.GetEnumerator();
            Assert.True(endpoints.MoveNext());
            Endpoint speakers = (Endpoint)endpoints.Current;
            Assert.True(endpoints.MoveNext());
            Endpoint headphones = (Endpoint)endpoints.Current;
            Assert.False(endpoints.MoveNext());

            Assert.Equal("Speakers", speakers.displayName);
            Assert.False(speakers.isHeadphone);
            Assert.Equal("Headphones", headphones.displayName);
            Assert.True(headphones.isHeadphone);
            // ProductName is static and holds the sample's product name once a client has been
            // created.
            Assert.Equal("DTS Sound", AudioEnhancement.ProductName);
        }

        [Fact]
        public void ChangeOperatingModeSwitchesTheDeviceAndIgnoresOff()
        {
            Assert.Equal(OpModes.Movie, _client.ChangeOperatingMode(OpModes.Movie));
            // A fresh client reads the mode back, so the change reached the device.
            DTSClient reader = new DTSClient();
            Assert.Equal(OpModes.Movie, reader.GetCurrentOpMode());
            Assert.True(reader.IsMovieMode);

            // Off is not applied as a mode; the returned mode in force stays Movie.
            Assert.Equal(OpModes.Movie, _client.ChangeOperatingMode(OpModes.Off));
        }

        [Fact]
        public void VoipModeReadsBackAsVoip()
        {
            _client.ChangeOperatingMode(OpModes.Voip);

            Assert.Equal(OpModes.Voip, _client.GetCurrentOpMode());
            // Voip counts as voice mode.
            Assert.True(_client.IsVoiceMode);
        }

        [Fact]
        public void ToggleEnhancementsTurnsTheDeviceOffAndOn()
        {
            _client.ChangeOperatingMode(OpModes.Music);

            _client.ToggleEnhancements(false);
            Assert.False(_client.IsEnhancementsEnabled);
            // While disabled, the current mode reads as Off.
            Assert.Equal(OpModes.Off, _client.GetCurrentOpMode());

            _client.ToggleEnhancements(true);
            // A fresh client sees the device enabled again, and the earlier Music mode is
            // restored.
            Assert.True(new DTSClient().IsEnhancementsEnabled);
            Assert.Equal(OpModes.Music, _client.GetCurrentOpMode());
        }

        [Fact]
        public void ChangeCurrentEndpointKeepsTheModeInForce()
        {
            _client.ToggleEnhancements(false);
            _client.ChangeCurrentEndpoint(AudioEndpointRepository.RenderEndpointType.Speaker);
            // Switching endpoints while disabled keeps reporting Off.
            Assert.Equal(OpModes.Off, _client.GetCurrentOpMode());

            _client.ToggleEnhancements(true);
            _client.ChangeOperatingMode(OpModes.Music);
            _client.ChangeCurrentEndpoint(AudioEndpointRepository.RenderEndpointType.Speaker);
            // Switching endpoints while Music is in force keeps Music.
            Assert.Equal(OpModes.Music, _client.GetCurrentOpMode());
        }
    }
}
