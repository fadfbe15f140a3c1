using System.Drawing;
using System.Windows.Forms;

namespace UtilityClass
{
    /// <summary>
    /// A check box whose box is drawn as tall as the control, so it scales with its Size.
    /// </summary>
    public class ResizableCheckBox : CheckBox
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int side = ClientSize.Height - 1;
            e.Graphics.Clear(BackColor);
            ControlPaint.DrawCheckBox(e.Graphics, new Rectangle(0, 0, side, side), Checked ? ButtonState.Checked : ButtonState.Normal);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(side + 3, 0, ClientSize.Width - side - 3, ClientSize.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
