/*
 * Packing modes, with Default at -1 and the named modes numbered 0 to 3.
 */
namespace Analog.BaseLib.IC
{
	public enum PackMode: int
	{

		 Default      = -1,
		 MemWrite     = 0,
		 Safeload     = 1,
		 Custom       = 2,
		 NonModulo    = 3
		 		
	}
	
}
