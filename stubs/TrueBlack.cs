// Stand-in for the maker's TrueBlack screen shader, a renderer that can't be had here. It reports
// that it is not supported, so LorveTro tints the screen with its OverlayWindow instead; its other
// members hold no state and draw nothing. On Windows the real shader replaces this file.
using System.Windows.Media;

namespace TrueBlack
{
    public enum TintType
    {
        Screen,
        True_Black
    }

    public static class Shader
    {
        public static bool IsSupported
        {
            get { return false; }
        }

        public static bool Enabled { get; set; }

        public static void Reset()
        {
        }

        public static void SetTintType(TintType tintType)
        {
        }

        public static void SetColour(Color colour, float intensity)
        {
        }

        public static void SetIntensity(float intensity)
        {
        }

        public static void Update()
        {
        }

        public static void Uninitialize()
        {
        }
    }
}
