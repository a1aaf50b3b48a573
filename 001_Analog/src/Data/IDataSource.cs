/*
 * Contract for a named, comparable data value. It has a range, a preset, freeze and event
 * suspension flags, and a PerformChange method, and it raises DataChanged and DataReleased.
 */
using System;

namespace Analog.Data
{
	
	public interface IDataSource : IComparable
	{
        bool PerformChange(object val, bool force, bool release);

        int CompareToData(object y);
		
        string Name{ get;}
		
		object Data{get; set;}

        bool ReleaseOnChange { get; set; }

		RangeData Range{get; set;}
		
		object PresetValue{get; set;}
		
		bool  Preset{get; set;}

        bool Freeze { get; set; }

        bool SuspendEvents { get; set; }

        bool UnSuspendEvents { set ; }

		Type GridControl{ get; }

		event EventHandler DataChanged; 

		event EventHandler DataReleased;		
	}
}
