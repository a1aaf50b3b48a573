/*
 * Communication status values, None through Error, numbered 0 to 3.
 */
namespace Analog.BaseLib.IC
{
	public enum ComStatus: int
	{

		None = 0, 
		ToBeSend = 1,
		Sent = 2,
		Error = 3
	}
}
