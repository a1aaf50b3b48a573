using System;
using System.Windows.Forms;

namespace Analog.Data.UI
{
	/// <summary>
	/// Summary description for ComboName.
	/// Utilisation du Name et non du ToString ou du format
	/// </summary>
	public class UIBindingComboName : UIBindingFormat
	{
		protected internal bool valOnly;
		/// <summary>
		/// The valueOnly argument is accepted but never stored here; valOnly keeps its default of
		/// false.
		/// </summary>
		public UIBindingComboName(ComboBox comboBox, object dataSource, object[] display, string dataMember, string format, bool valueOnly) :
			base(comboBox, "Text", dataSource, dataMember, format)
		{
			//Chaque display non null sera un item de la liste
			if (display != null) DisplayListChange(comboBox, display, format);
		}
		#region DisplayListChange
		/// <summary>
		/// Items are rebuilt from scratch and null entries are skipped, so the item count can be
		/// lower than displayList.Length.
		/// </summary>
		public void DisplayListChange(ComboBox comboBox, object[] displayList, string format)
		{
			comboBox.Items.Clear();
			foreach (object o in displayList)
			{
				if (o != null)
				{
					// Only with format "T" does a NameInt show its Name; every other value, and a
					// NameInt under any other format, shows its ToString() text.
					if ((o is NameInt) && (format == "T"))
					{
						comboBox.Items.Add(((NameInt)o).Name);
					}
					else comboBox.Items.Add(o.ToString());
				}
			}
		}
		#endregion
		#region UpdatePilot
		internal override void ClearEvents()
		{
			base.ClearEvents();
		}
		#endregion
		#region Bond
		/// <summary>
		/// Effectue la liaison de dataSource et du form dont on envoi l'evenement CurrentChanging si ce dernier est non null
		/// </summary>
		/// <param name="ctrl"></param>
		/// <param name="property"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		public static EventHandler QuickBond(object ctrl, string property, object dataSource, object[] display, string dataMember, string format, bool valueOnly)
		{
			UIBindingFormat uiBond;
			UIBindingComboName uiBondCombo;
			// An empty property means the ComboBox case: binding is wired to TextChanged here and
			// null is returned, so the caller has no handler to attach.
			if (property == string.Empty)
			{
				if (ctrl is ComboBox)
				{
					//Le UIBond Correspondant a ce cas est True par defaut
					uiBondCombo = new UIBindingComboName((ComboBox)ctrl, dataSource, display, dataMember, format, valueOnly);
					((ComboBox)ctrl).TextChanged += uiBondCombo.Bind();
				}
				else throw new Exception("Control : " + ctrl.ToString() + " is not a comboBox ");
				return null;
			}
			else
			{
				// A non-empty property skips the item list and the ComboName behaviour entirely
				// and returns the handler for the caller to attach.
				uiBond = new UIBindingFormat(ctrl, property, dataSource, dataMember, format);
				return uiBond.Bind();
			}
		}
		#endregion //Bond
	}
}
