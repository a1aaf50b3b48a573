using System;
using System.Collections;

namespace Analog.Data.UI
{
	/// <summary>
	/// Binds a boolean control property to "data equals the alarm value", XOR InvertLogic. When the
	/// property turns true the alarm value is written to the data.
	/// </summary>
	public class UIBindingAlarm : UIBinding
	{
		protected internal object _alarmValue ;
		protected internal bool _invertLogic ;

		public UIBindingAlarm( object ctrl, string propertyBool, object dataSource, string dataMember, object alarmValue )
			: this( null, ctrl, propertyBool, dataSource, dataMember, alarmValue )
		{
		}

		public UIBindingAlarm( string name, object ctrl, string propertyBool, object dataSource, string dataMember, object alarmValue )
			: base( name, ctrl, propertyBool, dataSource, dataMember )
		{
			CheckSet( ref _alarmValue, alarmValue ) ;
		}

		public bool InvertLogic
		{
			get { return _invertLogic ; }
			set { _invertLogic = value ; }
		}

		protected internal override void UpdateCtrlValue()
		{
			UpdateCtrlWithAlarm() ;
		}

		protected internal virtual void UpdateCtrlWithAlarm()
		{
			SetCtrlValue( ( Compare( _currentValue, _alarmValue ) == 0 ) ^ _invertLogic ) ;
		}

		protected internal override void UpdateSource( object sender, EventArgs e )
		{
			if ( _suspendSource ) return ;
			if ( (bool)GetCtrlValue() ^ _invertLogic )
				UpdateSourceWithAlarm() ;
		}

		protected internal void UpdateSourceWithAlarm()
		{
			try
			{
				_currentValue = _alarmValue ;
				SetData( _alarmValue ) ;
			}
			catch ( Exception ex )
			{
				throw new UIBindException( "", this, _property, true, _dataMember, ex ) ;
			}
		}

		/// <summary>
		/// 0 when both values are equal once b is converted to the type of a.
		/// </summary>
		protected internal int Compare( object a, object b )
		{
			if ( a == null || b == null ) return a == b ? 0 : 1 ;
			try
			{
				return Comparer.Default.Compare( a, ChangeType( b, a.GetType() ) ) ;
			}
			catch
			{
				return a.Equals( b ) ? 0 : 1 ;
			}
		}

		/// <summary>
		/// Stores value converted to the type of the data.
		/// </summary>
		protected internal void CheckSet( ref object field, object value )
		{
			object data = GetData() ;
			field = data == null ? value : ChangeType( value, data.GetType() ) ;
		}

		public static EventHandler QuickBond( object ctrl, string property, object dataSource, string dataMember, bool invertLogic, object alarmValue )
		{
			UIBindingAlarm uiBond = new UIBindingAlarm( ctrl, property, dataSource, dataMember, alarmValue ) ;
			uiBond.InvertLogic = invertLogic ;
			return uiBond.Bind() ;
		}
	}
}
