/*
 * Runs as a setup custom action. On Install it launches the architecture-specific dpinst.exe
 * shipped beside this assembly, then writes this assembly's file version into an existing HKLM key
 * and starts a companion setup found under the SRC parameter folder. Install adds a
 * CompanionStarted entry to the saved state when that companion step returns normally. Commit
 * rewrites the same version values and starts the companion only if that entry is absent.
 * Exceptions in these steps are caught so they cannot fail setup, and Uninstall does only the base
 * work.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Specialized;
using Microsoft.Win32;
using Common;


namespace DeviceInstaller
{
	/// <summary>
	/// RunInstaller(true) lets the installer tooling find this class and run its Install, Commit
	/// and Uninstall overrides.
	/// </summary>
	[RunInstaller(true)]
	public class DeviceInstaller : System.Configuration.Install.Installer
	{
		#region private fields

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set in Install and read only there, to get the architecture name.
		/// </summary>
		private OperatingSystemVersion os;
       
		#endregion
         
		#region protected methods

        protected override void Dispose( bool disposing )
        {

            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing ); 
		}

		#endregion

		#region constructors/destructors
        

		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

        public DeviceInstaller()
			: base()
		{
            InitializeComponent();
		}

		

        #endregion

        #region public methods

        // Inherited methods
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand)]
        public override void Install(IDictionary stateSaver)
        {
            // The base installer runs first. All custom work below is inside a catch-all, so it
            // can never abort the base install.
            base.Install(stateSaver);

            try
            {
                os = OperatingSystemVersion.Current;
                // The text form is matched against the names in the switch below: x86, x64 or
                // AMD64, and IA64.
                string arch = os.OSArchitecture.ToString();


                Assembly asmInfo = typeof(DeviceInstaller).Assembly;
                if(asmInfo == null)
                    return;

                string installedPath =  asmInfo.Location;
               
                string installPath = "";
                
                
                // An empty Location means the assembly has no file path. In that case no driver or
                // companion setup is launched and no flag is recorded.
                if(installedPath.Length > 0)
                {
                    
                    installedPath = System.IO.Path.GetDirectoryName(installedPath); 

                    // An unmatched name leaves installPath empty. Process.Start then throws, the
                    // catch swallows it, and the companion step and flag are skipped.
                    switch(arch)
                    {
                        case "x86":
                            installPath= Path.Combine(installedPath, "USB drivers", "x86", "dpinst.exe");
                            break;
                        case "x64":case"AMD64":
                            installPath= Path.Combine(installedPath, "USB drivers", "x64", "dpinst.exe");
                            break;
                        case "IA64":
                            installPath=Path.Combine(installedPath, "USB drivers", "IA64", "dpinst.exe");
                            break;
                    }

                    // Starts the driver installer without waiting for it, so setup carries on
                    // while it runs.
                    System.Diagnostics.Process.Start(installPath);
                    
                    // Passes the full assembly path, not the directory above, because the callee
                    // reads the file version from it and finds the directory itself.
                    InstallSStudio4Sharc(asmInfo.Location);
                    // Reached only if nothing above threw. A failure such as a missing SRC
                    // parameter leaves the entry unset, so Commit tries the companion launch
                    // again.
                    stateSaver["CompanionStarted"] = true;
                }
            }
            catch(Exception /*e*/)
            {
                //if any exceptions ignore so as not to fail install
            }
                
        }
        
        /// <summary>
        /// Writes the assembly's major, minor and build numbers as DWORDs and its version string to
        /// the registry. It then starts the companion setup, passing the quoted install directory.
        /// Registry failures or a missing key return quietly before the launch; a missing SRC
        /// throws to the caller.
        /// </summary>
        private void InstallSStudio4Sharc(string installedPath)
        {
            FileVersionInfo installedInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(installedPath);
            int majorPart = installedInfo.FileMajorPart;
            int minorPart = installedInfo.FileMinorPart;
            int buildPart = installedInfo.FileBuildPart;
            string releasenum = installedInfo.FileVersion;
                    
            RegistryKey regKey = null;

            try
            {
                 // Opened for writing. The key is never created here, so a missing key skips both
                 // the writes and the launch.
                 regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\DortaTor\\SigmaStudio", true);
                if(regKey == null)
                    return;
                regKey.SetValue("MajorVersion", majorPart, RegistryValueKind.DWord);
                regKey.SetValue("MinorVersion", minorPart, RegistryValueKind.DWord);
                regKey.SetValue("BuildVersion", buildPart, RegistryValueKind.DWord);
                regKey.SetValue("Release", releasenum, RegistryValueKind.String);  

            }
            catch(Exception /*e*/)
            {
                //if any exceptions ignore so as not to fail install
                return;
            }
            finally{
                // Runs on success, early return and exception alike, so the key handle is always
                // released.
                if(regKey != null)
                    regKey.Close();
            }

            StringDictionary parameters = this.Context.Parameters;
            // StringDictionary yields null for an absent key, and StartsWith then throws.
            string SourceSetup = parameters["SRC"];

            // A single leading backslash gets a second one. For example, \srv\setup\ becomes
            // \\srv\setup\, a UNC share path; a path that already starts with \\ is left
            // unchanged.
            if(SourceSetup.StartsWith("\\")&& !SourceSetup.StartsWith("\\\\"))
            {
                SourceSetup = "\\" + SourceSetup; 
            }
            // Plain concatenation, so SRC must already end with a backslash for the file name to
            // land inside that folder.
            string installPath = SourceSetup + "SigmaStudioForSHARC.exe";

            if(installedPath.Length > 0)
            {
                
                installedPath = System.IO.Path.GetDirectoryName(installedPath); 
                // The quotes keep a directory containing spaces as one command-line argument.
                System.Diagnostics.Process.Start(installPath, "\"" + installedPath + "\"");
            }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand)]
        public override void Commit(IDictionary savedState)
        {
            // Commit repeats the version write; the companion setup is started here only when
            // Install did not start it.
            base.Commit (savedState);
            try
            {

                Assembly asmInfo = typeof(DeviceInstaller).Assembly; 
                
                if(asmInfo == null)
                    return;

                string installedPath =  asmInfo.Location; 
                // The version is read again from the assembly file, so Commit writes the same
                // values as Install.
                FileVersionInfo installedInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(installedPath);
                int majorPart = installedInfo.FileMajorPart;
                int minorPart = installedInfo.FileMinorPart;
                int buildPart = installedInfo.FileBuildPart;
                string releasenum = installedInfo.FileVersion;
                
                RegistryKey regKey = null;
   
                try
                {
                   regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\DortaTor\\SigmaStudio", true);
                    if(regKey == null)
                        return;
                    regKey.SetValue("MajorVersion", majorPart, RegistryValueKind.DWord);
                    regKey.SetValue("MinorVersion", minorPart, RegistryValueKind.DWord);
                    regKey.SetValue("BuildVersion", buildPart, RegistryValueKind.DWord);
                    regKey.SetValue("Release", releasenum, RegistryValueKind.String);
                                      

                }
                catch(Exception /*e*/)
                {
                    //if any exceptions ignore so as not to fail install
                    return;

                }
                finally{
                    if(regKey != null)
                        regKey.Close();
                }


                StringDictionary parameters = this.Context.Parameters;

                // If SRC is absent, the null here makes StartsWith throw, and the outer catch ends
                // Commit silently.
                string SourceSetup = parameters["SRC"];

                if(SourceSetup.StartsWith("\\")&& !SourceSetup.StartsWith("\\\\"))
                {
                    SourceSetup = "\\" + SourceSetup; 
                }

                string ssForSHARCPath = SourceSetup + "SigmaStudioForSHARC.exe";

                // Install puts CompanionStarted into the state that Commit receives, so its
                // presence means the companion was already started.
                if(installedPath.Length > 0 && !savedState.Contains("CompanionStarted"))
                {
                
                    installedPath = System.IO.Path.GetDirectoryName(installedPath); 

                    System.Diagnostics.Process.Start(ssForSHARCPath, "\"" + installedPath + "\"");
                }

            }
            catch(Exception /*e*/)
            {
                //if any exceptions ignore so as not to fail commit
            }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand)]
        public override void Uninstall (IDictionary savedState)
        {
            // Only the base uninstall runs. The driver install and the registry values are left in
            // place.
            base.Uninstall (savedState);
        }

        #endregion

    }
}
