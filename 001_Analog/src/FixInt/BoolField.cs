using System;
using System.Windows.Forms;
using Analog.Data;
using Analog.Data.UI;

namespace Analog.FixInt
{
	/// <summary>
	/// A one-bit field with two named values: the first is false (unchecked), the second true.
	/// </summary>
	[Serializable]
	public class BoolField : IntListField
	{
		public BoolField( string name, NameInt falseValue, NameInt trueValue )
			: base( name, false, 1, falseValue, trueValue )
		{
		}

		public bool DataBool
		{
			get { return _data == _items[1].Value ; }
			set { Data = value ? _items[1].Value : _items[0].Value ; }
		}

		/// <summary>
		/// Checks the box for the true value and writes the user's changes back. It listens to
		/// CheckedChanged, which Mono raises where it does not raise CheckStateChanged.
		/// </summary>
		public void BindDataBool( CheckBox ctrl )
		{
			UIBindingCheckBox bnd = new UIBindingCheckBox( ctrl, this, string.Empty, _items[1].Value, _items[0].Value ) ;
			ctrl.CheckedChanged += bnd.Bind() ;
		}
	}
}
