/*
 * Carries a list change as an action string, an index and the original sender; Value starts null.
 */
using System;

namespace Analog.Data
{
	public class ListEventArgs : EventArgs
	{
		public int Index ;
		public object Value ;
		public string Action ;
		public object OriginalSender ;

		public ListEventArgs( string action, int index, object originalSender )
		{
			Action = action ;
			Index = index ;
			OriginalSender = originalSender ;
			Value = null ;
		}
	}
}
