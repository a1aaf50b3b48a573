namespace Analog.Data.Persistor
{
	/// <summary>
	/// Summary description for HistoryName.
	/// </summary>
	public enum HistoryName: int
	{
		Short = 0,
		Long
	}
}
