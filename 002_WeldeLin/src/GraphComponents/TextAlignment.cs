using implTextAlignment = GraphComponents.TextAlignment;

namespace GraphComponents
{
    #region public enum TextAlignment
    /// <summary>
    /// Determines text alignment of control's grids which are aligned to the left edge or top 
    /// of the control (depending on a control's orientation).  
    /// Applies to GridPositionMajor.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// text is positioned according to the edge of the control, i.e. bar background
        /// </summary>
        AbsoluteCenter,
        /// <summary>
        /// text is positioned to the center of bar value
        /// </summary>
        BarValueCenter,
        /// <summary>
        /// "intelligent" text positioning where text is positioned depending on type
        /// of value which is displayed by label, i.e. if value text is too long 
        /// there is a chance that this text will overlaps with bar front (and won't be 
        /// displayed properly), so text position switches between center of edge to control
        /// and center of beginning of bar value for control's grid that are positioned major 
        /// and aligned to the "edge" of the control.
        /// </summary>
        Smart,
        /// <summary>
        /// text is not displayed for control's grid - analogy to CtrlTickDisplayType.NoLabel
        /// </summary>
        None
    };
    #endregion public enum TextAlignment
}
