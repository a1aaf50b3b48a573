using System;

namespace Analog.Data
{
	/// <summary>
	/// An inclusive range of integers, such as the bit positions [Max:Min] of a field.
	/// </summary>
	[Serializable]
	public struct RangeInt32
	{
		public int Min ;
		public int Max ;

		public RangeInt32( int min, int max )
		{
			Min = min ;
			Max = max ;
		}
	}
}
