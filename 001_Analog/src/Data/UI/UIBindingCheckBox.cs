/*
 * Binds a CheckBox's CheckState to a data member through the alarm binding base, mapping each of
 * the three box states to one configured value. Setting InvertLogic swaps the checked and
 * unchecked values in both directions. UpdateSource turns the box state into _alarmValue and then
 * calls UpdateSourceWithAlarm. UpdateCtrlWithAlarm compares the current value with each state
 * value to set the box. The constructors take at least two values: the first is the checked value,
 * the second the unchecked one, and with more than two the last is the indeterminate value.
 */
using System;
using System.Windows.Forms;
namespace Analog.Data.UI
{
	#region UIBindingCheckBox
	public class UIBindingCheckBox : UIBindingAlarm
	{
		protected internal object _checkedValue;
		protected internal object _indeterminateValue;
		protected internal object _unCheckedValue;
		//Le _alarmValue par défaut reve sur ce qui est cocher
		public UIBindingCheckBox(CheckBox box, object dataSource, string dataMember, params object[] alarmValues) :
			base(box, "CheckState", dataSource, dataMember, alarmValues[0])
		{
			// alarmValues[0] serves both as the base alarm value and as the checked value.
			CheckedValue = alarmValues[0];
			InitAlarms(alarmValues);
		}

		public UIBindingCheckBox(string name, CheckBox box, object dataSource, string dataMember, params object[] alarmValues) :
			base(name, box, "CheckState", dataSource, dataMember, alarmValues[0])
		{
			CheckedValue = alarmValues[0];
			InitAlarms(alarmValues);
		}
		#region UpdatePilot
		internal override void ClearEvents()
		{
			base.ClearEvents();
		}
		#endregion
		#region InitAlarms
		protected internal virtual void InitAlarms(object[] alarmValues)
		{
			// Index 1 is read unconditionally, so fewer than two values throw
			// IndexOutOfRangeException; e.g. (1, 0, -1) gives unchecked 0 and indeterminate -1,
			// while (1, 0) leaves the indeterminate value null.
			UncheckedValue = alarmValues[1] ;
			if (alarmValues.Length > 2) IndeterminateValue = alarmValues[alarmValues.Length-1];
			int nonNullCount = 0;
			foreach (object o in alarmValues)
				if (o != null) nonNullCount++;
			if (nonNullCount > 2) throw new Exception("Less than 3 non null value as to be define to leave room for current value");
		}
		#endregion
		#region UpdateSource
		protected internal override void UpdateSource(object sender, EventArgs e)
		{
			if (_suspendSource) return;
			CheckBox box = (CheckBox)_ctrl;
			// With InvertLogic set and checked=1, unchecked=0, a checked box writes 0 and an
			// unchecked box writes 1.
			if (box.CheckState == CheckState.Checked) _alarmValue = _invertLogic ? _unCheckedValue : _checkedValue;
			if (box.CheckState == CheckState.Unchecked) _alarmValue = _invertLogic ? _checkedValue : _unCheckedValue;
			if (box.CheckState == CheckState.Indeterminate) _alarmValue = _indeterminateValue;
			UpdateSourceWithAlarm();
		}
		#endregion
		#region Update Controls
		protected internal override void UpdateCtrlWithAlarm()
		{
			CheckBox box = (CheckBox)_ctrl;
			// The three checks are independent, so when two state values compare equal the last
			// match wins; a value matching none leaves the box unchanged.
			if (Compare(_currentValue,_invertLogic ? _unCheckedValue : _checkedValue) == 0)
				box.CheckState = CheckState.Checked;
			if (Compare(_currentValue, _invertLogic ? _checkedValue : _unCheckedValue) == 0)
				box.CheckState = CheckState.Unchecked;
			if (Compare(_currentValue, _indeterminateValue) == 0)
				box.CheckState = CheckState.Indeterminate;
		}
		#endregion
		#region Bond
		public static new EventHandler QuickBond(object ctrl, string property, object dataSource, string dataMember, bool invertLogic, object alarmValue)
		{
			UIBindingAlarm uiBond;
			if (property == string.Empty)
			{
				// With no property name, a CheckBox is bound on CheckState and its
				// CheckStateChanged handler is attached here, so null is returned.
				if (ctrl is CheckBox)
				{
					uiBond = new UIBindingAlarm(ctrl, "CheckState", dataSource, dataMember, alarmValue);
					uiBond.InvertLogic = invertLogic;
					((CheckBox)ctrl).CheckStateChanged += uiBond.Bind();
					return null;
				}
				else return UIBindingAlarm.QuickBond(ctrl, property, dataSource, dataMember, invertLogic, alarmValue);
			}
			else
			{
				// With an explicit property, nothing is attached; the caller must subscribe the
				// returned handler to the control's change event.
				uiBond = new UIBindingAlarm(ctrl, property, dataSource, dataMember, alarmValue);
				uiBond.InvertLogic = invertLogic;
				return uiBond.Bind();
			}
		}
		#endregion //Bond
		public object CheckedValue
		{
			get
			{
				return _checkedValue;
			}
			set
			{
				CheckSet(ref _checkedValue, value);
			}
		}
		public object IndeterminateValue
		{
			get
			{
				return _indeterminateValue;
			}
			set
			{
				CheckSet(ref _indeterminateValue, value);
			}
		}
		public object UncheckedValue
		{
			get
			{
				return _unCheckedValue;
			}
			set
			{
				CheckSet(ref _unCheckedValue, value);
			}
		}
	}
	#endregion //UIBindingCheckBox
}
