using System.Drawing.Drawing2D;

namespace ExtendedGraphics
{
    /// <summary>
    /// The outline of a rectangle with rounded corners.
    /// </summary>
    public static class RoundedRectangle
    {
        private const int Radius = 10;

        public static GraphicsPath Create(int x, int y, int width, int height)
        {
            int diameter = Radius * 2;
            GraphicsPath path = new GraphicsPath();
            path.AddArc(x, y, diameter, diameter, 180, 90);
            path.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
            path.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
            path.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
