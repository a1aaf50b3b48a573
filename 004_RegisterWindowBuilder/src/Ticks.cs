
namespace RegisterWindowBuilder
{
    /// <summary>
    /// These are the three tick modes.
    /// </summary>
    public enum ticks
    {
        linear,
        arbitrary,
        both
    };
    public enum ticks2
    {
        left,
        right
    }




}
