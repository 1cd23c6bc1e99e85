/*
 * Shows one image chosen by internalValue and reports the title at the same index as its text.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MixerControls
{
    public class PushButton : MixerControl
    {
        /// <summary>
        /// Titles are stored in the order added, so title i goes with imageList[i].
        /// </summary>
        List<string> titleList = new List<string>();

        public void AddTile(string title)
        {
            titleList.Add(title);
        }

        public override void Render(Graphics gdi, Rectangle clipRect)
        {
            if (!boundary.IntersectsWith(clipRect) || !Visible)
                return;

            gdi.DrawImage(imageList[internalValue], boundary);
        }

        public override string ToString()
        {
            // Returns an empty string when fewer titles than internalValue + 1 were added.
            return internalValue < titleList.Count ? titleList[internalValue] : "";
        }
    }
}
