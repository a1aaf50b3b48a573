/*
 * Small direction, end-shape and tick-side enums for custom controls; several overlap in members
 * but remain distinct types with no conversion between them.
 */
namespace WeldeLin
{
    public enum ArrowDirection
    {
        Up,
        Down
    }

    public enum Directions
    {
        updown,
        leftright
    }

    public enum direction
    {
        up,
        down,
        left,
        right
    }

    /// <summary>
    /// Same members as Directions, but only the letter case differs, and values still need an
    /// explicit cast between them.
    /// </summary>
    public enum directions
    {
        updown,
        leftright
    }

    public enum endmode
    {
        plain,
        round
    }

    public enum mode
    {
        upright,
        downright,
        upleft,
        downleft,
        upjoin,
        downjoin
    }

    public enum ticks2
    {
        left,
        right
    }
}
