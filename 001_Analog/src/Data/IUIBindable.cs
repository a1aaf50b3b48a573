/*
 * Contract for binding controls to a data item. Each Bind variant returns an EventHandler, and
 * Unbind and SuspendBind act on a list of controls.
 */
using System;
using System.Collections;

namespace Analog.Data
{
	public interface IUIBindable
	{
		CollectionBase GetBonds();
		void SuspendBind(bool sourceUpdate, bool ctrlUpdate, params object[] ctrls);
		void Unbind(params object[] ctrls);
        EventHandler Bind(object ctrl, string property);
        EventHandler Bind(object ctrl, string property, string dataSourceProperty, bool invertLogic, params object[] alarmValues);
        EventHandler BindData(object ctrl, string property, bool invertLogic, params object[] alarmValues);
        EventHandler BindPreset(object ctrl, string property);
        EventHandler BindDataString(object ctrl, string format);
	}
}
