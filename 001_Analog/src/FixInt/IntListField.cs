using System;
using System.Windows.Forms;
using Analog.Data;
using Analog.Data.UI;

namespace Analog.FixInt
{
	/// <summary>
	/// A field whose values are named: format "T" gives the name of the current value, and
	/// DataString takes a name or a number.
	/// </summary>
	[Serializable]
	public class IntListField : IntField
	{
		protected NameInt[] _items ;

		public IntListField( string name, bool reserved, int bitCount, params NameInt[] items )
			: base( name, reserved, bitCount )
		{
			_items = items ;
			_defaultFormat = "T" ;
		}

		public NameInt[] Items { get { return _items ; } }

		public override string DataString
		{
			get { return base.DataString ; }
			set
			{
				foreach ( NameInt item in _items )
				{
					if ( item.Name == value )
					{
						Data = item.Value ;
						return ;
					}
				}
				Data = int.Parse( value ) ;
			}
		}

		public override string ToString( string format, IFormatProvider formatProvider )
		{
			if ( format == "T" )
			{
				foreach ( NameInt item in _items )
					if ( item.Value == _data ) return item.Name ;
			}
			return base.ToString( format == "T" ? null : format, formatProvider ) ;
		}

		/// <summary>
		/// Fills the combo box with the value names, shows the current one and writes the user's
		/// choice back.
		/// </summary>
		public void BindDataName( ComboBox ctrl )
		{
			UIBindingComboName.QuickBond( ctrl, string.Empty, this, _items, string.Empty, "T", false ) ;
		}
	}
}
