using System;
using System.Collections;
using System.Collections.Generic;

namespace Analog.FixInt
{
	public interface IRegisterGroup : IEnumerable
	{
		string Name { get ; }
		void Add( Register reg ) ;
	}

	/// <summary>
	/// A named list of registers.
	/// </summary>
	[Serializable]
	public class RegisterGroup : IRegisterGroup, IEnumerable<Register>
	{
		protected string _name ;
		protected List<Register> _registers = new List<Register>() ;

		public RegisterGroup()
		{
		}

		public RegisterGroup( string name )
		{
			_name = name ;
		}

		public string Name { get { return _name ; } }

		public void Add( Register reg )
		{
			_registers.Add( reg ) ;
		}

		public IEnumerator<Register> GetEnumerator()
		{
			return _registers.GetEnumerator() ;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _registers.GetEnumerator() ;
		}
	}

	/// <summary>
	/// A group that only collects registers, without owning them.
	/// </summary>
	[Serializable]
	public class RegisterLooseGroup : RegisterGroup
	{
		public RegisterLooseGroup( string name )
			: base( name )
		{
		}
	}
}
