/*
 * Binds a control's Text property to a data member with a format string, and holds back source
 * updates while the user edits. When TextChanged fires on an unfocused control, the source is
 * updated at once. On a focused control the handler unhooks itself and waits for Return, for the
 * mouse leaving without capture, or for loss of focus. Each of these calls ValidateText, which
 * removes the three edit-exit handlers, pushes the text to the source and hooks TextChanged again.
 * QuickBond builds such a text binding when no property is named, and a plain UIBindingFormat
 * otherwise.
 */
using System;
using System.Windows.Forms ;

namespace Analog.Data.UI
{
	/// <summary>
	/// Summary description for UIBindingText.
	/// </summary>
	public class UIBindingText : UIBindingFormat
	{
		#region Construction
		public UIBindingText( Control ctrl, object dataSource, string dataMember, string format )
								: base( ctrl, "Text", dataSource, dataMember, format )
        {
		}

		public UIBindingText( string name, Control ctrl, object dataSource, string dataMember, string format )
			:base( name, ctrl, "Text", dataSource, dataMember, format )
		{
		}
		#endregion

		internal override void ClearEvents()
		{
			base.ClearEvents () ;
			((Control)_ctrl).TextChanged -= new EventHandler(TextChanged) ;
		}
		#region Binding

		public override EventHandler Bind( object ctrl )
		{
			((Control)ctrl).TextChanged += new EventHandler(TextChanged) ;
			base.Bind(ctrl) ;

			return null ;
		}
		#endregion

		#region Events Handling
		/// <summary>
		/// Removing itself here means further keystrokes cause no source updates until ValidateText
		/// restores the handler.
		/// </summary>
		protected virtual void TextChanged( object sender, EventArgs e )
		{
			if ( sender is Control )
			{
				Control ctrl = (Control)sender ;
				if ( ctrl.Focused )
				{
					ctrl.TextChanged -= new EventHandler(TextChanged) ;
					ctrl.MouseLeave += new EventHandler(EditModeOutMouse) ;
					ctrl.KeyUp += new KeyEventHandler(EditModeOutKey) ;
					ctrl.LostFocus += new EventHandler(EditModeOutLostFocus ) ;
				}
				else
				{
					UpdateSource( sender, e ) ;
				}
			}
		}

		protected virtual void EditModeOutKey( object sender, KeyEventArgs e )
		{
			if ( e.KeyData == Keys.Return )
			{
				ValidateText() ;
			}
		}

		protected virtual void EditModeOutMouse( object sender, EventArgs e )
		{
			// Leaving is ignored while the control holds mouse capture.
			if( !((Control)_ctrl).Capture )
            {
				ValidateText() ;
			}
		}

		protected virtual void EditModeOutLostFocus( object sender, EventArgs e )
		{
			ValidateText() ; 
		}

		protected virtual void ValidateText()
		{
			Control ctrl = (Control)_ctrl;
			
			ctrl.MouseLeave -= new EventHandler(EditModeOutMouse) ;
			ctrl.KeyUp -= new KeyEventHandler(EditModeOutKey) ;
			ctrl.LostFocus -= new EventHandler(EditModeOutLostFocus ) ;
			UpdateSource( this, new EventArgs() );
			ctrl.TextChanged += new EventHandler(TextChanged) ;
		}

		#endregion

		public static EventHandler QuickBond( object ctrl, string property, object dataSource, string dataMember, string format )
		{
			// An empty property name selects the Text binding and returns null; a non-Control
			// target there throws.
			if( property == string.Empty )
			{
				if ( ctrl is Control )
				{
					UIBindingText bnd = new UIBindingText( ( Control )ctrl, dataSource, dataMember, format ) ;
					bnd.Bind() ;
					return null ;
				}
				else
				{
					throw ( new Exception( "Control : " + ctrl.ToString() + " is not a .Net Control with no Text property" ) ) ;
				}
			}
			else
			{
				UIBindingFormat bnd = new UIBindingFormat(ctrl, property, dataSource, dataMember, format ) ;
				return bnd.Bind() ;
			}
		}
	}
}
