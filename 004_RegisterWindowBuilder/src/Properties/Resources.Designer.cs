namespace RegisterWindowBuilder.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RegisterWindowBuilder.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap left {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("left")));
            }
        }
        
        internal static System.Drawing.Bitmap file_import {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("file_import")));
            }
        }
        
        internal static System.Drawing.Bitmap export {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("export")));
            }
        }
        
        internal static System.Drawing.Bitmap Disconnected {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Disconnected")));
            }
        }
    }
}
