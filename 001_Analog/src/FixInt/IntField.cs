using System;
using System.Windows.Forms;
using Analog.Data.UI;

namespace Analog.FixInt
{
	/// <summary>
	/// A field holding an unsigned number.
	/// </summary>
	[Serializable]
	public class IntField : BaseBitsField
	{
		public IntField( string name, bool reserved, int bitCount )
			: base( name, reserved, bitCount )
		{
		}

		/// <summary>
		/// Shows Data in a NumericUpDown and writes the user's changes back.
		/// </summary>
		public void BindDataDecimal( NumericUpDown ctrl )
		{
			ctrl.ValueChanged += BindData( ctrl, "Value" ) ;
		}

		/// <summary>
		/// Shows Data as text in the control and takes the edited text back.
		/// </summary>
		public void BindDataString( object ctrl )
		{
			UIBindingText.QuickBond( ctrl, string.Empty, this, string.Empty, _defaultFormat ) ;
		}
	}
}
