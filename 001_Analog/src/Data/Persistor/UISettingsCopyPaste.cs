/*
 * Copies and pastes UI settings through the Windows clipboard under a custom data format named
 * UIFormat. Update attaches a UIDataNavigator and a FlatBinary persistor, and SettingsSubMenus
 * adds Copy and Paste items whose handlers call Save and Recall. Close drops both again. Save
 * serializes the navigator into a MemoryStream placed on the clipboard, and Recall deserializes
 * that stream while the navigator's IsRecalling flag is raised. Update must run before Save or
 * Recall, since both use the persistor it creates.
 */
using System.Windows.Forms ;
using System.IO ;
using System.Runtime.Serialization ;
using Analog.Data.UI ;

namespace Analog.Data.Persistor
{
	public class UISettingsCopyPaste : UISettingsBase
	{
		public static DataFormats.Format UIFormat = DataFormats.GetFormat("UIFormat");
		public UISettingsCopyPaste( string uisName_ ) : base( uisName_)
		{
		}

		/// <summary>
		/// A UIDataNavigator target is used directly. Any other target is wrapped in a new
		/// navigator only when none exists yet, so later non-navigator targets return false and
		/// keep the current one.
		/// </summary>
		public override bool Update( object target )
		{			
			if ( target is UIDataNavigator )
			{
				navigator = ( UIDataNavigator ) target ;
				persistor = new FlatBinary( navigator ) ;
				return true ;
			}
			else
			{
				if ( navigator == null )
				{
					navigator =  new UIDataNavigator( _isProject, target ) ;
					persistor = new FlatBinary( navigator ) ;
					return true ;
				}
				else return false ;
			}
		}

		public override MenuItem SettingsSubMenus( MenuItem settingsMenu, object target, object topOptions )
		{
			Update( target ) ;
			settingsMenu.Disposed += new System.EventHandler(disposeMenus) ;
			if ( settingsMenu.MenuItems.Count != 0 )
				settingsMenu.MenuItems.Add( new MenuItem( "-" ) ) ;
			MenuItem MenuP = new MenuItem( "Copy", new System.EventHandler( copy ) ) ;
			settingsMenu.MenuItems.Add( MenuP );
			MenuItem MenuX = new MenuItem( "Paste", new System.EventHandler( paste ) ) ;
			// Paste is enabled only while the clipboard holds data in UIFormat.
			MenuX.Enabled = Clipboard.ContainsData(UIFormat.Name);
			settingsMenu.MenuItems.Add( MenuX );
				
			return settingsMenu ;
		}

		/// <summary>
		/// Project navigators are kept; only non-project ones are cleared and released.
		/// </summary>
		public override void Close()
		{
			persistor = null ;
			if ( !_isProject )
			{
				navigator.Clear() ;
				navigator = null ;
			}
		}

		private void copy( object sender, System.EventArgs evt )
		{
			Stream stream = Save( "", null ) ;
			stream.Close() ;
		}

		private void paste( object sender, System.EventArgs evt )
		{
			Stream stream = Recall( "" ) ;
			stream.Close() ;
		}

		public override Stream Save( string name, object mode )
		{
			Stream a = new MemoryStream() ;
			persistor.Save(  a, new StreamingContext(StreamingContextStates.Clone, new SettingsFileOptions("ClipBoard", uisName ) )) ;
			Clipboard.SetData( UIFormat.Name, a ) ;
			return a ;
		}

		public override Stream Recall( string name )
		{
			// The flag is reset in finally so it is cleared even if reading the clipboard or
			// deserializing throws.
			navigator.IsRecalling = true ;	// to start redondancy
			try
			{
				Stream a = ( Stream ) Clipboard.GetData(UIFormat.Name) ;
				persistor.Recall( a , new StreamingContext(StreamingContextStates.Clone, new SettingsFileOptions("ClipBoard", uisName ) ) ) ;
				return a ;
			}
			finally
			{
				navigator.IsRecalling = false ;	// to end redondancy
			}
		}
	}
}
