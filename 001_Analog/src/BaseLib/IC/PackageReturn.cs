using System;

namespace Analog.BaseLib.IC
{
	/// <summary>
	/// The answer to a read request: the bytes read back from the device.
	/// </summary>
	[Serializable]
	public class PackageReturn
	{
		public Package pack ;
		public byte[] ReturnBytes ;

		public PackageReturn( Package pack_, byte[] returnBytes_ )
		{
			pack = pack_ ;
			ReturnBytes = returnBytes_ ;
		}
	}
}
