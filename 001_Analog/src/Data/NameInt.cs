using System;

namespace Analog.Data
{
	/// <summary>
	/// A named integer: one entry of a list field, shown by its name.
	/// </summary>
	[Serializable]
	public class NameInt
	{
		public string Name ;
		public int Value ;

		public NameInt( string name, int value )
		{
			Name = name ;
			Value = value ;
		}

		public override string ToString()
		{
			return Name ;
		}
	}
}
