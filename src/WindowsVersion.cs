/*
 * Holds a Windows version number and service pack level, read-only outside the struct and
 * formatted the same way regardless of culture.
 */
using System;
namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// Turns off the IDE1006 naming-style rule for this type.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Matches natively-defined code")]
    internal struct WindowsVersion
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }
        public int ServicePackMajor { get; private set; }
        public int ServicePackMinor { get; private set; }
        public WindowsVersion(int major, int minor, int build, int servicePackMajor, int servicePackMinor)
        {
            this.Major = major;
            this.Minor = minor;
            this.Build = build;
            this.ServicePackMajor = servicePackMajor;
            this.ServicePackMinor = servicePackMinor;
        }
        public override string ToString()
        {
            // Major 6, minor 1, build 7601 with service pack 1.0 gives "6.1.7601 (SP 1.0)".
            // Invariant formatting keeps the output culture-neutral.
            return FormattableString.Invariant($"{Major}.{Minor}.{Build} (SP {ServicePackMajor}.{ServicePackMinor})");
        }
    }
}
