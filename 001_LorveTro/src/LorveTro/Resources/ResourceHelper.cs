/*
 * Supplies the program icon and the button images from resources in the LorveTro assembly,
 * addressed by pack URIs under Resources/Images. Each image property builds a new object from its
 * fixed URI on every read, so nothing is cached or shared between callers. The icon goes through
 * GetStream and GetIcon, which log a load failure and return null instead of throwing.
 */
using Talsatec;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace LorveTro.Resources
{
    public static class ResourceHelper
    {
        #region Properties

        /// <summary>
        /// Reloads the icon on each access and yields null if loading failed, so callers must
        /// accept a missing icon.
        /// </summary>
        public static Icon ProgramIcon { get => GetIcon(ProgramIconUri); }

        /// <summary>
        /// Each read constructs a fresh BitmapImage from its pack URI.
        /// </summary>
        public static BitmapImage OnImage { get => new BitmapImage(OnUri); }
        public static BitmapImage OffImage { get => new BitmapImage(OffUri); }
        public static BitmapImage LeftArrowImage { get => new BitmapImage(LeftArrowUri); }
        public static BitmapImage RightArrowImage { get => new BitmapImage(RightArrowUri); }


        #endregion

        #region Fields

        /// <summary>
        ///     Resource locations for xaml pages
        /// </summary>
        private const string AppPack = "pack://application:,,,/LorveTro;";
        private const string ResourceURI = "pack://application:,,,/LorveTro;component/Resources/";
        private const string ImageURI = "pack://application:,,,/LorveTro;component/Resources/Images/";

        #endregion

        #region Constants

        private static readonly Uri ProgramIconUri = new Uri($"{ImageURI}LorveTro.ico");
        private static readonly Uri OnUri = new Uri($"{ImageURI}On.png");
        private static readonly Uri OffUri = new Uri($"{ImageURI}Off.png");
        private static readonly Uri LeftArrowUri = new Uri($"{ImageURI}LeftArrow.png");
        private static readonly Uri RightArrowUri = new Uri($"{ImageURI}RightArrow.png");

        #endregion

        #region Methods

        public static Stream GetStream(Uri uri)
        {
            return Application.GetResourceStream(uri).Stream;
        }

        public static Icon GetIcon(Uri uri)
        {
            // Starts as null so that a failure in GetStream or in parsing the icon data is logged
            // and then falls through to return null.
            Icon icon = null;
            try
            {
                // Convert Icon to file stream and create Icon
                using (Stream stream = GetStream(uri))
                {
                    icon = new Icon(stream);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
            return icon;
        }

        #endregion
    }
}
