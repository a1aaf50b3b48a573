namespace Analog.BaseLib.IC
{
	/// <summary>
	/// Summary description for PriorityLevel.
	/// </summary>
	public enum PriorityLevel: int
	{
		// Summary:
		//     High.
		High   = 0, 

		// Summary:
		//     Normal.
		Medium = 1,
		// Summary:
		//     Low.
		Low = 2
	}
}
