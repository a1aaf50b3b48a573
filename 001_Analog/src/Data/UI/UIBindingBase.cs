using System;
using System.Reflection;

namespace Analog.Data.UI
{
	/// <summary>
	/// Two-way binding of a control property to a data source. The data side is the member
	/// dataMember of the source, or its Data when dataMember is empty; the source's DataChanged
	/// event updates the control. Bind returns the control-to-source handler that the caller hooks
	/// to the control's change event.
	/// </summary>
	public class UIBinding
	{
		protected internal string _name ;
		protected internal object _ctrl ;
		protected internal string _property ;
		protected internal object _dataSource ;
		protected internal string _dataMember ;
		protected internal object _currentValue ;
		protected internal bool _suspendSource ;
		protected internal bool _menu ;
		protected internal bool _tips ;

		public UIBinding( object ctrl, string property, object dataSource, string dataMember )
			: this( null, ctrl, property, dataSource, dataMember )
		{
		}

		public UIBinding( string name, object ctrl, string property, object dataSource, string dataMember )
		{
			_name = name ;
			_ctrl = ctrl ;
			_property = property ;
			_dataSource = dataSource ;
			_dataMember = dataMember == null ? string.Empty : dataMember ;
		}

		#region Properties
		public object Ctrl { get { return _ctrl ; } }
		public object DataSource { get { return _dataSource ; } }
		public object CurrentValue { get { return _currentValue ; } }
		public bool Menu { get { return _menu ; } }
		public bool Tips { get { return _tips ; } }
		public string Name { get { return _name ; } }
		#endregion

		#region Binding
		public EventHandler Bind()
		{
			return Bind( _ctrl ) ;
		}

		public virtual EventHandler Bind( object ctrl )
		{
			_ctrl = ctrl ;
			EventInfo changed = _dataSource.GetType().GetEvent( "DataChanged" ) ;
			if ( changed != null )
				changed.AddEventHandler( _dataSource, new EventHandler( DataChanged ) ) ;
			UpdateCtrl() ;
			return new EventHandler( UpdateSource ) ;
		}

		internal virtual void ClearEvents()
		{
			EventInfo changed = _dataSource.GetType().GetEvent( "DataChanged" ) ;
			if ( changed != null )
				changed.RemoveEventHandler( _dataSource, new EventHandler( DataChanged ) ) ;
		}
		#endregion

		#region Updates
		protected virtual void DataChanged( object sender, EventArgs e )
		{
			UpdateCtrl() ;
		}

		/// <summary>
		/// Shows the data in the control. The source is not written back while this runs.
		/// </summary>
		protected internal virtual void UpdateCtrl()
		{
			bool suspended = _suspendSource ;
			_suspendSource = true ;
			try
			{
				_currentValue = GetData() ;
				UpdateCtrlValue() ;
			}
			catch ( Exception ex )
			{
				throw new UIBindException( "", this, _property, false, _dataMember, ex ) ;
			}
			finally
			{
				_suspendSource = suspended ;
			}
		}

		protected internal virtual void UpdateCtrlValue()
		{
			SetCtrlValue( _currentValue ) ;
		}

		protected internal virtual void UpdateSource( object sender, EventArgs e )
		{
			if ( _suspendSource ) return ;
			try
			{
				_currentValue = GetCtrlValue() ;
				SetData( _currentValue ) ;
			}
			catch ( Exception ex )
			{
				throw new UIBindException( "", this, _property, true, _dataMember, ex ) ;
			}
		}
		#endregion

		#region Reflection
		protected internal PropertyInfo DataProperty
		{
			get { return _dataSource.GetType().GetProperty( _dataMember == string.Empty ? "Data" : _dataMember ) ; }
		}

		protected internal object GetData()
		{
			return DataProperty.GetValue( _dataSource, null ) ;
		}

		protected internal void SetData( object value )
		{
			PropertyInfo p = DataProperty ;
			p.SetValue( _dataSource, ChangeType( value, p.PropertyType ), null ) ;
		}

		protected internal object GetCtrlValue()
		{
			return _ctrl.GetType().GetProperty( _property ).GetValue( _ctrl, null ) ;
		}

		protected internal void SetCtrlValue( object value )
		{
			PropertyInfo p = _ctrl.GetType().GetProperty( _property ) ;
			p.SetValue( _ctrl, ChangeType( value, p.PropertyType ), null ) ;
		}

		protected internal static object ChangeType( object value, Type type )
		{
			if ( value == null || type.IsInstanceOfType( value ) || type == typeof( object ) ) return value ;
			if ( type == typeof( string ) ) return value.ToString() ;
			return Convert.ChangeType( value, type ) ;
		}
		#endregion
	}
}
