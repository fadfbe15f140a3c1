using System.Resources;

namespace ValteVex
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ValteVex.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// The VML drawing of an xlsx signature line: {0} left, {1} top, {2} width, {3} height (pt),
        /// {4} the image relationship id, {5} the signature line id, {6} the provider id.
        /// </summary>
        internal static string vmlDrawing1
        {
            get { return ResourceManager.GetString("vmlDrawing1"); }
        }
    }
}
