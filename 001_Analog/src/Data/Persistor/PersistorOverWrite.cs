/*
 * Persistence choice between AutoIncrement, which is zero, and Overwrite.
 */
namespace Analog.Data.Persistor
{
	public enum PersistorOverWrite: int
	{
		AutoIncrement = 0,
		Overwrite
	}
}
