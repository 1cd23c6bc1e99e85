/*
 * Converts levels between a 0 to 1000 internal scale, dB text in 0.5 dB steps, and device values
 * in tenths of a dB. Three linear segments meet at -24 and -12 dB, and 0 stands for -INF. The
 * device conversions pass through the text form, so they share its rounding.
 */
using System;
using System.Windows.Forms;

namespace FenviVio
{
    public partial class MainForm : Form
    {
        internal string IntDbFsToUserValue(int x)
        {
            if (x == 0)
            {
                return @"-INF";
            }
            double dbSlope;
            double dbIntercept;
            // Segments: 500 to 1000 is -12 to 0 dB, 375 to 499 is -24 to -12, and 1 to 374 is -96
            // to -24. The result is doubled dB, truncated and halved: x=750 gives -12, shown
            // "-6.0".
            if (x >= 500)
            {
                dbSlope = 0.048;
                dbIntercept = -48.0;
            }
            else if (x >= 375)
            {
                dbSlope = 0.192;
                dbIntercept = -120.0;
            }
            else
            {
                dbSlope = 0.384;
                dbIntercept = -192.0;
            }
            return ((int)((dbSlope * x) + dbIntercept) / 2.0).ToString("0.0");
        }

        internal int UserValueToIntDbFS(string input)
        {
            input = input.ToLower();
            // Any text with i or n, such as "-INF", maps to 0, and so does unparsable text.
            if (input.Contains(@"i") || input.Contains(@"n"))
            {
                return 0;
            }
            else
            {
                try
                {
                    double slope;
                    int yIntercept;

                    double dB = Convert.ToDouble(input);
                    if (dB < -96.0)
                    {
                        dB = -96.0;
                    }
                    // These invert the display segments: "-6" gives 750, "-24" gives 375, and the
                    // clamp makes -96 give 0.
                    if (dB >= -12.0)
                    {
                        slope = 41.6666667;
                        yIntercept = 1000;
                    }
                    else if (dB >= -24.0)
                    {
                        slope = 10.4166667;
                        yIntercept = 625;
                    }
                    else
                    {
                        slope = 5.20833333;
                        yIntercept = 500;
                    }
                    return (int)((slope * dB) + yIntercept);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        internal int IntDbFsDeviceValue(int input)
        {
            string userVal = this.IntDbFsToUserValue(input);
            if (userVal == @"-INF")
            {
                // -96.0 dB in tenths, which DeviceValueToDb maps back to 0.
                return -960;
            }
            return (int)(Convert.ToDouble(userVal) * 10);
        }

        internal int DeviceValueToDb(int dval)
        {
            double userVal = (double)dval / 10.0;
            return this.UserValueToIntDbFS(userVal.ToString());
        }
    }
}
