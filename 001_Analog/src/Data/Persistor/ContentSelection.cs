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
		UIData         = (int) 0, 
		HirachyNameValues  = (int) 1, 
		HirachyName        = (int) 2, 
		NameValues         = (int) 3, 
		Values             = (int) 4,
		Custom             = (int) 5
	}
}
