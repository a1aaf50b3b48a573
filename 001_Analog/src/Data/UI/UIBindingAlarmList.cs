namespace Analog.Data.UI
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// List Binding of form controller properties to data source using ADO.NET and multiple alarm allowed.
	/// </summary>
	public class UIBindingAlarmList : UIBindingAlarm
	{
		protected internal ArrayList _alarmValues = new ArrayList();
		protected internal int _currentIndex = -1;
	
		//Initialization
		public UIBindingAlarmList(object ctrl, string propertyBool, object dataSource, string dataMember, params object[] alarmValues)
			:base(ctrl, propertyBool, dataSource, dataMember, alarmValues[0])
		{
			// Element 0 is kept in the list as well, so the list holds every preset and its
			// indexes match the caller's array.
			InitPreset(alarmValues);
		}
		public UIBindingAlarmList(string name, object ctrl, string propertyBool, object dataSource, string dataMember, params object[] alarmValues)
			:base(name, ctrl, propertyBool, dataSource, dataMember, alarmValues[0])
		{
			InitPreset(alarmValues);
		}
		protected internal void InitPreset(object[] alarmValues)
		{
			if (alarmValues!=null)
				_alarmValues.AddRange(alarmValues);
		}
	
		public void Add(object val)
		{
			_alarmValues.Add(val);
		}

		public void Insert(object val, int index)
		{
			_alarmValues.Insert(index, val);
		}

		public void Remove(object val)
		{
			_alarmValues.Remove(val);
		}

		public void RemoveAt(int index)
		{
			_alarmValues.RemoveAt(index);
		}
	
		public object this[int index]
		{
			set
			{
				_alarmValues[index] = value;
			}
			get
			{
				return _alarmValues[index];
			}
		}
		/// <summary>
		/// The same as constructor result.
		/// </summary>
		public static EventHandler QuickBond(object ctrl, string property, object dataSource, string dataMember, bool invertLogic, object[] alarmValues)
		{
			// A null property is not equal to String.Empty, so it also takes the list path.
			if (property != String.Empty)
 			{
				UIBindingAlarmList uiBinding = new UIBindingAlarmList(ctrl, property, dataSource, dataMember, (object[])alarmValues);
				uiBinding.InvertLogic = invertLogic;
				return uiBinding.Bind();
			}
			else
			{
				// With no property name, a ComboBox gets no binding and the caller receives null.
				// Other controls fall back to the single-value binding.
				if (ctrl is ComboBox)
					return null;
				else return UIBindingAlarm.QuickBond(ctrl, property, dataSource, dataMember, invertLogic, alarmValues[0]);
			}
		}
		/// <summary>
		/// The index of the preset alarm value same as current.
		/// </summary>
		public int CurrentIndex{get{return _currentIndex;}}

		protected internal override void UpdateCtrlWithAlarm()
		{
			_currentIndex = -1;
			for (int i = 0; i < _alarmValues.Count; i++)
				if (Compare(_currentValue, _alarmValues[i]) == 0) { _currentIndex = i; break; }
			base.UpdateCtrlWithAlarm();
		}

		/// <summary>
		/// The present alarm value same as current.
		/// </summary>
		public new object CurrentValue
		{
			set
			{
				SetData(value);
			}
			get
			{
				return _currentValue;
			}
		}

		/// <summary>
		/// The preset values for alarming.
		/// </summary>
		public object AlarmValues{get{return _alarmValues;}}
	}
}
