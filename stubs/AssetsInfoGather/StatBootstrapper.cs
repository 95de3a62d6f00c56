// STAND-IN for the outside statistics component AssetsInfoGather.dll, which is not part of this
// tree. ControlsStatBootstrapper finds this DLL beside the application, creates StatBootstrapper
// by reflection and calls RegisterServer and GatherAsync; it also reads Instance. This stand-in
// sends nothing anywhere: it keeps what it receives, so a caller can see what would be reported.
using System;
using System.Collections.Generic;

namespace AssetsInfoGather
{
    /// <summary>
    /// Keeps the registered server and every batch of statistics handed to it.
    /// </summary>
    public class StatBootstrapper
    {
        /// <summary>
        /// The domain and token last given to RegisterServer.
        /// </summary>
        public static string Domain { get; private set; }

        public static string Token { get; private set; }

        /// <summary>
        /// Every batch given to GatherAsync, in order.
        /// </summary>
        public static List<Dictionary<string, string>> Gathered { get; } = new List<Dictionary<string, string>>();

        public void RegisterServer(string domain, string token)
        {
            Domain = domain;
            Token = token;
        }

        public void GatherAsync(Dictionary<string, string> args)
        {
            Gathered.Add(new Dictionary<string, string>(args));
        }
    }

    /// <summary>
    /// Where and when the statistics are gathered: this machine's loopback address.
    /// </summary>
    public static class Instance
    {
        public static DateTime Time
        {
            get { return DateTime.Now; }
        }

        public static string IP
        {
            get { return "127.0.0.1"; }
        }

        public static int Port
        {
            get { return 0; }
        }
    }
}
