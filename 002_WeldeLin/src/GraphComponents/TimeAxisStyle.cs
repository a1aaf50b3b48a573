namespace GraphComponents
{
    #region public enum TimeAxisStyle
    /// <summary>
    /// Styles of <c>TimeAxis</c>
    /// </summary>
    public enum TimeAxisStyle
    {
        /// <summary>
        /// Time axis in milliseconds
        /// </summary>
        Millisecond,
        /// <summary>
        /// Time axis in milliseconds with unit displayed on last tick
        /// </summary>
        MillisecondWithUnitDisplay,
        /// <summary>
        /// Time axis in seconds
        /// </summary>
        Second,
        /// <summary>
        /// Time axis in seconds with unit displayed on last tick
        /// </summary>
        SecondWithUnitDisplay,
        /// <summary>
        /// Smart time axis with dynamically changed units
        /// </summary>
        Smart,
    }
    #endregion public enum TimeAxisStyle
}
