/*
 * Contract for a named group that holds IUIData items and nested groups. It offers indexers by
 * position, name or name path, a count and a flat count, a flat listing, and add, remove and
 * rename methods. It raises NotifyParents, DataChanged and DataReleased events.
 */
using System;
using System.Collections;

namespace Analog.Data
{
	/// <summary>
	/// Summary description for IUI.
	/// </summary>
	public interface IUIGroup
	{
		object MainControl{ set; get;}
		
		object Owner{ set; get; }
		
		ICollection GetItems();

        //no new stuff inside the Getname method
		string GetName();
        string Name { get; }
		
		string Caption{ get; set; }

		bool Preset{ get; set;}

        bool  Freeze{get; set; }

		bool SuspendEvents{ get; set; }

		bool SuspendChildEvents { get; set; }

		int Count{ get; }
		
		int FlatCount{ get; }

		object this[int index]{get ;} 
		
		object this[string name]{get;} 

		object this[params string[] names]{get;}

        bool PerformChange(bool onChild, bool force, bool release);

		bool ChangeName(bool autoName, string name);
		
		bool Add (Object ui);
		
		void RemoveAt(int index);
		
		void Remove(IUIData ui);

		void Remove(IUIGroup ui);

		int IndexOf(object val);

		IUIData[] GetFlatList();

		IUIGroup AddUIGroup(string uiName);

		IUIData AddUIData(bool autoName, string uiName, object initvalue);
        
		string GetLocalName(object node);

		string GetGlobalName();
		
		void Clear();

		event ListEventHandler NotifyParents;

		event EventHandler DataReleased;

		event EventHandler DataChanged;
	}

    /// <summary>
    /// Signature of the NotifyParents event, which passes a ListEventArgs.
    /// </summary>
    public delegate void ListEventHandler(object sender, ListEventArgs listArgs);
}
