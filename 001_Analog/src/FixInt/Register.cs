using System;
using System.Text;
using Analog.Data;
using Analog.BaseLib.IC;

namespace Analog.FixInt
{
	/// <summary>
	/// A device register made of bit fields, the first field holding the least significant bits.
	/// DataChanged is raised when a field or the whole register changes; SetBytes loads bytes read
	/// back from the device and updates the fields without raising it.
	/// </summary>
	[Serializable]
	public class Register : IFormattable
	{
		private object _owner ;
		private string _name ;
		private MemoryField _memField ;
		private BaseBitsField[] _fields ;
		private int _bitCount ;
		private bool _settingAll ;

		public event EventHandler DataChanged ;
		public event EventHandler ReadBack ;

		public Register( object owner, string name, MemoryField memField, params BaseBitsField[] fields )
		{
			_owner = owner ;
			_name = name ;
			_memField = memField ;
			_fields = fields ;
			foreach ( BaseBitsField field in fields )
			{
				field.BitPosRange = new RangeInt32( _bitCount, _bitCount + field.BitCount - 1 ) ;
				_bitCount += field.BitCount ;
				field.DataChanged += new EventHandler( FieldChanged ) ;
			}
		}

		#region Properties
		public object Owner { get { return _owner ; } }
		public string Name { get { return _name ; } }
		public MemoryField MemField { get { return _memField ; } }
		public BaseBitsField[] Fields { get { return _fields ; } }
		public uint Address { get { return _memField.Start ; } }
		public int BitCount { get { return _bitCount ; } }
		public int BytesCount { get { return ( _bitCount + 7 ) / 8 ; } }

		/// <summary>
		/// The register value built from its fields.
		/// </summary>
		public long DataInt
		{
			get
			{
				long v = 0 ;
				foreach ( BaseBitsField field in _fields )
					v |= ( (long)field.Data & field.Mask ) << field.BitPosRange.Min ;
				return v ;
			}
			set { SetAll( value, true ) ; }
		}

		/// <summary>
		/// "b " followed by every bit of the register bytes, most significant first. The setter
		/// takes the same form; spaces between the digits are allowed.
		/// </summary>
		public string DataString
		{
			get
			{
				long v = DataInt ;
				StringBuilder sb = new StringBuilder( "b " ) ;
				for ( int i = BytesCount * 8 - 1 ; i >= 0 ; i-- )
					sb.Append( ( ( v >> i ) & 1 ) == 1 ? '1' : '0' ) ;
				return sb.ToString() ;
			}
			set
			{
				string bits = value.Trim() ;
				if ( bits.StartsWith( "b" ) ) bits = bits.Substring( 1 ) ;
				bits = bits.Replace( " ", "" ) ;
				if ( bits.Length == 0 ) throw new FormatException( "No bits in " + value ) ;
				long v = 0 ;
				foreach ( char c in bits )
				{
					if ( c != '0' && c != '1' ) throw new FormatException( "Not a binary digit: " + c ) ;
					v = ( v << 1 ) | ( c == '1' ? 1L : 0L ) ;
				}
				SetAll( v, true ) ;
			}
		}
		#endregion

		#region Methods
		public BaseBitsField GetField( string name )
		{
			foreach ( BaseBitsField field in _fields )
				if ( field.Name == name ) return field ;
			return null ;
		}

		/// <summary>
		/// The register bytes, most significant first.
		/// </summary>
		public byte[] GetBytes()
		{
			long v = DataInt ;
			byte[] bytes = new byte[BytesCount] ;
			for ( int i = 0 ; i < bytes.Length ; i++ )
				bytes[i] = (byte)( v >> ( 8 * ( bytes.Length - 1 - i ) ) ) ;
			return bytes ;
		}

		/// <summary>
		/// Loads BytesCount bytes, most significant first, from source at offset.
		/// </summary>
		public void SetBytes( byte[] source, int offset )
		{
			long v = 0 ;
			for ( int i = 0 ; i < BytesCount ; i++ )
				v = ( v << 8 ) | source[offset + i] ;
			SetAll( v, false ) ;
		}

		/// <summary>
		/// A request for this register carrying its address and bytes.
		/// </summary>
		public Package CreatePack( string name, bool write )
		{
			Package pack = new Package( this, _owner, Address, BytesCount ) ;
			pack.FriendlyName = name ;
			pack.parameterName = _name ;
			pack.values = GetBytes() ;
			pack.read = !write ;
			return pack ;
		}

		/// <summary>
		/// Asks the owner of ReadBack to read the register from the device.
		/// </summary>
		public void PerformReadBack()
		{
			if ( ReadBack != null ) ReadBack( this, EventArgs.Empty ) ;
		}

		private void SetAll( long value, bool notify )
		{
			_settingAll = true ;
			try
			{
				foreach ( BaseBitsField field in _fields )
					field.Data = (int)( ( value >> field.BitPosRange.Min ) & field.Mask ) ;
			}
			finally
			{
				_settingAll = false ;
			}
			if ( notify && DataChanged != null ) DataChanged( this, EventArgs.Empty ) ;
		}

		private void FieldChanged( object sender, EventArgs e )
		{
			if ( !_settingAll && DataChanged != null ) DataChanged( this, EventArgs.Empty ) ;
		}

		public string ToString( string format, IFormatProvider formatProvider )
		{
			if ( format != null && format.StartsWith( "X" ) )
				return DataInt.ToString( "X" + BytesCount * 2 ) ;
			return DataString ;
		}

		public override string ToString()
		{
			return _name ;
		}
		#endregion
	}
}
