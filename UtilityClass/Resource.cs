using System.Drawing;

namespace UtilityClass
{
    /// <summary>
    /// The images of the dialogs, embedded from the Resources folder.
    /// </summary>
    internal static class Resource
    {
        internal static Bitmap closeTransparent
        {
            get { return Load("closeTransparent.png"); }
        }

        internal static Bitmap icon
        {
            get { return Load("icon.png"); }
        }

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resource).Assembly.GetManifestResourceStream("UtilityClass.Resources." + name));
        }
    }
}
