namespace Analog.BaseLib.IC
{
	/// <summary>
	/// Summary description for PriorityLevel.
	/// </summary>
	public enum PriorityLevel: int
	{
		High   = 0, 
		Medium = 1,
		Low = 2
	}
}
