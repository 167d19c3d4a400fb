using System.Collections.Generic;
using System.Windows;

namespace LorveTro.Utility
{
    public static class Extensions
    {
        #region Methods

        /// <summary>
        /// The rectangle that covers the Monitor rectangles of all the displays.
        /// </summary>
        public static Rect GetFullscreen(this IEnumerable<DisplayMonitor> displays)
        {
            Rect fullscreen = Rect.Empty;
            foreach (DisplayMonitor display in displays)
            {
                fullscreen = fullscreen.IsEmpty ? display.Monitor : Rect.Union(fullscreen, display.Monitor);
            }
            return fullscreen;
        }

        #endregion
    }
}
