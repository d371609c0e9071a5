/*
 * Builds each status-lamp icon on first read and keeps it in a static field, so later reads return
 * the same Icon. A lamp is a 16x16 bitmap with a 12-pixel dot inset 2 pixels from each edge.
 */
using System.Drawing;

namespace M4.Properties
{
    /// <summary>
    /// The program's images: the status lamps of the status bar, drawn as plain coloured dots.
    /// </summary>
    internal static class Resources
    {
        private static Icon _green1;
        private static Icon _red;

        internal static Icon green1
        {
            get { return _green1 ?? (_green1 = Lamp(Color.LimeGreen)); }
        }

        internal static Icon Red
        {
            get { return _red ?? (_red = Lamp(Color.Red)); }
        }

        private static Icon Lamp(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
            {
                // Clearing to transparent leaves the corners around the dot see-through.
                g.Clear(Color.Transparent);
                g.FillEllipse(brush, 2, 2, 12, 12);
            }
            return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
