
namespace RegisterWindowBuilder
{
    /// <summary>
    /// These are the two tick modes.
    /// </summary>
    public enum ticks
    {
        linear,
        arbitrary
    };
    public enum ticks2
    {
        left,
        right
    }




}
