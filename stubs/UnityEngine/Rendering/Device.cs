// Stand-in for Unity's device queries (SystemInfo, QualitySettings, Handheld, RuntimePlatform): answers from the host machine.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Settable here, and taken from a lowercase hex SHA-1 of the host's machine name, so it
        /// stays the same on one machine, rather than being read from the device as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static string operatingSystem { get; set; } = RuntimeInformation.OSDescription;
        public static int processorCount { get; set; } = Environment.ProcessorCount;
        public static int systemMemorySize { get; set; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class QualitySettings
    {
        private static int level;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path)
        {
            return false;
        }
    }
}
