/*
 * Reports whether DTS is installed and stops if it is not. Otherwise it lists the client's
 * endpoints, the product name, and the enabled state and mode. It then applies each command-line
 * argument in order and prints the state after each one. The client is created only after
 * IsDtsinstalled has answered nonzero.
 */
using System;
using System.Diagnostics;

using Flow.Core.Client;
using Flow.Enhancements.DTS;

namespace DtsExample
{
    /// <summary>
    /// Drives the DTS client as the Flow program does: on, off, endpoint or an OpModes name per argument
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Sends Trace output, which FlowLog writes through, to the console.
            Trace.Listeners.Add(new ConsoleTraceListener());

            int dtsStatus = DTSClient.IsDtsinstalled();
            Console.WriteLine("IsDtsinstalled: " + dtsStatus);
            // Zero means not installed. The tests expect the installed answer to be the
            // enhancement version as an int, 1.
            if (dtsStatus == 0)
            {
                Console.WriteLine("DTS is not installed");
                return;
            }

            DTSClient client = new DTSClient();
            foreach (Endpoint ep in client)
                Console.WriteLine("Endpoint " + ep.devIndex + ": " + ep.displayName + (ep.isHeadphone ? " (headphone)" : " (not headphone)"));
            Console.WriteLine("Product: " + AudioEnhancement.ProductName);
            Console.WriteLine("Enabled: " + client.IsEnhancementsEnabled + ", mode: " + client.GetCurrentOpMode());

            foreach (string arg in args)
            {
                OpModes mode;
                // Matching is exact and case-sensitive, so "On" falls through to the enum parse
                // and then to the unknown branch.
                if (arg == "on" || arg == "off") client.ToggleEnhancements(arg == "on");
                else if (arg == "endpoint") client.ChangeCurrentEndpoint(AudioEndpointRepository.RenderEndpointType.Speaker);
                else if (Enum.TryParse(arg, out mode)) client.ChangeOperatingMode(mode);
                else Console.WriteLine("Unknown argument: " + arg);
                // Printed after every argument, including unknown ones, so each line shows the
                // state that argument left.
                Console.WriteLine(arg + " -> enabled: " + client.IsEnhancementsEnabled + ", mode: " + client.GetCurrentOpMode());
            }
        }
    }
}
