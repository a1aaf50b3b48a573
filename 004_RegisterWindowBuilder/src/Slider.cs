/*
 * Implements a vertical slider control whose knob carries two values: dragging the knob's center
 * up or down sets an integer YPosition from 0 to Resolution, which maps linearly onto Value
 * between MinimumY and MaximumY, while holding the mouse on its side lobes starts a timer that
 * steps XPosition with a step that grows as the pointer moves away from the knob. UpdateParams
 * builds the geometry, hit regions, knob bitmaps and cached background from the current size, and
 * myslider_Paint composites them with tick marks. Mouse handlers switch between hover, drag and
 * edit states through shared flags. Text boxes let the user type XPosition and, after clicking the
 * range labels, a new MinimumY or MaximumY. SuspendUpdate holds back value mapping and every
 * change event until it is released, then replays them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using WeldeLin;
using System.ComponentModel.Design;

namespace RegisterWindowBuilder
{
	/// <summary>
	/// Vertical slider user control; the knob position is the Y value and the horizontal
	/// timer-driven steps are the X value shown in textbox1.
	/// </summary>
	[Category("RequiresMouseEvents")]
	public class Slider : System.Windows.Forms.UserControl, Analog.Data.IUIControl
	{
		#region Members
        /// <summary>
        /// Bevel colors for the track: dark on the left and top edges, light on the right and
        /// bottom.
        /// </summary>
        private Color colorShadowLight = Color.FromKnownColor(KnownColor.ControlLightLight);
        private Color colorShadowDark = Color.FromKnownColor(KnownColor.ControlDarkDark);

		/// <summary>
		/// Backing store for XPosition and InitialXValue, kept between minimumfreq and maximumfreq
		/// by their setters.
		/// </summary>
		private double centerfreq = 1000;
		private double increment = 1;
		private double minimumfreq = 20;
		private double maximumfreq = 20000;
		/// <summary>
		/// Span of the Y range, kept equal to maximum - minimum by the MinimumY and MaximumY
		/// setters; Value divides by it and PaintTicks steps major ticks across it.
		/// </summary>
		protected double scale = 100;
		/// <summary>
		/// Number of discrete knob positions; YPosition runs from 0 (bottom, MinimumY) to
		/// resolution (top, MaximumY).
		/// </summary>
		private int resolution = 100;
		private double maximum=100;

		private bool canedit = true;
		private bool caneditmin = true;
		private bool caneditmax = true;
		private bool caneditres = true;

		private double tickinterval = 10;
		private int minortickfreq = 1;

		/// <summary>
		/// Pixel padding above the track (toppad) and between the track's bottom end and the
		/// control's bottom edge (btmpad); textbox1 sits in that bottom band.
		/// </summary>
		protected int toppad = 5;
		protected int btmpad = 26;

		/// <summary>
		/// Limits that typed range edits are held to: ValidateMaximum caps at maxmax and
		/// ValidateMinimum floors at minmin.
		/// </summary>
		private double maxmax = 100;
		private double minmin = -100;


		#endregion

		#region Constructors
		public Slider()
		{
			// InitializeComponent must run first: it sets the size that SetPoints and UpdateParams
			// read.
			InitializeComponent();

			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);  //This is what makes the control fully transparent and fixed the paint problem.
            

			// textbox1 shows XPosition and accepts a typed value on Enter or when it loses focus.
			textbox1 = new TextBox();
			textbox1.Size = new Size(34,18);
			textbox1.BorderStyle=BorderStyle.FixedSingle;
			textbox1.BackColor=SystemColors.Info;
			textbox1.TextAlign=HorizontalAlignment.Center;
			textbox1.LostFocus += new EventHandler(textbox1_LostFocus);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {textbox1});

			// Track corners are computed here so UpdateParams can read points[2] before its own
			// SetPoints call.
			points = new Point[4];
			SetPoints();
			sides = new GraphicsPath();
			center = new GraphicsPath();
			arrows = new System.Drawing.Drawing2D.GraphicsPath();
			everything = new System.Drawing.Drawing2D.GraphicsPath();
			arrowbrush = new SolidBrush(Color.White);
			SideRegion = new Region();
			CenterRegion = new Region();		
			points1 = new System.Drawing.PointF[6];
			points2 = new System.Drawing.PointF[6];
			
			textbox1.KeyDown += new KeyEventHandler(EnterTextBox);

			// mintext and maxtext stay hidden until the range labels are clicked; minregion and
			// maxregion are their click targets, rebuilt in UpdateParams to follow the boxes.
			mintext = new TextBox();
			mintext.AutoSize = false;
			mintext.BorderStyle=BorderStyle.None;
			mintext.Font = new Font (this.Font.FontFamily, 6.75f);
			mintext.Size = new Size (18,10);
			mintext.BackColor = Color.White;
			mintext.Location = new Point(20,20);
			mintext.Visible=false;
			minregion = new Region(mintext.Bounds);
			mintext.MouseLeave+=new EventHandler(mintext_MouseLeave);
			mintext.LostFocus+=new EventHandler(mintext_LostFocus);
			mintext.KeyDown+=new KeyEventHandler(mintext_KeyDown);
			this.Controls.Add(mintext);

			maxtext = new TextBox();
			maxtext.AutoSize=false;
			maxtext.BorderStyle=BorderStyle.None;
			maxtext.Font = new Font (this.Font.FontFamily,6.75f);
			maxtext.Size = new Size (18,10);
			maxtext.BackColor = Color.White;
			maxtext.Location = new Point(20,60);
			maxtext.Visible=false;
			maxregion = new Region(maxtext.Bounds);
			maxtext.MouseLeave+=new EventHandler(maxtext_MouseLeave);
			maxtext.LostFocus+=new EventHandler(maxtext_LostFocus);
			maxtext.KeyDown+=new KeyEventHandler(maxtext_KeyDown);
			this.Controls.Add(maxtext);

			// Builds all sizes, hit regions and bitmaps; the paint handler draws bitmaps that only
			// exist after this call.
			UpdateParams();

		}
		#endregion

		#region Properties
		public double XPosition
		{
			get{return centerfreq;}
			set{
                // Values at or past either limit are replaced by that limit, so XPosition never
                // leaves MinimumX..MaximumX.
                if (value <= MinimumX)  // the <= compare is so that the right boundary gets substituted if we are 2 close to the border!
                {value = MinimumX;}
                if (value >= MaximumX)  // the >= compare is so that the right boundary gets substituted if we are 2 close to the border!
				{value = MaximumX;}

                double oldval = centerfreq;
                centerfreq = value;
				// The text box is rewritten on every assignment, even when the value is unchanged,
				// which lets a failed parse restore the shown text.
				textbox1.Text = centerfreq.ToString();
                if (value != oldval){OnXValueChanged();}}
			}
		public double HorizontalIncrement
		{
			get{return increment;}
			set{increment=value;}
			}
		public double MinimumX
		{
			get{return minimumfreq;}
			set{minimumfreq = value;}
			}
		public double MaximumX
		{
			get{return maximumfreq;}
			set{maximumfreq = value;}
			}
		/// <summary>
		/// Sets the X value with the same clamping as XPosition but raises no XValueChanged event.
		/// </summary>
		public double InitialXValue
		{
			get{return centerfreq;}
			set{
				if (value < minimumfreq)
				{
					centerfreq = minimumfreq;
				}
				else if (value > maximumfreq)
				{
					centerfreq = maximumfreq;
				}
				else
				{centerfreq = value;}
				textbox1.Text = centerfreq.ToString();
				
			}
			}

		public int Resolution
		{
			get{return resolution;}
			set
			{
				// Only the event is raised here; the knob is not moved until YPosition or Value is
				// set again.
				if (value != resolution)
				{
					resolution = value;
					OnResolutionChanged();
				}
			}
			}

        private double minimum = 0;
		public double MinimumY
		{
			get{return minimum;}
			set
			{
			
				// mintext shows the value truncated to an integer; scale is refreshed before
				// Rescale so the tick spacing matches the new span.
				if (value !=minimum)
				{
					minimum = value;
					mintext.Text=((int)value).ToString();
					scale = maximum - minimum;
					OnMinChanged();
					Rescale();
					this.Invalidate();
				}
			}
			}

		public double MaximumY
		{
			get{return maximum;}
			set
			{
				if (value != maximum)
				{
					// A maximum above 20000 is ignored: the current maximum is kept and the update
					// below runs with it.
					if(value > 20e3)
					{
						value = maximum;
					}
					maximum = value;
					maxtext.Text = ((int)value).ToString();
					scale = maximum - minimum;
					OnMaxChanged();
					Rescale();
					this.Invalidate();
				}
			}
			}

        private double boostval = 0;
		public double Value
		{
			get{return boostval;}
			set
			{
                // The raw value is stored first so that SuspendUpdate(false) can map it later;
                // while suspended, no knob move happens.
                boostval = value;
                if (!_bSuspendUpdate) //we want to suspend the value processing until all the other functional properties are
                {                     //updated suppress data type validation
                    if (value < MinimumY) { value = MinimumY; }
                    if (value > MaximumY) { value = MaximumY; }
                    // Maps the value to a knob step; e.g. range 0..100 (scale 100), resolution 100
                    // and value 37.5 give (37.5 - 0) / 100 * 100 = 37.5, truncated to position 37.
                    YPosition = (int)((boostval - MinimumY) / scale * (double)resolution);
                }
			}
			}

        private int position = 0;
		public int YPosition
		{
			get{return position;}
			set
			{
				// Position is clamped to 0..resolution, so out-of-range drags stop at the ends.
				if (value < 0) {value = 0;}
				if (value > resolution){value = resolution;}
				int oldval = position;
			
				position = value;

                // pixperpos is also overwritten by PaintTicks with a different unit, so it is
                // recomputed here before use.
                pixperpos = (double)sheight / (double)resolution;
                
				decimal tpos = (decimal)pixperpos * (decimal)position;
				int tpos1 = (int)Math.Round(tpos, 0);
			
				// Knob top is measured up from the track bottom; with a 52x248 control sheight is
				// 202, so position 50 of 100 gives offset round(2.02 * 50) = 101 and the knob at
				// (8, 202 + 5 - 101) = (8, 106).
				MoveButtons(new PointF(this.Size.Width/2-18, this.sheight + toppad - tpos1 ));
				
				// Value is derived back from the integer position, so Value then reads the step's
				// value rather than the exact number that was assigned.
				if(value!= oldval){
                    boostval = (double)(MaximumY - MinimumY) / resolution * position + MinimumY;
					OnYValueChanged();
				}
			}
			
			}
		
		private bool freqlock = false;
		public bool FreqLock
		{
			get{return freqlock;}
			set{freqlock = value;}
			}

		public bool CanEdit
		{
			get{return canedit;}
			set{canedit = value;}
			}

		public bool CanEditMin
		{
			get{return caneditmin;}
			set{caneditmin = value;}
			}
		public bool CanEditMax
		{
			get{return caneditmax;}
			set{caneditmax = value;}
			}
		public bool CanEditRes
		{
			get{return caneditres;}
			set{caneditres = value;}
			}

		#endregion

		#region Events

		// YValueChanged event
		public event EventHandler YValueChanged;
		/// <summary>
		/// Each On*Changed method below raises its event only when a handler is attached and
		/// updates are not suspended.
		/// </summary>
		protected virtual void OnYValueChanged()
		{
			// Construct the event
			EventArgs e = new EventArgs();
			// Call the delegates
            if (YValueChanged != null && !(_bSuspendUpdate)) YValueChanged(this, e);
		}

		// XValueChanged event
		public event EventHandler XValueChanged;
		protected virtual void OnXValueChanged ()
		{
			EventArgs e = new EventArgs();
            if (XValueChanged != null && !(_bSuspendUpdate)) XValueChanged(this, e);
		}
		
		//MaxChanged event
		public event EventHandler MaxChanged;
		protected virtual void OnMaxChanged()
		{
			EventArgs e = new EventArgs();
            if (MaxChanged != null && !(_bSuspendUpdate)) MaxChanged(this, e);
		}

		//MinChanged event
		public event EventHandler MinChanged;
		protected virtual void OnMinChanged()
		{
			EventArgs e = new EventArgs();
            if (MinChanged != null && !(_bSuspendUpdate)) MinChanged(this, e);
		}

		//ResolutionChanged method
		public event EventHandler ResolutionChanged;
		protected virtual void OnResolutionChanged()
		{
			EventArgs e = new EventArgs();
            if (ResolutionChanged != null && !(_bSuspendUpdate)) ResolutionChanged(this, e);
		}

		#endregion

		#region Ticks
		/// <summary>
		/// both draws evenly spaced ticks derived from the range; arbitrary draws the
		/// caller-supplied MajorTickPositions and MinorTickPositions lists.
		/// </summary>
		private ticks tickstyle = ticks.both;
		public ticks TickStyle1
		{
			get{return tickstyle;}
			set{tickstyle = value; this.Invalidate();}
			}
		/// <summary>
		/// Chooses the side of the track where ticks and labels are drawn.
		/// </summary>
		private ticks2 tickstyle2 = ticks2.left;
		public ticks2 TickStyle2
		{
			get{return tickstyle2;}
			set{tickstyle2 = value; this.Invalidate();}
			}

		private bool majorticks;
		public bool MajorTicks
		{
			get{return majorticks;}
			set{majorticks = value; this.Invalidate();}
			}

		private bool minorticks = false;
		public bool MinorTicks
		{
			get{return minorticks;}
			set{minorticks = value; this.Invalidate();}
			}

		private bool showlabels;
		public bool ShowLabels
		{
			get{return showlabels;}
			set{showlabels = value; this.Invalidate();}
			}

		public double MajorTickFrequency
		{
			get{return tickinterval;}
			set{tickinterval = value; this.Invalidate();}
			}

		public int MinorTickDivisions
		{
			get{return minortickfreq;}
			set{minortickfreq = value; this.Invalidate();}
			}

		/// <summary>
		/// In arbitrary mode each entry is unboxed as double and read as a fraction of the track
		/// length; MajorTickValues must supply the label at the same index.
		/// </summary>
		System.Collections.ArrayList tickposarray;
		public ArrayList MajorTickPositions
		{
			get{return tickposarray;}
			set{tickposarray = value;}
			}

		System.Collections.ArrayList tickposvalue;
		public ArrayList MajorTickValues
		{
			get{return tickposvalue;}
			set{tickposvalue = value;}
			}

		System.Collections.ArrayList minortickpos;
		public ArrayList MinorTickPositions
		{
			get{return minortickpos;}
			set{minortickpos = value;}
			}
		#endregion

		/// <summary>
		/// Gradient brushes for the side lobes and the center of the knob, created and disposed per
		/// call in MakeBitmap.
		/// </summary>
		protected System.Drawing.Drawing2D.LinearGradientBrush slgb;
		protected System.Drawing.Drawing2D.LinearGradientBrush clgb;
		/// <summary>
		/// Hit-test shapes for the knob: centerregion starts a vertical drag, sideregion (the lobes
		/// minus the center) starts horizontal stepping.
		/// </summary>
		protected System.Drawing.Drawing2D.GraphicsPath sides;
		Region sideregion;
		protected System.Drawing.Drawing2D.GraphicsPath arrows;
		protected System.Drawing.Drawing2D.GraphicsPath center;
		Region centerregion;
		protected System.Drawing.Drawing2D.GraphicsPath everything;
		Region all;



		Brush arrowbrush;

		public Region SideRegion{get{return sideregion;} set{sideregion = value;}}
		public Region CenterRegion{get{return centerregion;} set{centerregion = value;}}
		public Region All{get{return all;} set{all = value;}}
		public Brush ArrowBrush{get {return arrowbrush;} set{arrowbrush = value;}}
		
		/// <summary>
		/// Top-left corner of the knob bitmap; the paint handler draws the knob here and mouse-down
		/// offsets are taken from it.
		/// </summary>
		public PointF TPos;


		/// <summary>
		/// Six-point outlines of the right-hand (points1) and left-hand (points2) arrows drawn on
		/// the knob.
		/// </summary>
		protected PointF[] points1;
		protected PointF[] points2;
		/// <summary>
		/// Scale factors applied to the knob's design coordinates to produce pixel sizes.
		/// </summary>
		protected float xblock;
		protected float yblock;
		protected Point clickpoint;

		protected bool plusminus;
		protected int range;
		
		/// <summary>
		/// Knob center used as the origin for measuring how far the pointer has moved sideways
		/// during horizontal stepping.
		/// </summary>
		protected Point hrznhitpoint;
		/// <summary>
		/// Set by horizontal_MouseUp to end the message loop in horizontal_MouseDown.
		/// </summary>
		protected bool exitflag1 = false;
		public TextBox textbox1;		

		/// <summary>
		/// Signed sideways pointer distance from hrznhitpoint; its sign sets the step direction and
		/// its size the step in TimerEventProcessor1.
		/// </summary>
		protected int xdist;

		
		/// <summary>
		/// centerclicked and sidesclicked mark an active drag; overcenter and oversides mark hover
		/// and pick the highlighted knob bitmap.
		/// </summary>
		protected bool centerclicked;
		protected bool sidesclicked;
		protected bool overcenter;
		protected bool oversides;




		/// <summary>
		/// Knob images b1 (normal), b2 (center highlighted), b3 (sides highlighted), b4 (lime
		/// arrows while stepping), plus the cached track background.
		/// </summary>
		protected Bitmap b1, b2, b3, b4, BackGround;
		
		protected double pixperpos;
		/// <summary>
		/// Pixel travel of the knob from its lowest to its highest position.
		/// </summary>
		protected int sheight;

		public System.Windows.Forms.TextBox mintext;
		public System.Windows.Forms.TextBox maxtext;
		protected System.Drawing.Region maxregion;
		protected System.Drawing.Region minregion;
		protected System.Drawing.Point hitpoint;
		protected System.Drawing.Point[] points;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// A single timer shared by every Slider instance, used to repeat horizontal steps.
		/// </summary>
		private static System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );	
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "MySlider";
			this.Size = new System.Drawing.Size(104, 248);
			this.Resize += new System.EventHandler(this.myslider_Resize);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myslider_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.myslider_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myslider_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myslider_MouseDown);

		}		



		#endregion

		protected virtual void myslider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Offset of the click inside the knob, so dragging keeps the same grab point
				// instead of snapping the knob's top to the pointer.
				hitpoint = new Point(e.X-(int)TPos.X, e.Y-(int)TPos.Y); // where exactly we hit the shaft
				// Hit tests run in a fixed order: knob center, side lobes, minimum label, maximum
				// label; the first match wins.
				if (CenterRegion.IsVisible(e.X, e.Y))
				{
					centerclicked = true;  // if we hit the center slider, do the vertical drag
					this.Invalidate();
					this.Focus();

				}
                else if (SideRegion.IsVisible(e.X, e.Y))
				{  
					// With FreqLock on, the lobes behave like the center and start a vertical drag
					// instead of X stepping.
					if ( FreqLock )  //if the center is locked, just jump to the location of the mouse click
					{
						centerclicked = true;
						this.Invalidate();
						
					}
					else
					{
						sidesclicked = true;
						this.Invalidate();
						// This call does not return until mouse-up, because horizontal_MouseDown
						// pumps messages in a loop.
						horizontal_MouseDown(sender, e);
					}
					this.Focus();
				}
                else if (minregion.IsVisible(e.X, e.Y))
                {
                    // Clicking a range label opens its edit box only when both the general and the
                    // specific edit flags are set.
                    if (CanEditMin & CanEdit)
                    {
                        mintext.Text = minimum.ToString();
                        mintext.Visible = true;
                        mintext.Focus();
                    }
                }
				else if (maxregion.IsVisible(e.X, e.Y))
				{
					if (CanEditMax & CanEdit)
					{
						maxtext.Text = maximum.ToString();
						maxtext.Visible = true;
						maxtext.Focus();
					}
				}
                else
                {
                    this.Focus();
                }
								
			}
			if(e.Button == MouseButtons.Right)
			{
                // A right click opens a SliderSettings window at the cursor, independent of the
                // left-button handling.
                SliderSettings settings = new SliderSettings();
                settings.DesktopLocation = new Point(Cursor.Position.X, Cursor.Position.Y);
                settings.Show();
			}
			
			
		}
		protected virtual void myslider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			centerclicked = false;
			sidesclicked = false;
			overcenter = false;
			oversides = false;
			this.Invalidate();
			// Ends any horizontal stepping; it runs on every mouse-up, including ones that did not
			// start a side drag.
			horizontal_MouseUp(sender, e);
			

		}
		protected virtual void myslider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
			if (centerclicked)
			{
				// The knob follows the pointer immediately, then YPosition snaps it to the nearest
				// step through MoveButtons.
				TPos = new PointF(this.Size.Width/2-18, e.Y - hitpoint.Y);
				int tPosY = 0;
				tPosY = e.Y-hitpoint.Y;
				int pos1=0;
				// Above the top pad the knob goes to the maximum step; below points[2].Y - 16 it
				// goes to 0; between, 1 - offset/sheight is scaled to steps. E.g. knob top 106,
				// toppad 5, sheight 202 gives 1 - 101/202 = 0.5, i.e. step 50 of 100.
				if (tPosY  < toppad ){pos1=resolution;}
                else if (tPosY > this.Size.Height - (this.Size.Height - points[2].Y) - 16) { pos1 = 0; }
				else
				{
					tPosY = tPosY-toppad;
					decimal tpos = (decimal)(1-(decimal)tPosY/(decimal)sheight)  * (decimal)resolution;
					pos1 = (int)Math.Round(tpos, 0);
				}
				YPosition = pos1;
				// Any open range edit box that does not have focus is hidden once the knob is
				// dragged.
				if(!mintext.Focused){mintext.Visible=false;}
				if(!maxtext.Focused){maxtext.Visible=false;}
			}
            else if (sidesclicked)
            {
                horizontal_MouseMove(sender, e);
            }
            else if (CenterRegion.IsVisible(e.X, e.Y))
            {
                overcenter = true;
                this.Cursor = Cursors.SizeNS;
                this.Invalidate();
            }
            else if (SideRegion.IsVisible(e.X, e.Y))
            {
                oversides = true;
                this.Cursor = Cursors.SizeWE;
                this.Invalidate();
            }
            else if (minregion.IsVisible(e.X, e.Y))
            {
                // Over a range label the hover state is left unchanged so the label remains
                // clickable.
                return;
            }
            else if (maxregion.IsVisible(e.X, e.Y))
            {
                return;
            }
            else
            {
                oversides = false;
                overcenter = false;
                this.Cursor = Cursors.Default;
                this.Invalidate();
            }
            
		}

		protected virtual void MoveButtons (PointF p)
		{
			// The center hit area is rebuilt as a plain rectangle here, while the sides are
			// rebuilt as the two lobes minus that rectangle; the All region is not updated.
			centerregion = new Region (new RectangleF(16*xblock+p.X  ,0*yblock+p.Y  ,20*xblock, 20*yblock));
			sides.Reset();
			sides.AddEllipse(30*xblock+p.X, 2*yblock+p.Y,16*xblock, 16*yblock);
			sides.AddEllipse(6*xblock+p.X, 2*yblock+p.Y,16*xblock, 16*yblock);
			sideregion = new Region(sides);
			sideregion.Exclude(centerregion);
			TPos = p;
			this.Invalidate();
		}

		protected virtual void SetPoints()
		{
			points[0] = new Point();
			points[1] = new Point();
			points[2] = new Point();
			points[3] = new Point();
			// The track is a 2-pixel-wide column centered horizontally from toppad down to Height
			// - btmpad.
			points[0].X = this.Size.Width/2-1;
			points[0].Y = toppad;
			points[1].X = this.Size.Width/2+1;
			points[1].Y = toppad;
			points[2].X = this.Size.Width/2+1;
			points[2].Y = this.Size.Height - btmpad;
			points[3].X = this.Size.Width/2-1;
			points[3].Y = this.Size.Height - btmpad;
		}

		protected virtual void PaintLine(Graphics g)
		{
			// Vertical red-to-yellow gradient fill, followed by a bevel outline.
			LinearGradientBrush lgb = new LinearGradientBrush(new Rectangle(points[0].X,points[0].Y,10,this.Size.Height - btmpad+1),Color.Red, Color.Yellow, 90);
			g.FillPolygon(lgb, points);
			SetShadow(points, g);
			lgb.Dispose();
		}

		protected virtual void SetShadow(Point[] points, Graphics g)
		{
			Pen pLight1 = new Pen(colorShadowLight);
			Pen pDark1 = new Pen(colorShadowDark);
			g.DrawLine(pDark1, points[3],points[0]);
			g.DrawLine(pDark1, points[0],points[1]);
			g.DrawLine(pLight1, new Point(points[1].X,points[1].Y), new Point(points[2].X, points[2].Y));
			g.DrawLine(pLight1, new Point(points[2].X,points[2].Y), new Point(points[3].X, points[3].Y));
			pLight1.Dispose();
			pDark1.Dispose();
		}

		protected virtual void myslider_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The background holds only the track; ticks are redrawn on every paint and the knob
			// bitmap is drawn last, on top.
			e.Graphics.DrawImage(BackGround,0,0);
			PaintTicks(e.Graphics);
			if (overcenter)
			{
				e.Graphics.DrawImage(b2, TPos.X, TPos.Y);
			}
			else if(oversides)
			{
				e.Graphics.DrawImage(b3, TPos.X, TPos.Y);
			}
			else
			{
				e.Graphics.DrawImage(b1, TPos.X, TPos.Y);
			}
			// During a drag a second image is drawn over the hover image: b1 for a center drag, b4
			// for horizontal stepping.
			if (centerclicked)
			{
				e.Graphics.DrawImage(b1, TPos.X, TPos.Y);
			}
			if (sidesclicked)
			{
				e.Graphics.DrawImage(b4, TPos.X, TPos.Y);
			}
		}

		protected virtual void PaintTicks(Graphics g)
		{
			

			g.SmoothingMode = SmoothingMode.AntiAlias;
			pixperpos = 0;
			// Pixels per Y unit over the track minus 16 pixels; e.g. track 5..222 and scale 100
			// give (217 - 16) / 100 = 2.01.
			pixperpos = (double)(points[2].Y -points[0].Y-16)  / scale;
			
			// vtop puts the zero tick 8 pixels above the track bottom: with the track above, 209,
			// so Y offset 0 sits at 5 + 209 = 214 and offset 100 at 214 - 201 = 13.
			int vtop = points[2].Y - points[0].Y - 8;
			
			if (this.TickStyle1 == ticks.both && MajorTicks)
			{
				// Major ticks run from offset 0 to scale inclusive in MajorTickFrequency steps;
				// labels show the offset plus MinimumY.
				for (double i =0; i <= scale; i +=MajorTickFrequency)
				{
					
					int b=0;
					int a=0;
					int  labelwidth=0;
					StringFormat sf = new StringFormat();

					if (tickstyle2 == ticks2.left)
					{
						b = 4;a=10; labelwidth = this.Size.Width; sf.Alignment = StringAlignment.Far;
					}
					if (tickstyle2 == ticks2.right)
					{
						b = 40; a=46; labelwidth = 2; sf.Alignment = StringAlignment.Near;
					}
					double j = i + MinimumY;
					int ai = (int) (toppad + vtop - pixperpos * i );
					int bi =  (int)(toppad + vtop - pixperpos * i);
					int ci = (int) (toppad + vtop - pixperpos * i-(float)this.Font.SizeInPoints/2);

					if (ShowLabels) 
					{  
						g.DrawString(j.ToString(),this.Font,Brushes.Gray, labelwidth, ci-3,sf);
					};
					g.DrawLine(Pens.Gray, a, bi,b, ai);
					
					// Minor ticks are skipped after the top major tick; e.g. frequency 10, 2.01 px
					// per unit and 4 divisions space three minor ticks 5.025 pixels apart.
					if(MinorTicks & i < scale)
					{
						double spacing = (double) MajorTickFrequency * (double) pixperpos /  (double) MinorTickDivisions;
                        
						for (double k=1; k<MinorTickDivisions; k++)
						{
                            int d = 0;
							int l = (int) (toppad + vtop - pixperpos * i - k * spacing);
							int e =0;
							int m = (int) (toppad + vtop - pixperpos * i - k * spacing);
							
							if (tickstyle2 == ticks2.left){e=7;d=10;}
							if (tickstyle2 == ticks2.right){e=40;d=43;}
							g.DrawLine(Pens.Gray, e,m, d,l);
						}
					}
				}
			}

			if (this.TickStyle1 == ticks.arbitrary)
			{
				double loc1 = 0;
				// Positions here are multiplied by vtop with no toppad offset, so a fraction of 0
				// lands at the very top of the control.
				for (int i=0; i < this.MajorTickPositions.Count; i++)
				{
					loc1 = (double) this.MajorTickPositions[i] * (double) vtop;
					int bi = 4;int ai = 10; 
					int ci = (int) (loc1);  //position of the tick mark
					int faridx = (int)(loc1);
					int tick_x=0;  //location of the label
                    int label_y = (int)(loc1 - (float)this.Font.SizeInPoints / 2);
					StringFormat sf = new StringFormat();
					if (tickstyle2 == ticks2.left)
					{
						bi = 4; ai=10; tick_x = this.Size.Width;
						sf.Alignment = StringAlignment.Far; 
					}
					if (tickstyle2 == ticks2.right)
					{
						bi = 40; ai=46; tick_x = 2;
						sf.Alignment = StringAlignment.Near; 
					}
					if (ShowLabels) {g.DrawString(((double)this.MajorTickValues[i]).ToString(),this.Font,Brushes.Gray, (float)tick_x,(float)label_y-3,sf);};
					g.DrawLine(Pens.Gray, ai, faridx ,bi,ci);		
				}
				for (int i=0; i < this.MinorTickPositions.Count; i++)
				{
					loc1 = (double) this.MinorTickPositions[i] * (double) vtop;
                    int bi = 4; int ai = 10;
                    int ci = (int)(loc1);
                    int faridx = (int)(loc1);
					if (tickstyle2 == ticks2.left)
					{
						bi=7; ai=10;	
					}
					if (tickstyle2 == ticks2.right)
					{
						bi=40;ai=43;	
					}
					g.DrawLine(Pens.Gray, ai, faridx ,bi,ci);
				}
			}
            
		}		

		protected virtual void UpdateParams()
		{
			// The width is forced to 52 pixels; the knob, tick and label offsets in this class are
			// fixed pixel constants.
			if(this.Size.Width > 52 | this.Size.Width<52){ 
				
				this.Size = new System.Drawing.Size(52, this.Size.Height);
			}
			// Computed again at the end after SetPoints, since this first pass reads the track
			// corners from before the size change.
			sheight = this.Size.Height - (this.Size.Height - points[2].Y) - 16 - toppad + 1;
			// Resets the knob to its bottom resting place; the hit regions below are built around
			// this position.
			TPos = new PointF(this.Size.Width/2-18, this.Size.Height-40);

			SetPoints();

			range = this.Size.Height - 46;
			
			textbox1.Location = new System.Drawing.Point(this.Size.Width/2-textbox1.Width/2, this.Size.Height-22);

			// The old images are released before new ones are created at the current size.
			if (BackGround != null) { b1.Dispose(); b2.Dispose(); b3.Dispose(); b4.Dispose(); BackGround.Dispose(); }
			b1 = new Bitmap(36,17);
			b2 = new Bitmap(36,17);
			b3 = new Bitmap(36,17);
			b4 = new Bitmap(36,17);
			BackGround = new Bitmap(this.Size.Width,this.Size.Height);
            xblock = .6923077f;
            yblock = .8f;
			

			// The center hit area is a rounded shape: four corner circles joined by three
			// rectangles.
			center.Reset();
			center.AddEllipse(16*xblock+TPos.X, 0*yblock+TPos.Y, 10*xblock, 10*yblock);
			center.AddEllipse(16*xblock+TPos.X, 10*yblock+TPos.Y, 10*xblock, 10*yblock);
			center.AddEllipse(26*xblock+TPos.X, 0*yblock+TPos.Y, 10*xblock, 10*yblock);
			center.AddEllipse(26*xblock+TPos.X, 10*yblock+TPos.Y, 10*xblock, 10*yblock);
			centerregion = new Region(center);
			centerregion.Union(new RectangleF(16*xblock+TPos.X, 5*yblock+TPos.Y, 10*xblock, 10*yblock));
			centerregion.Union(new RectangleF(26*xblock+TPos.X, 5*yblock+TPos.Y, 10*xblock, 10*yblock));
			centerregion.Union(new RectangleF(21*xblock+TPos.X, 0*yblock+TPos.Y, 10*xblock, 20*yblock));
			
			sides.Reset();
			sides.AddEllipse(30*xblock+TPos.X,2*yblock+TPos.Y,16*xblock,16*yblock);
			sides.AddEllipse(6*xblock+TPos.X,2*yblock+TPos.Y,16*xblock,16*yblock);
			sideregion = new Region(sides);
			
			// All is the union of the center and both lobes, taken before the center is cut out of
			// the side region.
			All = centerregion.Clone();
			All.Union(sideregion);

			sideregion.Exclude(centerregion);

			points1[0] = new PointF(36*xblock, 6*yblock);
			points1[1] = new PointF(38*xblock, 4*yblock);
			points1[2] = new PointF(44*xblock, 10*yblock);
			points1[3] = new PointF(38*xblock, 16*yblock);
			points1[4] = new PointF(36*xblock, 14*yblock);
			points1[5] = new PointF(40*xblock, 10*yblock);
			
			points2[0] = new PointF(16*xblock, 6*yblock);
			points2[1] = new PointF(14*xblock, 4*yblock);
			points2[2] = new PointF(8*xblock, 10*yblock);
			points2[3] = new PointF(14*xblock, 16*yblock);
			points2[4] = new PointF(16*xblock, 14*yblock);
			points2[5] = new PointF(12*xblock, 10*yblock);

			
			// The arrow path must be built before MakeBitmap, which fills it into each knob image.
			arrows.Reset();
			arrows.AddPolygon(points1);
			arrows.AddPolygon(points2);

			MakeBitmap(b1, Color.CornflowerBlue, Color.Black, Color.CornflowerBlue, Color.Black, Color.White);
			MakeBitmap(b2, Color.CornflowerBlue, Color.Black, Color.SkyBlue, Color.Black, Color.White);
			MakeBitmap(b3, Color.SkyBlue, Color.Black, Color.CornflowerBlue, Color.Black, Color.White);
			MakeBitmap(b4, Color.CornflowerBlue, Color.Black, Color.CornflowerBlue, Color.Black, Color.Lime);

			// The track is drawn once into the cached background here instead of on every paint.
			Graphics g = Graphics.FromImage(BackGround);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			PaintLine(g);
			g.Dispose();
		

			int vtop = points[2].Y - points[0].Y - 8;

			if (tickstyle2 == ticks2.left)
			{
				// The range labels are placed only for left-side ticks: minimum beside the zero
				// tick, maximum at the top of the track.
				mintext.Location= new Point(this.Width-mintext.Width-2,((int)(toppad+vtop-this.Font.SizeInPoints/2) - 2));
                mintext.TextAlign = HorizontalAlignment.Right;  //set textbox to show numbers right.
				mintext.Text = this.MinimumY.ToString();
				minregion = new Region(mintext.Bounds);
				maxtext.Location = new Point(this.Width-mintext.Width-2,toppad+1);
                maxtext.TextAlign = HorizontalAlignment.Right;
				maxtext.Text = this.MaximumY.ToString();
				maxregion = new Region(maxtext.Bounds);
			}
			sheight = this.Size.Height - (this.Size.Height - points[2].Y) - 16 - toppad + 1;
		}
		protected virtual void myslider_Resize(object sender, System.EventArgs e)
		{
			UpdateParams();
			this.Invalidate();
		}

		protected virtual void horizontal_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
			// Stores the pointer's signed sideways distance from the knob center; the timer reads
			// it on each tick.
			xdist = -(hrznhitpoint.X-e.X);
		}

		protected virtual void horizontal_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Until the first mouse move, stepping starts at distance ±1 by side, below the
			// 20-pixel dead zone, so no step happens yet.
			hrznhitpoint = new Point((int)(TPos.X+18), e.Y);
			if (e.X > this.Size.Width/2 )
			{
				xdist = 1;
			}
			else
			{
				xdist = -1;
			}

			// Ticks every 24 ms; each tick may change XPosition once.
			myTimer.Tick += new EventHandler(TimerEventProcessor1);
			myTimer.Interval = 24; // ms plus about 3 ms per cycle processing time
			myTimer.Start();

			// Pumps window messages here so mouse moves and the timer keep running until
			// horizontal_MouseUp sets exitflag1.
			while (exitflag1 == false)
			{
				Application.DoEvents();
			}
		}
		protected virtual void horizontal_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// now disable the timer
			myTimer.Stop();
			myTimer.Tick -= new EventHandler(TimerEventProcessor1);
			myTimer.Dispose();
			exitflag1 = true;
			
		}

		protected virtual void TimerEventProcessor1(Object myObject, EventArgs myEventArgs)
		{
			// timer events keep track of acceleration
			int xdist2 = Math.Abs(xdist);

			if (xdist > 0 &  xdist2 >= 20)
			{
				if (xdist2 > 20 & xdist2 < 40) {XPosition +=  1  * increment;}
				else if (xdist2 > 40 & xdist2 < 60) {XPosition +=  5  * increment;}
				else if (xdist2 > 60 & xdist2 < 80) {XPosition +=  10  * increment;}
				else if (xdist2 > 80 & xdist2 < 100) {XPosition +=  20  * increment;}
				else if (xdist2 > 100 & xdist2 < 120) {XPosition +=  50  * increment;}
				else if (xdist2 > 120 & xdist2 < 150) {XPosition +=  100  * increment;}
				else if (xdist2 > 150 & xdist2 < 200) {XPosition +=  200  * increment;}
				else if (xdist2 > 200) {XPosition  = (int)(XPosition  * 1.08);}
			}

			if (xdist < 0 &  xdist2 >= 20)
			{
				if (xdist2 > 20 & xdist2 < 40) {XPosition -=  1 * increment;}
				else if (xdist2 > 40 & xdist2 < 60) {XPosition -=  5 * increment;}
				else if (xdist2 > 60 & xdist2 < 80) {XPosition -=  10 * increment;}
				else if (xdist2 > 80 & xdist2 < 100) {XPosition -=  20 * increment;}
				else if (xdist2 > 100 & xdist2 < 120) {XPosition -=  50 * increment;}
				else if (xdist2 > 120 & xdist2 < 150) {XPosition -=  100 * increment;}
				else if (xdist2 > 150 & xdist2 < 200) {XPosition -=  200 * increment;}
				else if (xdist2 > 200) {XPosition  = (int)(XPosition  / 1.08);}
			}

			// Each assignment to XPosition already clamps and updates textbox1; these lines repeat
			// that.
			if (XPosition < minimumfreq) { XPosition = minimumfreq;}
			if (XPosition > maximumfreq) { XPosition = maximumfreq;}
			
			textbox1.Text = XPosition.ToString();
		}
		protected virtual void MakeBitmap(Bitmap bmp, Color scolor1, Color scolor2, Color ccolor1, Color ccolor2, Color arrowcolor)
		{

			// Draws the 36x17 knob image: two gradient lobes, a rounded center over them, then the
			// arrow path in arrowcolor.
			Graphics g = Graphics.FromImage(bmp);
			slgb = new LinearGradientBrush(new Rectangle(0,0,36,16), scolor1, scolor2,45);
			clgb = new LinearGradientBrush(new Rectangle(0,0,36,16), ccolor1, ccolor2,45);
			g.SmoothingMode=SmoothingMode.AntiAlias;
			g.FillEllipse(slgb, 30*xblock, 2*yblock, 16*xblock, 16*yblock);
			g.FillEllipse(slgb, 6*xblock, 2*yblock, 16*xblock, 16*yblock);
			g.FillPath(clgb, GetRoundRect(new RectangleF(16*xblock, 0*yblock, 20*xblock, 20*yblock),5*yblock));
			g.FillPath(new SolidBrush(arrowcolor), arrows);
			g.Dispose();
			slgb.Dispose();
			clgb.Dispose();
		}

		/// <summary>
		/// Builds a closed rounded rectangle clockwise from the top edge, with a quarter-circle arc
		/// of the given radius at each corner.
		/// </summary>
		protected System.Drawing.Drawing2D.GraphicsPath GetRoundRect(RectangleF rect, float radius)
		{
			float L = rect.Width;
			float H = rect.Height;

			GraphicsPath path = new GraphicsPath();

			path.AddLine(rect.X + radius, rect.Y + 0.0F , rect.X + L-radius, rect.Y);
			path.AddArc(rect.X + L - (radius * 2), rect.Y + 0.0F , radius*2, radius*2, 270, 90);

			path.AddLine(rect.X+ L, rect.Y + radius , rect.X+L, rect.Y + H-radius);
			path.AddArc(rect.X + L - (radius * 2), rect.Y + H -(radius * 2), radius*2, radius*2, 0, 90);

			path.AddLine(rect.X + L-radius, rect.Y+H , rect.X+radius, rect.Y + H);
			path.AddArc(rect.X + 0 , rect.Y + H - (radius * 2), radius*2, radius*2, 90, 90);

			path.AddLine(rect.X, rect.Y + H-radius , rect.X, rect.Y + radius);
			path.AddArc(rect.X + 0 , rect.Y + 0 , radius * 2, radius*2, 180, 90);
			
			path.CloseFigure();

			return path;


		}
		#region Text Events
		protected virtual void EnterTextBox(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Typed X values are accepted only while the frequency is not locked.
			if (freqlock == false)
			{
				if (e.KeyData == Keys.Return)
				{
					
					try
					{
						// XValueChanged is raised by the setter when the value changes and again
						// by the explicit call, so listeners are notified even for an unchanged
						// value.
						XPosition = Convert.ToDouble(textbox1.Text);
						OnXValueChanged();
					}
					catch {XPosition = XPosition;}
				}
			}
		}
		#endregion

		#region Various Events
		private void mintext_MouseLeave(object sender, System.EventArgs e)
		{
			// The edit box hides on mouse-leave only if the user has not started typing into it.
			if(!mintext.Focused){mintext.Visible=false;}
		}

		private void maxtext_MouseLeave(object sender, System.EventArgs e)
		{
			if(!maxtext.Focused){maxtext.Visible=false;}	
		}
		private void mintext_LostFocus(object sender, System.EventArgs e)
		{
			mintext.Visible=false;
		}

		private void maxtext_LostFocus(object sender, System.EventArgs e)
		{
			maxtext.Visible=false;
		}
		#endregion

		public double MaxMax
		{
			get{return maxmax;}
			set{maxmax = value;}
			}

		public double MinMin
		{
			get{return minmin;}
			set{minmin = value;}
			}


		/// <summary>
		/// Applies the typed minimum: values from MinMin up to just below MaximumY are taken, lower
		/// ones are raised to MinMin, and others restore the old text.
		/// </summary>
		private void ValidateMinimum()
		{
			try
			{
				double val = this.Value;
				double mintestval = Convert.ToDouble(mintext.Text);
				if (mintestval >= this.minmin)
				{
					if (mintestval < this.MaximumY)
					{this.MinimumY = mintestval;}
					else mintext.Text = this.MinimumY.ToString();
				}
				else 
				{
					this.MinimumY = this.minmin;
					mintext.Text = this.MinimumY.ToString();
				}
				// Reapplying the saved Value moves the knob for the new range; e.g. range 0..100
				// with Value 50 and a new minimum of -100 gives (50 + 100) / 200 * 100 = step 75.
				this.Value = val;
				this.Rescale();
				this.Invalidate();
			}
				
			catch {this.mintext.Text = this.MinimumY.ToString();}
		}

		/// <summary>
		/// Mirror of ValidateMinimum: values above MinimumY up to MaxMax are taken, higher ones are
		/// capped at MaxMax; MaximumY also ignores values above 20000.
		/// </summary>
		private void ValidateMaximum()
		{
			try
			{
				double val = this.Value;
				double maxtestval = Convert.ToDouble(maxtext.Text);
				if (maxtestval <= this.maxmax)
				{
					if (maxtestval > this.MinimumY)
					{this.MaximumY = maxtestval;}
					else maxtext.Text = this.MaximumY.ToString();
				}
				else 
				{
					this.MaximumY = this.maxmax;
					maxtext.Text = this.MaximumY.ToString();
				}
				this.Value = val;
				this.Rescale();
				this.Invalidate();
			}
				
			catch {this.maxtext.Text = this.MaximumY.ToString();}
		}

		private void mintext_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				ValidateMinimum();
			}
		}

		private void Rescale()
		{
			// Major tick spacing follows the span: up to 15 gives 1, to 30 gives 2, to 75 gives 5,
			// to 150 gives 10, above that 20; minor divisions are always 4. E.g. scale 200 gives
			// 11 major ticks.
			if (scale <= 15.0)
			{
				MajorTickFrequency = 1.0;
			}
			MinorTickDivisions = 4;
			
			if (scale > 15.0 & scale <= 30.0)
			{
				MajorTickFrequency = 2.0;
			}
			MinorTickDivisions = 4;

			if (scale > 30.0 & scale <= 75.0)
			{
				MajorTickFrequency = 5.0;
			}
			MinorTickDivisions = 4;

			if (scale > 75.0 & scale <= 150.0)
			{
				MajorTickFrequency = 10.0;
			}
			MinorTickDivisions = 4;

			if (scale > 150.0 & scale <= 200.0)
			{
				MajorTickFrequency = 20.0;
			}
			MinorTickDivisions = 4;
		
			if (scale > 200.0 )
			{
				MajorTickFrequency = 20;
			}
			MinorTickDivisions = 4;
		}

		private void maxtext_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				ValidateMaximum();
			}
		}

		/// <summary>
		/// While true, Value only stores its number and every change event is held back.
		/// </summary>
		protected bool _bSuspendUpdate = false;
		private void textbox1_LostFocus(object sender, System.EventArgs e)
		{
			try
			{
				// Same parse as pressing Enter, but without the FreqLock check.
				XPosition = Convert.ToDouble(textbox1.Text);
				OnXValueChanged();
			}
			catch {XPosition = XPosition;}
		}

        public virtual void SuspendUpdate(Boolean bSuspend)
        {
            // Only a change from suspended to active replays the work: Value is mapped to the
            // knob, then the resolution, minimum, maximum, Y and X events are raised in that
            // order; other calls just store the flag.
            if (_bSuspendUpdate == true && bSuspend == false)
            {
                _bSuspendUpdate = bSuspend;
                Rescale();
                this.Value = boostval;
                Invalidate();
                OnResolutionChanged();
                OnMinChanged();
                OnMaxChanged();
                OnYValueChanged();
                OnXValueChanged();
            }
            else
            {
                _bSuspendUpdate = bSuspend;
            }
        }

	}
}
