/*
 * Helpers for the mixer UI: a rectangle's midpoint, running an action on a control's UI thread,
 * locating a control in an array by reference, and bounding a comparable value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Extensions
{
    public static class Extensions
    {
        public static Point Center (this Rectangle r)
        {
            // Integer division truncates, so (10, 20, 5, 7) gives (12, 23).
            return new Point (r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public static void Invoke<T> (this T control, Action<T> action)
            where T : Control
        {
            if (control.InvokeRequired)
            {
                try
                {
                    // Queues this same method on the UI thread, where the action then runs; the
                    // caller does not wait, and a failure to queue is only written to the console.
                    control.BeginInvoke ((Action<T, Action<T>>) Invoke<T>, control, action);
                } 
                catch (Exception ex)
                {
                    Console.WriteLine ("Invoke<T> Error - {0} : {1}", ex.GetType().ToString(), ex.Message);
                }
            }
            else
            {
                action (control);
            }
        }

        public static int IndexOf (this MixerControls.MixerControl [] array, MixerControls.MixerControl that)
        {
            int index = 0;
            foreach (MixerControls.MixerControl i in array)
            {
                if (i == that)
                    return index;

                ++index;
            }

            // Callers must pass an element of the array; anything absent throws.
            throw new Exception ("Couldn't find item");
        }

        public static T Clamp<T> (this T input, T min, T max)
            where T : IComparable<T>
        {
            if (input.CompareTo (max) > 0)
                return max;

            if (input.CompareTo (min) < 0)
                return min;

            return input;
        }
    }
}
