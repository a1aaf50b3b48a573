using System;
using Analog.Data;
using Analog.Data.UI;

namespace Analog.FixInt
{
	/// <summary>
	/// A group of bits of a register. Data holds the field value; DataChanged is raised when it
	/// changes. The Bind methods join controls to it through the DataLib bindings.
	/// </summary>
	[Serializable]
	public abstract class BaseBitsField : ITextSource
	{
		protected string _name ;
		protected int _data ;
		protected int _bitCount ;
		protected bool _reserved ;
		protected string _caption ;
		protected string _defaultFormat = "D" ;

		public event EventHandler DataChanged ;

		protected BaseBitsField( string name, bool reserved, int bitCount )
		{
			_name = name ;
			_reserved = reserved ;
			_bitCount = bitCount ;
		}

		public string Name { get { return _name ; } }
		public int BitCount { get { return _bitCount ; } }
		public bool Reserved { get { return _reserved ; } }

		/// <summary>
		/// The bit positions of the field in its register, set by the register.
		/// </summary>
		public RangeInt32 BitPosRange ;

		/// <summary>
		/// The field value, kept to BitCount bits.
		/// </summary>
		public virtual int Data
		{
			get { return _data ; }
			set
			{
				int v = (int)( (uint)value & (uint)Mask ) ;
				if ( v == _data ) return ;
				_data = v ;
				if ( DataChanged != null ) DataChanged( this, EventArgs.Empty ) ;
			}
		}

		public long Mask
		{
			get { return ( 1L << _bitCount ) - 1 ; }
		}

		#region ITextSource
		public string GetName()
		{
			return _name ;
		}

		public string Caption
		{
			get { return _caption == null ? _name : _caption ; }
			set { _caption = value ; }
		}

		public virtual string DataString
		{
			get { return ToString( _defaultFormat, null ) ; }
			set { Data = int.Parse( value ) ; }
		}

		public string DefaultFormat
		{
			get { return _defaultFormat ; }
			set { _defaultFormat = value ; }
		}

		public virtual string ToString( string format, IFormatProvider formatProvider )
		{
			return _data.ToString( format, formatProvider ) ;
		}

		public override string ToString()
		{
			return DataString ;
		}
		#endregion

		#region Binding
		/// <summary>
		/// Binds the control property ctrlProperty to the field member fieldProperty. The returned
		/// handler is hooked by the caller to the control's change event.
		/// </summary>
		public EventHandler Bind( object ctrl, string ctrlProperty, string fieldProperty )
		{
			return new UIBinding( ctrl, ctrlProperty, this, fieldProperty ).Bind() ;
		}

		/// <summary>
		/// Binds the control property to Data.
		/// </summary>
		public EventHandler BindData( object ctrl, string property )
		{
			return Bind( ctrl, property, "" ) ;
		}
		#endregion
	}
}
