/*
 * Runs DeviceInstaller's Install and Commit steps directly, the way installutil does, and checks
 * what they leave in the registry and which programs they start. The registry key is not written
 * out here. Loaded scans the installer's compiled methods for the first loaded string that starts
 * with SOFTWARE\, and finds the companion setup's file name the same way. The constructor clears
 * old dpinst.log files and records the outermost part of that key that is still missing, so
 * Dispose removes only what the tests created. Running these tests needs write access to
 * HKEY_LOCAL_MACHINE.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// Computed once for the class, before its first use.
        /// </summary>
        static readonly string Key = Loaded(s => s.StartsWith("SOFTWARE\\"));
        /// <summary>
        /// The folder of the installer assembly, which holds the USB drivers tree.
        /// </summary>
        readonly string dir = Path.GetDirectoryName(typeof(DeviceInstaller.DeviceInstaller).Assembly.Location);
        // The outermost part of Key that the test made, removed when it ends.
        readonly string made;

        public InstallerTests()
        {
            // Logs from earlier runs are removed, so only starts made by this test are seen.
            foreach (string arch in new[] { "x86", "x64", "IA64" })
                File.Delete(Path.Combine(dir, "USB drivers", arch, "dpinst.log"));
            string[] parts = Key.Split('\\');
            // Opens ever longer prefixes of Key, and the first one that does not exist is what the
            // tests will create. For SOFTWARE\A\B with only SOFTWARE\A present, made is
            // SOFTWARE\A\B. If the whole key exists, made stays null and nothing is deleted.
            for (int i = 1; i <= parts.Length && made == null; i++)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(string.Join("\\", parts, 0, i)))
                    if (key == null) made = string.Join("\\", parts, 0, i);
            }
        }

        public void Dispose()
        {
            // The false argument stops it from throwing when a test has already deleted the key.
            if (made != null) Registry.LocalMachine.DeleteSubKeyTree(made, false);
        }

        /// <summary>The first string DeviceInstaller's code loads that matches, such as the registry key it opens.</summary>
        static string Loaded(Func<string, bool> match)
        {
            // GetMethods returns methods in no defined order, so a predicate should match only one
            // string.
            foreach (MethodInfo method in typeof(DeviceInstaller.DeviceInstaller).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                byte[] il = method.GetMethodBody().GetILAsByteArray();
                // ldstr is 0x72 followed by a string token, whose top byte is 0x70.
                for (int i = 0; i + 4 < il.Length; i++)
                {
                    // Positions that are not a string load hand match an empty string, which
                    // neither predicate used here accepts.
                    string loaded = il[i] == 0x72 && il[i + 4] == 0x70 ? method.Module.ResolveString(BitConverter.ToInt32(il, i + 1)) : "";
                    if (match(loaded)) return loaded;
                }
            }
            return null;
        }

        // As installutil drives it: Install, then Commit, with SRC in the context under the name the installer reads.
        void InstallAndCommit(string src = null)
        {
            DeviceInstaller.DeviceInstaller installer = new DeviceInstaller.DeviceInstaller();
            installer.Context = new InstallContext();
            installer.Context.Parameters["SRC"] = (src ?? dir) + Path.DirectorySeparatorChar;
            // The same state dictionary passes from Install to Commit, as it does under
            // installutil.
            IDictionary state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
        }

        [Fact]
        public void InstallWritesTheFileVersionUnderAnExistingKey()
        {
            // The key is created first, because the installer only writes into a key that already
            // exists.
            Registry.LocalMachine.CreateSubKey(Key).Close();
            InstallAndCommit();

            FileVersionInfo version = FileVersionInfo.GetVersionInfo(typeof(DeviceInstaller.DeviceInstaller).Assembly.Location);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Key))
            {
                Assert.Equal(new object[] { version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FileVersion },
                    new[] { key.GetValue("MajorVersion"), key.GetValue("MinorVersion"), key.GetValue("BuildVersion"), key.GetValue("Release") });
                // The version numbers are stored as DWORDs and the full version as a string.
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("MajorVersion"));
                Assert.Equal(RegistryValueKind.String, key.GetValueKind("Release"));
            }
        }

        [Fact]
        public void TheCompanionSetupStartsOnce()
        {
            Registry.LocalMachine.CreateSubKey(Key).Close();
            string src = Path.Combine(Path.GetTempPath(), "companion-" + Guid.NewGuid());
            Directory.CreateDirectory(src);
            try
            {
                // The driver installer's stand-in logs each start in dpinst.log beside itself.
                File.Copy(Path.Combine(dir, "USB drivers", "x86", "dpinst.exe"), Path.Combine(src, Loaded(s => s.EndsWith(".exe") && s != "dpinst.exe")));
                InstallAndCommit(src);
                string log = Path.Combine(src, "dpinst.log");
                // Waits up to 10 seconds (100 tries of 100 ms) for the first start. It then waits
                // 2 seconds more, so a second start would have time to add a line.
                for (int i = 0; i < 100 && !File.Exists(log); i++)
                    Thread.Sleep(100);
                Thread.Sleep(2000);
                Assert.Single(File.ReadAllLines(log));
            }
            finally
            {
                Directory.Delete(src, true);
            }
        }

        [Fact]
        public void WithoutTheKeyNothingIsWrittenAndNothingThrows()
        {
            // With the key removed, Install and Commit must finish without creating it.
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            InstallAndCommit();
            Assert.Null(Registry.LocalMachine.OpenSubKey(Key));
        }

        [Fact]
        public void DriverInstallerStartsForTheMachinesArchitecture()
        {
            InstallAndCommit();
            // Only x64 and x86 are named. On any other architecture named is null, the wait is
            // skipped, and no folder may hold a log.
            string named = RuntimeInformation.OSArchitecture == Architecture.X64 ? "x64" : RuntimeInformation.OSArchitecture == Architecture.X86 ? "x86" : null;
            for (int i = 0; i < 100 && named != null && !File.Exists(Path.Combine(dir, "USB drivers", named, "dpinst.log")); i++)
                Thread.Sleep(100);
            foreach (string arch in new[] { "x86", "x64", "IA64" })
                Assert.Equal(arch == named, File.Exists(Path.Combine(dir, "USB drivers", arch, "dpinst.log")));
        }
    }
}
