using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;


namespace MixerControls
{
    /// <summary>
    /// Provides the basic functions for handling a section of a larger whole area (canvas).
    /// Each partition has a function that renders the Canvas. In the base class this function
    /// must be expressed explicitly. All other members provide public interfaces to the subclasses.
    /// </summary>
    public abstract class CanvasPartition
    {
        /// <summary>
        /// Static: one margin and one border pen are shared by all partitions.
        /// </summary>
        public static int PartitionMargin;
        public static Pen BorderPen = Pens.White;

        /// <summary>
        /// partitionControls and controlLocations are parallel lists; AddControl keeps the same
        /// index in both.
        /// </summary>
        public List<MixerControl> partitionControls = new List<MixerControl> ();
        protected List<Point> controlLocations = new List<Point> ();

        protected static StringFormat strFormat = new StringFormat();

        private string name = "";
        protected Brush bgColor = Brushes.Black;
        private Size size = Size.Empty;
        protected Point location = Point.Empty;
        protected Rectangle boundary = Rectangle.Empty;

        private bool visible = false;
        protected MixerControl adjustTarget = null;
        protected MixerControl mouseOverTarget = null;

        /// <summary>
        /// The partition name, if any.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// The Background Color of the Canvas Partition.
        /// </summary>
        public Brush BgColor
        {
            get { return bgColor; }
            // Repaints the old boundary with the new brush.
            set { bgColor = value; RenderRequest(boundary); }
        }

        /// <summary>
        /// The size of area to be considered part of the partition.
        /// </summary>
        public Size Size
        {
            get { return size; }
            set { size = value; SetBoundaryRect(); }
        }

        /// <summary>
        /// The upper left coordinate of the partition in the Canvas Window.
        /// Changing this, causes all child controls to reposition themselves.
        /// </summary>
        public Point Location
        {
            get { return location; }
            set
            {
                // Each control is first moved back to coordinates relative to the old origin, then
                // out again from the new one, so it keeps the same offset from the partition
                // corner.
                Point offset = new Point ();
                foreach (MixerControl i in partitionControls)
                {
                    offset.X = i.Location.X - location.X;
                    offset.Y = i.Location.Y - location.Y;
                    i.Location = offset;
                }

                location = value;

                foreach (MixerControl i in partitionControls)
                {
                    offset.X = i.Location.X + location.X;
                    offset.Y = i.Location.Y + location.Y;
                    i.Location = offset;
                }

                // Nothing is redrawn while Size is still empty.
                SetBoundaryRect();
            }
        }

        /// <summary>
        /// The rectangle that outlines the boundary of the Partition.
        /// </summary>
        public Rectangle Boundary { get { return boundary; } }

        /// <summary>
        /// Desired visibility of the Partition. 
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (value)
                {
                    // Controls go back to their recorded positions only when the partition changes
                    // from hidden to visible. Hiding the partition does not request a repaint.
                    if (!visible)
                    {
                        foreach (MixerControl i in partitionControls)
                            i.Location = controlLocations [partitionControls.IndexOf (i)];
                    }

                    visible = true;
                    RenderRequest(boundary);
                }
                else
                    visible = false;
            }
        }


        /// <summary>
        /// Provides a target for a mouse down event.
        /// </summary>
        public MixerControl AdjustTarget { get { return adjustTarget; } }

        /// <summary>
        /// Provides a target hover event.
        /// </summary>
        public MixerControl MouseOverTarget { get { return mouseOverTarget; } }



        /// <summary>
        /// Adds a control to the partition. 
        /// </summary>
        public void AddControl (MixerControl control, Point location)
        {
            this.AddControl (control, location.X, location.Y);
        }

        /// <summary>
        /// Adds a new control to the widgets associated with this partition.
        /// </summary>
        /// <param name="control">An Instance of a sub-class of MixerControl.</param>
        /// <param name="locX">The x position of the control relative to the partition.</param>
        /// <param name="locY">The y position of the control relative to the partition.</param>
        public void AddControl (MixerControl control, int locX, int locY)
        {
            // The position is stored in canvas coordinates from the partition's location when the
            // control is added, so a later Location change does not update it. The control itself
            // is not moved until Visible is set.
            Point location = new Point (this.location.X + locX, this.location.Y + locY);

            partitionControls.Add (control);
            controlLocations.Add (location);   
        }

        /// <summary>
        /// Sets the Adjust Target
        /// </summary>
        /// <param name="p">Mouse location relative to boundary.</param>
        /// <param name="e">Mouse Event.</param>
        public void OnMouseDown (Point p, MouseEventArgs e)
        {
            if (mouseOverTarget == null)
                return;

            mouseOverTarget.OnMouseDown (p, e);

            // The control becomes the adjust target only if it reports it is adjusting after the
            // press; later moves are then sent to it.
            if (mouseOverTarget.Adjusting)
                adjustTarget = mouseOverTarget;
        }

        /// <summary>
        /// Called from the Canvas OnMouseMove callback, indicates the X-Y position of the mouse and determines
        /// if the mouse is over a control and how to handle the event.
        /// </summary>
        /// <param name="p">The mouse location relative to boundary.</param>
        public void OnMouseMove (Point p)
        {
            mouseOverTarget = null;

            // Hit testing stops at the first match, so where controls overlap the one added
            // earliest wins.
            foreach (MixerControl i in partitionControls)
            {
                if (i.Contains (p))
                {
                    mouseOverTarget = i;
                    break;
                }
            }

            // Drags go on reaching the adjust target even after the pointer leaves it, until mouse
            // up.
            if (adjustTarget != null)
                adjustTarget.OnMouseMove (p);
        }

        /// <summary>
        /// Called in response to the mouse up event.
        /// </summary>
        /// <param name="p">The mouse location relative to boundary.</param>
        public void OnMouseUp (Point p, MouseEventArgs e)
        {
            if (adjustTarget == null)
                return;

            adjustTarget.OnMouseUp (p, e);
            // Cleared after forwarding, so a mouse up without an earlier adjusting press does
            // nothing.
            adjustTarget = null;
        }

        public void OnDoubleClick (Point p, MouseEventArgs e)
        {
            if (mouseOverTarget == null)
                return;

            mouseOverTarget.OnDoubleClick(p, e);
        }

        /// <summary>
        /// Notifies the Canvas Window that a portion of the canvas needs updating.
        /// To update all partitions, simply pass CanvasPartition.boundary as invalidRect.
        /// </summary>
        /// <param name="invalidRect">A rectangle that bounds the area that needs updating.</param>
        public void RenderRequest (Rectangle invalidRect)
        {
            RenderRequestEvent (invalidRect);
        }
        public delegate void dRenderRequest (Rectangle invalidRect);
        /// <summary>
        /// Tells the Cnvas to perform another update cycle.
        /// </summary>
        public event dRenderRequest RenderRequestEvent = (a)=>{};

        /// <summary>
        /// Implements hit detection, based on the mouse location and partition boundaries.
        /// </summary>
        /// <param name="p">A mouse location within the pixel address space of the Canvas.</param>
        public bool Contains (Point p)
        {
            return boundary.Contains (p);
        }


        /// <summary>
        /// Updates the partition boundary. Ensures that the partition is redrawn in the
        /// event of changing the size or location property.
        /// </summary>
        private void SetBoundaryRect()
        {
            // Stays unset until Size is given; Location alone does not create a boundary.
            if (size.IsEmpty) 
                return;

            // The old area is invalidated before the boundary changes and the new one after, so
            // both the vacated area and the new area get redrawn.
            RenderRequest(boundary);
            boundary.X = location.X;
            boundary.Y = location.Y;
            boundary.Width = size.Width;
            boundary.Height = size.Height;
            // Subclasses recompute layout values here, between the two repaint requests.
            PrepRenderingFactors();
            RenderRequest(boundary);
        }

        /// <summary>
        /// Used to perform pre-rendering calculations that need redoing when changing dynamic properties.
        /// </summary>
        public virtual void PrepRenderingFactors() {}

        /// <summary>
        /// Renders the Partition and all its contained controls. See Canvas for description
        /// of the two pass rendering method.
        /// </summary>
        /// <param name="gdi">A GDI Graphics context for drawing.</param>
        /// <param name="clipRect">A clipping rectangle in which not to draw (optimizations).</param>
        /// <param name="pass">A value indicating which pass it's performing from 0 to numPasses.</param>
        public abstract void Render(Graphics gdi, Rectangle clipRect, int pass);
    }
}
