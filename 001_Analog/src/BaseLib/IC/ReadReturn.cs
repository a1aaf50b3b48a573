/*
 * Callback that takes an array of Package objects and returns a bool.
 */
namespace Analog.BaseLib.IC
{
	public delegate bool ReadReturn(Package[] packs);
}
