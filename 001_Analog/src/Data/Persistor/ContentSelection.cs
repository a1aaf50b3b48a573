namespace Analog.Data.Persistor
{
	/// <summary>
	/// Summary description for FormatContent.
	/// </summary>
	public enum ContentSelection: int
	{
		
		/// <summary>
		/// Chooses what gets written: whole items, names with values, names only, or values only.
		/// </summary>
		UIData         = 0, 
		HirachyNameValues  = 1, 
		HirachyName        = 2, 
		NameValues         = 3, 
		Values             = 4,
		Custom             = 5
	}
}
