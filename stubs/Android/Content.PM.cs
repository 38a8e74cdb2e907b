// Stand-in for the Android OS API (Android.Content.PM) that the game's Android files call.
using System;
using System.Reflection;

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleInstance
    }

    public enum ScreenOrientation
    {
        Portrait
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 1,
        ScreenSize = 2,
        Keyboard = 4,
        KeyboardHidden = 8
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageManager
    {
        /// <summary>
        /// A package here is a loaded assembly; its version is the package's version.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return new PackageInfo { VersionName = Assembly.Load(packageName).GetName().Version.ToString() };
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }
}
