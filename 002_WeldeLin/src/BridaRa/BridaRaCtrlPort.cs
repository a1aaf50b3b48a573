using System.Drawing;
using Northwoods.Go;

namespace BridaRa
{
    /// <summary>
    /// BridaRaCtrlPort.
    /// </summary>
    public class BridaRaCtrlPort : Northwoods.Go.GoPort, IConnectivity
    {	
        // Find the module where this port belongs to
        // This must be any type, cause we don't know which kind
        // of module uses this class
        public BaseModule FindParentBaseModule()
        {
            BaseModule p = null;
            // Walks up the group chain one parent at a time until a BaseModule is reached, so the
            // port has to sit somewhere inside a BaseModule, however deeply nested.
            GoGroup temp = this.Parent;
            //Recurse til we find the module
            do
            {
                if (temp is BaseModule)
                {
                    p = temp as BaseModule;                    
                }
                else
                {
                    temp = temp.Parent;
                }
            }
            while (p==null);
            return p;
        }

        // Find the module on the other side of this link
        public BaseModule FindOppositeBaseModule()
        {
            BaseModule p = null;
            if (this.LinksCount > 0)
            {
                // Only the first link is looked at. CanLinkTo and CanLinkFrom refuse new links
                // once one exists, so normally it is the only one.
                IGoPort entry = (this.Links.First as IGoLink).GetOtherPort(this);
                // Returns null when there is no link or the link has no other port.
                if(entry != null)
                    p = (entry as IConnectivity).FindParentBaseModule();
            }
            return p;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="BridaRaCtrlPort"/> class.
        /// </summary>
        public BridaRaCtrlPort()
        {
            this.Resizable = false;
            this.Selectable = false;
            this.Brush = Brushes.Red;
            this.Pen = Pens.Red;
        }

        /// <summary>
        /// The port is square, _size on each side.
        /// </summary>
        public BridaRaCtrlPort(int _size)
        {
            this.Resizable = false;
            this.Selectable = false;
            this.Size = new Size(_size,_size);
            this.Brush = Brushes.Red;
            this.Pen = Pens.Red;
        }

        // Check for a valid link.
        // From the port we have to hop to the module as a whole
        // this is because we need to find the processor so that
        // we can ask the processor about pin compatibility
        public override bool IsValidLink(IGoPort toPort)
        {
            bool ok = false;
            // Only a BridaRaOutPort can be a target; every other port type is refused. The owning
            // module's processor decides, and ProcBase itself answers false.
            if (toPort is BridaRaOutPort)
            {
                ok = FindParentBaseModule().processor != null && FindParentBaseModule().processor.ArePinsCompatible(this, toPort as BridaRaOutPort);
            }
            return ok;
        }

        public override bool CanLinkTo()
        {
            // A control port takes one link at most, in either direction.
            if (this.LinksCount>0)
                return false;
            else
                return base.CanLinkTo();
        }

        public override bool CanLinkFrom()
        {
            if (this.LinksCount > 0)
                return false;
            else
                return base.CanLinkFrom();
        }

        /// <summary>
        /// Links always leave and enter at 90 degrees, whatever the link.
        /// </summary>
        public override float GetFromLinkDir(IGoLink link)
        {
            return 90;
        }

        public override float GetToLinkDir(IGoLink link)
        {
            return 90;
        }

        public override System.Drawing.PointF GetFromLinkPoint(IGoLink link)
        {
            // The start point is offset 2 right and 3 down from the port's location. For example,
            // a port at (100,50) starts links at (102,53).
            PointF p = this.Location;
            return new PointF(p.X + 2, this.Location.Y + 3);
        }

        public override System.Drawing.PointF GetToLinkPoint(IGoLink link)
        {
            PointF p = this.Location;
            // The end point is centred horizontally. For example, a port at (100,50) with width 8
            // ends links at (104,53).
            return new PointF(p.X + this.Width / 2, this.Location.Y + 3);
        }
    }
}
