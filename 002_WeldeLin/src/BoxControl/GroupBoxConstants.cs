/*
 * Shared limits for the group box control: a 90-degree sweep and minimum control size.
 */
namespace BoxControl
{
    public static class GroupBoxConstants
    {
        public const int SweepAngle = 90;
        public const int MinControlHeight = 32;
        public const int MinControlWidth = 96;
    }
}
