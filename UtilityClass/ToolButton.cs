using System.Windows.Forms;

namespace UtilityClass
{
    /// <summary>
    /// A flat, borderless button for a dialog's header strip, showing only its background image.
    /// </summary>
    public class ToolButton : Button
    {
        public ToolButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            TabStop = false;
        }
    }
}
