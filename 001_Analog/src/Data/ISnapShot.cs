namespace Analog.Data
{
	/// <summary>
	/// Summary description for ISnapShot.
	/// </summary>
	public interface ISnapShot
	{
		/// <summary>
		/// The snapshot is an opaque object that is only meant to be handed back to SetToSnapShot.
		/// </summary>
		object GetSnapShot();

		void SetToSnapShot(object snapShot);
	}
}
