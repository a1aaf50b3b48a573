/*
 * Adapts the settings base to preset snapshots held in memory. Update picks or creates the
 * navigator and wraps it in a fresh FlatBinary persistor. Save and Recall then work through that
 * persistor with a Clone streaming context, each returning a new MemoryStream. Recall flags the
 * navigator as recalling while it runs.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Windows.Forms;
using Analog.Data.UI;
using Analog.Data.Basis;
using Analog.Services.UI;

namespace Analog.Data.Persistor
{
    public class UISettingsPresets : UISettingsBase
    {
        UIPresetList presets;

        public UISettingsPresets(string uisName_)
            : base(uisName_)

        {
            presets = new UIPresetList();
        }

        public override bool Update(object target)
        {
            // A navigator passed in replaces the current one. Any other target is used only when
            // no navigator exists yet, so an existing one is kept.
            if (target is UIDataNavigator)
                navigator = (UIDataNavigator)target;
            else
                if (navigator == null)
                    navigator = new UIDataNavigator(_isProject, target);

            // Rebuilt on every call, so it follows the navigator just chosen.
            persistor = new FlatBinary (navigator);

            return true;
        }

        public override MenuItem SettingsSubMenus(MenuItem settingsMenu, object target, object topOptions)
        {
            settingsMenu.Disposed += new EventHandler(disposeMenus);
            // A "-" caption makes each added item a menu separator.
            settingsMenu.MenuItems.Add(new MenuItem("-"));
            settingsMenu.MenuItems.Add(new MenuItem("-"));
            return settingsMenu;
        }

        public override Stream Save(string name, object mode)
        {
            Stream newStream = new MemoryStream();
            persistor.Save(newStream,
                    new StreamingContext(StreamingContextStates.Clone));
            return newStream;
        }

        public override Stream Recall(string name)
        {
            navigator.IsRecalling = true;
            try
            {
                Stream newStream = new MemoryStream();
                persistor.Recall(newStream,
                        new StreamingContext(StreamingContextStates.Clone));
                return newStream;
            }
            finally
            {
                // Kept in finally so the flag is cleared even when Recall throws.
                navigator.IsRecalling = false;
            }
        }

    } // UISettingsPresets
} // Analog.Data.Persistor
