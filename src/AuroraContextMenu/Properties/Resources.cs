using System.Drawing;

namespace AuroraContextMenu.Properties
{
    internal static class Resources
    {
        // The embedded logo.png; its art is missing, a blank white placeholder stands in.
        internal static Bitmap logo
        {
            get
            {
                // Each read makes a new Bitmap; the caller owns and disposes it.
                return new Bitmap(typeof(Resources), "logo.png");
            }
        }
    }
}
