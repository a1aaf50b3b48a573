using System;
using System.Windows.Forms;

namespace Analog.Data.UI
{
	/// <summary>
	/// A standard Binding whose control value can be pushed to the source on demand.
	/// </summary>
	public class CtrlBinding : Binding
	{
		protected internal bool isNotParsing = true ;

		public CtrlBinding( string propertyName, object dataSource, string dataMember )
			: base( propertyName, dataSource, dataMember )
		{
		}

		protected override void OnParse( ConvertEventArgs cevent )
		{
			isNotParsing = false ;
			try
			{
				base.OnParse( cevent ) ;
			}
			finally
			{
				isNotParsing = true ;
			}
		}

		public void UpdateSource()
		{
			WriteValue() ;
		}
	}

	/// <summary>
	/// A CtrlBinding that formats the value with a format string.
	/// </summary>
	public class FormatBinding : CtrlBinding
	{
		public FormatBinding( string propertyName, object dataSource, string dataMember, string format )
			: base( propertyName, dataSource, dataMember )
		{
			FormattingEnabled = true ;
			FormatString = format ;
		}
	}
}
