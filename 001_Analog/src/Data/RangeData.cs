using System;

namespace Analog.Data
{
	/// <summary>
	/// The allowed range of a data item.
	/// </summary>
	[Serializable]
	public class RangeData
	{
		public object Min ;
		public object Max ;

		public RangeData( object min, object max )
		{
			Min = min ;
			Max = max ;
		}
	}
}
