using System.Drawing;

namespace FenriZo.Properties
{
    /// <summary>
    /// The images of the WinForms settings window, embedded from the Resources folder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap CloseBlack
        {
            get { return Load("CloseBlack.png"); }
        }

        internal static Bitmap reveal
        {
            get { return Load("reveal.png"); }
        }

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("FenriZo.Resources." + name));
        }
    }
}
