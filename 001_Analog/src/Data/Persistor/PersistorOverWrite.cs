namespace Analog.Data.Persistor
{
	public enum PersistorOverWrite: int
	{
		/// <summary>
		/// AutoIncrement is 0, so it is the default value.
		/// </summary>
		AutoIncrement = (int)0,
		Overwrite
	}
}
