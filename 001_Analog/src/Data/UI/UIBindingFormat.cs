using System;

namespace Analog.Data.UI
{
	/// <summary>
	/// Binds a text property: the data is shown formatted with format, and the text is parsed
	/// back through ITextSource.DataString (or converted to the member's type).
	/// </summary>
	public class UIBindingFormat : UIBinding
	{
		protected internal string _format ;

		public UIBindingFormat( object ctrl, string property, object dataSource, string dataMember, string format )
			: this( null, ctrl, property, dataSource, dataMember, format )
		{
		}

		public UIBindingFormat( string name, object ctrl, string property, object dataSource, string dataMember, string format )
			: base( name, ctrl, property, dataSource, dataMember )
		{
			_format = format ;
		}

		protected internal override void UpdateCtrlValue()
		{
			object shown = _dataMember == string.Empty ? _dataSource : _currentValue ;
			if ( shown is IFormattable )
				SetCtrlValue( ( (IFormattable)shown ).ToString( _format, null ) ) ;
			else
				SetCtrlValue( shown == null ? "" : shown.ToString() ) ;
		}

		protected internal override void UpdateSource( object sender, EventArgs e )
		{
			if ( _suspendSource ) return ;
			try
			{
				_currentValue = GetCtrlValue() ;
				if ( _dataMember == string.Empty && _dataSource is ITextSource )
					( (ITextSource)_dataSource ).DataString = (string)_currentValue ;
				else
					SetData( _currentValue ) ;
			}
			catch ( Exception ex )
			{
				throw new UIBindException( "", this, _property, true, _dataMember, ex ) ;
			}
		}
	}
}
