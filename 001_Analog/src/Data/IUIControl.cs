/*
 * Contract for controls whose updates can be suspended through one flag.
 */
namespace Analog.Data
{
	public interface IUIControl
	{
		void SuspendUpdate(bool bSuspend);
	}
}
