using System;
using Analog.FixInt;

namespace Analog.BaseLib.IC
{
	/// <summary>
	/// The address map of a chip; the generated SpecMap declares one MemoryField per register.
	/// </summary>
	[Serializable]
	public class SigmaSpiSpecMap
	{
		public SigmaSpiSpecMap()
		{
		}
	}

	/// <summary>
	/// The base of the generated register class of a chip.
	/// </summary>
	[Serializable]
	public class SigmaRegisters : RegisterGroup
	{
		protected object _owner ;
		protected SigmaSpiSpecMap _spiMap ;

		public SigmaRegisters()
		{
		}

		public SigmaRegisters( object owner, string name )
			: base( name )
		{
			_owner = owner ;
		}
	}
}
