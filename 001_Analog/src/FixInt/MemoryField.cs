using System;

namespace Analog.FixInt
{
	/// <summary>
	/// The device addresses a register occupies, one byte per address, and whether it can be
	/// written and read.
	/// </summary>
	[Serializable]
	public class MemoryField
	{
		public readonly uint Start ;
		public readonly uint Size ;
		public readonly string Alias ;
		private readonly int _write ;
		private readonly int _read ;

		public MemoryField( int start, int stop, int write, int read, string alias )
		{
			Start = (uint)start ;
			Size = (uint)( stop - start + 1 ) ;
			_write = write ;
			_read = read ;
			Alias = alias ;
		}

		/// <summary>
		/// The number of bytes a write sends, 0 when the field is read only.
		/// </summary>
		public int BytesWrite
		{
			get { return _write == 0 ? 0 : (int)Size ; }
		}
	}
}
