/*
 * Tests VerifySystemFileVersion through a small subclass that exposes it, and Shutdown.Initiate's
 * argument checks; the restart test calls Initiate with real arguments and asserts only that it
 * returns without throwing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace PaintDotNet.SetupDownloader.Tests
{
    public class WindowsTests
    {
        [Fact]
        public void VerifySystemFileVersion_ComparesTheFileVersion()
        {
            // Program's own assembly file serves as the file whose version is checked.
            string path = typeof(Program).Assembly.Location;
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
            Version version = new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            Version newer = new Version(version.Major, version.Minor, version.Build, version.Revision + 1);
            Assert.True(new SystemFilePackage().Verify(path, version));
            Assert.False(new SystemFilePackage().Verify(path, newer));
        }

        [Fact]
        public void Shutdown_Initiate_EnablesThePrivilegeThenRestarts()
        {
            Shutdown.Initiate(ShutdownType.Restart, ShutdownReasonMajor.Application, ShutdownReasonMinor.Installation);
        }

        [Fact]
        public void Shutdown_Initiate_RefusesUndefinedTypeAndReason()
        {
            // 7 is no ShutdownType and 1 no ShutdownReasonMajor, so each throws naming its own
            // parameter.
            Assert.Equal("shutdownType", Assert.Throws<InvalidEnumArgumentException>(() => Shutdown.Initiate((ShutdownType)7, ShutdownReasonMajor.Application, ShutdownReasonMinor.Installation)).ParamName);
            Assert.Equal("reasonMajor", Assert.Throws<InvalidEnumArgumentException>(() => Shutdown.Initiate(ShutdownType.Restart, (ShutdownReasonMajor)1, ShutdownReasonMinor.Installation)).ParamName);
        }

        /// <summary>
        /// Reaches VerifySystemFileVersion through Verify; GetDownloadUri throws, since no download
        /// happens.
        /// </summary>
        private sealed class SystemFilePackage : WindowsUpdatePackage
        {
            public SystemFilePackage()
                : base("KB0")
            {
            }
            public bool Verify(string path, Version minVersion) => VerifySystemFileVersion(path, minVersion);
            protected override Uri GetDownloadUri(EventHandler<ProgressEventArgs> progressCallback, CancellationToken cancelToken) => throw new NotSupportedException();
        }
    }
}
