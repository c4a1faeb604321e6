using System.Drawing;
using System.Windows.Forms;

namespace Draberix.Notify
{
    /// <summary>
    /// Pequena janela sem borda que Notify desliza no canto inferior direito da tela.
    /// </summary>
    public class frmNotify : Form
    {
        public Label lblTextNotify;

        public frmNotify()
        {
            this.lblTextNotify = new Label();
            this.lblTextNotify.Dock = DockStyle.Fill;
            this.lblTextNotify.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.lblTextNotify);
            this.BackColor = SystemColors.Info;
            this.ClientSize = new Size(220, 80);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
        }
    }
}
