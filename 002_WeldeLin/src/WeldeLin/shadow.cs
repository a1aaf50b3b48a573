using System.Drawing.Drawing2D;

namespace WeldeLin
{
    /// <summary>
    /// Defines shape and bahavior of shadow for push button
    /// </summary>
    public enum shadow	
    {	
		/// <summary>
		/// Raised is the first member, so it is the default.
		/// </summary>
		Raised, 
		Indent 
    };
}
