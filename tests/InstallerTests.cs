using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class InstallerTests : IDisposable
    {
        const string Key = "SOFTWARE\\DortaTor\\SigmaStudio";
        readonly string dir = Path.GetDirectoryName(typeof(DeviceInstaller.DeviceInstaller).Assembly.Location);

        public InstallerTests()
        {
            foreach (string arch in new[] { "x86", "x64", "IA64" })
                File.Delete(Path.Combine(dir, "USB drivers", arch, "dpinst.log"));
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        }

        // As installutil drives it: Install, then Commit, with SRC in the context.
        void InstallAndCommit()
        {
            DeviceInstaller.DeviceInstaller installer = new DeviceInstaller.DeviceInstaller();
            installer.Context = new InstallContext(null, new[] { "/SRC=" + Path.GetTempPath() });
            IDictionary state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
        }

        [Fact]
        public void InstallWritesTheFileVersionUnderAnExistingKey()
        {
            Registry.LocalMachine.CreateSubKey(Key).Close();
            InstallAndCommit();

            FileVersionInfo version = FileVersionInfo.GetVersionInfo(typeof(DeviceInstaller.DeviceInstaller).Assembly.Location);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Key))
            {
                Assert.Equal(new object[] { version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FileVersion },
                    new[] { key.GetValue("MajorVersion"), key.GetValue("MinorVersion"), key.GetValue("BuildVersion"), key.GetValue("Release") });
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("MajorVersion"));
                Assert.Equal(RegistryValueKind.String, key.GetValueKind("Release"));
            }
            Assert.Equal(1, version.FileMajorPart);
        }

        [Fact]
        public void WithoutTheKeyNothingIsWrittenAndNothingThrows()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            InstallAndCommit();
            Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
        }

        [Fact]
        public void DriverInstallerStartsForTheMachinesArchitecture()
        {
            InstallAndCommit();
            string named = RuntimeInformation.OSArchitecture == Architecture.X64 ? "x64" : RuntimeInformation.OSArchitecture == Architecture.X86 ? "x86" : null;
            for (int i = 0; i < 100 && named != null && !File.Exists(Path.Combine(dir, "USB drivers", named, "dpinst.log")); i++)
                Thread.Sleep(100);
            foreach (string arch in new[] { "x86", "x64", "IA64" })
                Assert.Equal(arch == named, File.Exists(Path.Combine(dir, "USB drivers", arch, "dpinst.log")));
        }
    }
}
