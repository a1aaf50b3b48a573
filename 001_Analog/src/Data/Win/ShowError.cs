/*
 * Shows messages and exceptions to the user in modal MessageBox dialogs. Every overload that takes
 * a message string upper-cases it. Exception details are appended as given: the exception message,
 * the inner exception's string form and the stack trace. Each DebugOnly overload builds the same
 * text as the matching DebugRelease overload and shows it the same way. Overloads with exclamation
 * set to true add the warning icon, and caption overloads set the dialog title.
 */
using System;
using System.Windows.Forms ;

namespace Analog.Data.Win
{
	/// <summary>
	/// Summary description for ShowError.
	/// </summary>
	public class ShowError
	{
		#region messages
		public static void DebugRelease( string message )
		{
			MessageBox.Show( message.ToUpper() ) ;
		}

		/// <summary>
		/// With exclamation false this shows exactly what the one-argument overload shows.
		/// </summary>
		public static void DebugRelease( string message, bool exclamation )
		{
			if ( exclamation )
				MessageBox.Show( message.ToUpper(),"", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) ;
			else
				MessageBox.Show( message.ToUpper() ) ;
		}

		public static void DebugRelease( string message, bool exclamation, string caption )
		{
			message = message.ToUpper() ;
			if ( exclamation )
				MessageBox.Show( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) ;
			else
				MessageBox.Show( message, caption, MessageBoxButtons.OK );
		}
		/// <summary>
		/// Only the main message is upper-cased; subMessage is appended unchanged on a new line.
		/// </summary>
		public static void DebugRelease( string message, string subMessage, bool exclamation, string caption )
		{
			message = message.ToUpper() + "\n" +subMessage ;
			if ( exclamation )
				MessageBox.Show( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) ;
			else
				MessageBox.Show( message, caption, MessageBoxButtons.OK );
		}


		/// <summary>
		/// InnerException is concatenated through its string form, so a null inner exception leaves
		/// an empty line.
		/// </summary>
		public static void DebugRelease( Exception ex )
		{
			MessageBox.Show( ex.Message +"\n" + ex.InnerException + "\nSTACK :\n" + ex.StackTrace );
		}

		public static void DebugRelease( string message, Exception ex )
		{
			message = message.ToUpper() + " :\n" + ex.Message + "\n" + ex.InnerException + "\nSTACK :\n" + ex.StackTrace ;
			MessageBox.Show( message );			
		}

		public static void DebugRelease( string message, Exception ex, bool exclamation, string caption )
		{
			message = message.ToUpper() + " :\n" + ex.Message + "\n" + ex.InnerException + "\nSTACK :\n" + ex.StackTrace ; 
			if ( exclamation )
				MessageBox.Show( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) ;
			else
				MessageBox.Show( message, caption, MessageBoxButtons.OK );
		}

		public static void DebugOnly( string message )
		{
			MessageBox.Show( message.ToUpper() ) ;
		}

		public static void DebugOnly( Exception ex )
		{
			MessageBox.Show( ex.Message +"\n" + ex.InnerException + "\nSTACK :\n" + ex.StackTrace );
		}

		public static void DebugOnly( string message, Exception ex )
		{
			MessageBox.Show( message.ToUpper() + " :\n" + ex.Message + "\n" + ex.InnerException + "\nSTACK :\n" + ex.StackTrace );
		}
		#endregion
	}
}
