/*
 * Describes a type through reflection and reads or writes its writable public properties and
 * public instance fields by index on any object of that type. The indexed member list is built the
 * first time Count is read, and then kept. SetValue reads Count itself, but GetValue indexes the
 * list directly, so Count or SetValue must run before it. Clone reuses the same descriptor when
 * the new source has the same type. BondEventArgs passes a UIBinding's control, name, data source
 * and menu and tip flags to event handlers.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
namespace Analog.Data.UI
{
	/// <summary>
	/// Stocke des info sur le Type qu'il décrit 
	/// </summary>
	public class UITypeDescriptor
	{
		#region Fields
		private int _count;
		private Type _innerType;

		private MemberInfo[] _infolist;
		#endregion

		private int[] readOrder;
		private int readCount = 0;//Utilisé dans le Set
		#region Constructors
		public UITypeDescriptor(object inner)
		{
			// Accepts either a Type or an instance; an instance is described by its runtime type,
			// so passing "abc" or typeof(string) both describe System.String.
			_innerType = inner is Type ? (Type)inner : inner.GetType();
		}
		#endregion
		#region Methodes
		#region Clone
		public UITypeDescriptor Clone(object newSource)
		{
			Type t;
			// A null source or one of the same type returns this descriptor, sharing its member
			// list; another type gets a new descriptor that builds its list lazily.
			if (newSource == null) return this;
			else t = newSource is Type ? (Type)newSource : newSource.GetType();
			if (_innerType == t) return this;
			else return new UITypeDescriptor(t);
		}

		#endregion

		#region Selection des fields et properties public suseptible d'etre modifies
		protected virtual void Select()
		{
			PropertyInfo[] lProps = _innerType.GetProperties();
			FieldInfo[] lFields = _innerType.GetFields();
			// Sized for every public property and field, but only the first _count slots are
			// filled because read-only properties and static fields are skipped.
			_infolist = new MemberInfo[lProps.Length + lFields.Length];
			_count = 0;
			foreach (PropertyInfo p in lProps)
				if (p.CanWrite) _infolist[_count++] = p;
			foreach (FieldInfo f in lFields)
				if (f.IsPublic & !f.IsStatic) _infolist[_count++] = f;
		}
		/// <summary>
		/// Fournit le champ correspondant au numero i
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public object GetValue(int i, object source, out string memberName)
		{
			// Index i must be below Count; slots past _count are null.
			MemberInfo m = _infolist[i];
			memberName = m.Name;
			if (m is PropertyInfo) return ((PropertyInfo)m).GetValue(source, null);
			else return ((FieldInfo)m).GetValue(source);
		}
		public bool SetNextValue(object destination, object val)
		{
			return true;
		}
		public string GetName(int i)
		{
			return "";
		}
		public bool SetValue(int i, object destination, object val)
		{
			if (readOrder == null)
			{
				// Reading Count here also runs Select on first use, so _infolist exists before it
				// is indexed below.
				readOrder = new int[Count];
			}
			MemberInfo m = _infolist[i];
			try
			{
				if (m is PropertyInfo) ((PropertyInfo)m).SetValue(destination, val, null);
				else ((FieldInfo)m).SetValue(destination, val);
				readCount++;
				return true;
			}
			catch
			{
				// Any exception from the reflected setter, such as a value of the wrong type, is
				// reported as false rather than thrown.
				return false;
			}
		}
		#endregion //Selection des fields et properties public suseptible d'etre modidies

		#endregion
		#region Properties
		public Type InnerType
		{
			get
			{
				return _innerType;
			}
		}

		public int Count
		{
			get
			{
				if (_infolist == null) Select();

				return this._count;
			}
		}

		#endregion
		#region overrides
		public override bool Equals(object obj)
		{
			return _innerType.Equals(obj);
		}// Equals(object)
		public override string ToString()
		{
			return _innerType.ToString();
		}
		#endregion
	}
	#region BondEvent
	public class BondEventArgs : EventArgs
	{
		protected UIBinding bond;
		public BondEventArgs(UIBinding bond)
		{
			this.bond = bond;
		}
		public object ctrl
		{
			get
			{
				return bond.Ctrl;
			}
		}
		public bool Menu
		{
			get { return bond.Menu; }
		}
		public bool Tips
		{
			get { return bond.Tips; }
		}
		public string Name
		{
			get { return bond.Name; }
		}
		public object DataSource
		{
			get {
				return bond.DataSource;
			}
		}
	}
	#endregion
}
