/*
 * Draws a rotary knob (image, centred value readout, indicator tick, and an optional graticule arc
 * with tick marks) and turns mouse drags into value changes. The value-to-angle range, radius and
 * graticule lines are static, so they are shared by every knob and set through
 * SetGraticuleFactors. Each knob's tick shape comes from SetTick, which calls PrepRenderingFactors
 * to work out the tick points that Render draws. Drags change the value vertically, horizontally
 * or by circling, depending on AdjustType. Mouse-up restores the default multiplier and restarts
 * circular tracking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace MixerControls
{
    using System.Windows.Forms;
    using Extensions;

    public class RotoryKnob : MixerControl
    {
        #region Static Data

        /// <summary>
        /// ReadoutFont and ReadoutBrush are used by every knob's Render for the value text, so they
        /// need to be set before knobs are drawn.
        /// </summary>
        public static Font ReadoutFont = null;
        public static Brush ReadoutBrush = null;
        public static bool ShowGraticule = false;

        /// <summary>
        /// Value-range angles are stored in radians. The graticule arc angles below are kept in
        /// degrees for DrawArc.
        /// </summary>
        static double minValueAngle;
        static double maxValueAngle;
        static double radius;
        static double graticuleArcStartAngle;
        static double graticuleArcSweepAngle;
        static ImageAttributes attr = new ImageAttributes();

        /// <summary>
        /// A graticule mark stored as offsets from the knob centre, so one list serves knobs at any
        /// position.
        /// </summary>
        struct Line
        {
            public int startX;
            public int startY;
            public int endX;
            public int endY;

            public Line(int startX, int startY, int endX, int endY)
            {
                this.startX = startX; this.startY = startY; this.endX = endX; this.endY = endY;
            }
        }

        static List<Line> graticuleLines = new List<Line>();

        #endregion

        #region Dynamic Data

        /// <summary>
        /// Values below 1 are ignored and the current multiplier is kept.
        /// </summary>
        public int MouseMultiplier
        {
            get { return mouseMultiplier; }
            set {
                if ( value >= 1 ) {
                    mouseMultiplier = value;
                }
            }
        }

        /// <summary>
        /// NaN means circular dragging has no reference angle yet, and the next tracked move
        /// restarts from zero turn.
        /// </summary>
        double lastAngle = Double.NaN;
        PointF[] tickLine = new PointF[3];
        float outerTickDia = 10f;
        int mouseMultiplier = DEFAULT_MOUSE_MULTIPLIER;
        /// <summary>
        /// Total turn in radians since circular tracking last restarted. The value is worked out
        /// from this and adjustStartValue.
        /// </summary>
        double cumulativeAngle = 0.0f;

        const int DEFAULT_MOUSE_MULTIPLIER = 5;

        #region Rotory Knob Tick Info

        public Pen GraticulePen;
        public Pen TickAdjustPen;
        public Pen TickIdlePen;

        public enum eTickStyle
        {
            Dash, Triangle
        }

        eTickStyle tickStyle;
        float innerTickDia;
        /// <summary>
        /// PrepRenderingFactors does nothing until SetTick has set this.
        /// </summary>
        bool tickValid = false;

        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// For example, minAngle 135 and maxAngle 45 give an arc starting at 135° with a sweep of
        /// 360 − 135 + 45 = 270°. With 11 ticks the marks are 27° apart.
        /// </summary>
        public static void SetGraticuleFactors(double minAngle, double maxAngle, double radius, int ticks)
        {
            minValueAngle = Radians(minAngle);
            maxValueAngle = Radians(maxAngle);
            RotoryKnob.radius = radius;

            graticuleArcStartAngle = minAngle;
            graticuleArcSweepAngle = 360 - graticuleArcStartAngle + maxAngle;

            double angle = Radians(graticuleArcStartAngle);
            // With ticks 1 the step is infinite and only the start mark is made. With ticks 0 or
            // fewer the list ends up empty.
            double inc = Radians((graticuleArcSweepAngle) / (ticks - 1));

            graticuleLines.Clear();

            for (int i = 0; i < ticks; i++)
            {
                // Each mark runs from the full radius in to 7/8 of it, and the offsets are
                // truncated to whole pixels.
                int outerX = (int)(radius * Math.Cos(angle));
                int outerY = (int)(radius * Math.Sin(angle));
                int innerX = (int)((radius / 8.0) * 7.0 * Math.Cos(angle));
                int innerY = (int)((radius / 8.0) * 7.0 * Math.Sin(angle));

                graticuleLines.Add(new Line(outerX, outerY, innerX, innerY));

                angle += inc;
            }
        }

        public static void SetGraticuleTicks(int ticks)
        {
            // Rebuilds the marks with the last stored angles and radius, converting the angles
            // back to degrees, so only the tick count changes.
            SetGraticuleFactors(Degrees(minValueAngle), Degrees(maxValueAngle), radius, ticks);
        }
        #endregion

        #region Tick Methods

        public void SetTick(eTickStyle tickStyle, float innerDiameter, float outerDiameter)
        {
            this.tickStyle = tickStyle;
            // Both diameters are scaled by ppi and used as distances from the knob centre.
            innerTickDia = innerDiameter * MixerControl.ppi;
            outerTickDia = outerDiameter * MixerControl.ppi;
            tickValid = true;

            PrepRenderingFactors();
        }
        #endregion
        #region Rendering Factors

        public override void PrepRenderingFactors()
        {
            if (boundary.IsEmpty || !rangeValid || !tickValid)
                return;

            // The value is mapped linearly over the sweep 2π − min + max. For example, with 135°
            // and 45° the sweep is 270°, and a value halfway through the range lands at 135 + 135
            // = 270°, straight up on screen because y grows downward.
            double angle = minValueAngle + (internalValue - (double)minValue) / (maxValue - (double)minValue) * (Math.PI * 2 - minValueAngle + maxValueAngle);

            tickLine[0].X = (float)(boundary.Center().X + outerTickDia * Math.Cos(angle));
            tickLine[0].Y = (float)(boundary.Center().Y + outerTickDia * Math.Sin(angle));


            // A dash uses two points on the same ray. A triangle adds two inner points 0.15 rad
            // either side of the ray, and tickLine[0] is its tip.
            if (tickStyle == eTickStyle.Dash)
            {
                tickLine[1].X = (float)(boundary.Center().X + innerTickDia * Math.Cos(angle));
                tickLine[1].Y = (float)(boundary.Center().Y + innerTickDia * Math.Sin(angle));
            }
            else if (tickStyle == eTickStyle.Triangle)
            {
                tickLine[1].X = (float)(boundary.Center().X + innerTickDia * Math.Cos(angle - 0.15));
                tickLine[1].Y = (float)(boundary.Center().Y + innerTickDia * Math.Sin(angle - 0.15));
    
                tickLine[2].X = (float)(boundary.Center().X + innerTickDia * Math.Cos(angle + 0.15));
                tickLine[2].Y = (float)(boundary.Center().Y + innerTickDia * Math.Sin(angle + 0.15));
            }
        }
        #endregion

        #region MouseControl Overrides

        static double Radians(double degrees)
        {
            return (degrees * System.Math.PI) / 180;
        }
        static double Degrees(double radians)
        {
            return (radians * 180) / System.Math.PI;
        }

        public override void Render(Graphics gdi, Rectangle clipRect)
        {
            if (!boundary.IntersectsWith(clipRect) || !Visible)
                return;

            gdi.DrawImage(imageList[0], boundary);

            if (ShowGraticule && GraticulePen != null)
            {
                // The arc is drawn on the ellipse that fits boundary, starting and sweeping in
                // degrees.
                gdi.DrawArc(GraticulePen, boundary, (float)graticuleArcStartAngle, (float)graticuleArcSweepAngle);

                Point center = boundary.Center();

                foreach (Line l in graticuleLines)
                    gdi.DrawLine(GraticulePen, l.startX + center.X, l.startY + center.Y, l.endX + center.X, l.endY + center.Y);
            }

            string readout = UserValue;
            SizeF readoutSize = gdi.MeasureString(readout, ReadoutFont);

            // The readout is centred on the knob by subtracting half its measured width and
            // height.
            gdi.DrawString(readout, ReadoutFont, ReadoutBrush, boundary.Center().X - (int)readoutSize.Width / 2, boundary.Center().Y - (int)readoutSize.Height / 2);

            #region Draw Tick

            if (tickStyle == eTickStyle.Dash)
                gdi.DrawLine(adjusting ? TickAdjustPen : TickIdlePen, tickLine[0], tickLine[1]);
            else if (tickStyle == eTickStyle.Triangle)
                gdi.DrawPolygon(adjusting ? TickAdjustPen : TickIdlePen, tickLine);

            #endregion
        }

        public override void OnMouseMove(Point p)
        {
            if (!adjusting)
                return;

            switch (AdjustType)
            {
                case ControlAdjustType.Vertical:
                    // Moving up raises the value. For example, start value 100, a 12 px drag up
                    // and multiplier 5 give 100 + 12 × 5 = 160. The horizontal case raises the
                    // value when moving right.
                    InternalValue = adjustStartValue + (adjustStartLocation.Y - p.Y) * mouseMultiplier;
                    break;
                case ControlAdjustType.Horizontal:
                    InternalValue = adjustStartValue + (p.X - adjustStartLocation.X) * mouseMultiplier;
                    break;
                case ControlAdjustType.Circular:
                    {
                        // The pointer angle is measured around Location, using Atan2 in the range
                        // −π to π.
                        double dx = p.X - Location.X;
                        double dy = p.Y - Location.Y;
                        double angle = Math.Atan2(dy, dx);

                        // If we are too close to center, the angle can behave erradicly, so stop updating
                        if (Math.Sqrt(dx * dx + dy * dy) > 20)
                        {
                            double deltaAngle;

                            // The first tracked move takes the current angle as reference, so the
                            // knob does not jump.
                            if (double.IsNaN(lastAngle))
                            {
                                lastAngle = angle;
                                cumulativeAngle = 0f;
                            }

                            // These cases handle crossing the ±π seam. For example, lastAngle 3.0
                            // and angle −3.0 give (π − 3.0) + (−3.0 + π) ≈ 0.28 rather than −6.0.
                            if (lastAngle > Math.PI / 2f && angle < -Math.PI / 2f)
                                deltaAngle = (Math.PI - lastAngle) + (angle + Math.PI);
                            else if (lastAngle < -Math.PI / 2f && angle > Math.PI / 2f)
                                deltaAngle = -(lastAngle + Math.PI) - (Math.PI - angle);
                            else
                                deltaAngle = angle - lastAngle;
    
                            cumulativeAngle += deltaAngle;
                                
                            // For example, with value angles of 135° and 45°, min − max is π/2, so
                            // the turn is held within ±π/2.
                            if (cumulativeAngle > minValueAngle - maxValueAngle)
                                cumulativeAngle = minValueAngle - maxValueAngle;
                            else if (cumulativeAngle < maxValueAngle - minValueAngle)
                                cumulativeAngle = maxValueAngle - minValueAngle;
                            
                            // In the same example valuePercent = −cumulativeAngle / (π/2), running
                            // from −1 to 1, and ±1 shifts the value by the full range from
                            // adjustStartValue.
                            double valuePercent = (cumulativeAngle / (minValueAngle - maxValueAngle)) * -1.0F;
                     
                            InternalValue = adjustStartValue + (int)(valuePercent * ((double)maxValue - (double)minValue));

                            lastAngle = angle;
                        }
                        else
                            lastAngle = double.NaN;
                        break;
                    }
            }
        }

        public override void OnMouseUp(Point p, MouseEventArgs e)
        {
            base.OnMouseUp(p, e);
            
            // The multiplier goes back to its default after every drag, so any larger setting
            // lasts for one gesture only. The next circular drag starts its turn afresh.
            mouseMultiplier = DEFAULT_MOUSE_MULTIPLIER;
            lastAngle = double.NaN;
            // Repaints the knob once the drag has ended.
            RenderRequest();
        }

        #endregion
    }


}
