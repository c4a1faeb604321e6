using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Draberix.Class;

namespace Draberix.Controls
{
    public enum enmAutoTypeValue { Text, Int }

    /// <summary>
    /// TextBox que lê e grava o texto como número ou data e muda de cor com o foco.
    /// </summary>
    public class kcmTextBox : TextBox
    {
        private Color _UnSelectedColor = SystemColors.Window;

        public kcmTextBox(IContainer container)
        {
            container.Add(this);
        }

        public enmAutoTypeValue AutoTypeValue { get; set; }

        public Color SelectedColor { get; set; } = SystemColors.Info;

        public Color UnSelectedColor
        {
            get { return _UnSelectedColor; }
            set
            {
                _UnSelectedColor = value;
                if (!Focused) BackColor = value;
            }
        }

        /// <summary>
        /// Um texto que não é número inteiro dá 0.
        /// </summary>
        public int AsInt
        {
            get { return Text.ToInt(); }
            set { Text = value.ToString(); }
        }

        public decimal AsDecimal
        {
            get { decimal d; return decimal.TryParse(Text, out d) ? d : 0; }
            set { Text = value.ToString(); }
        }

        public DateTime AsDateTime
        {
            get { DateTime d; return DateTime.TryParse(Text, out d) ? d : DateTime.MinValue; }
            set { Text = value.ToString(); }
        }

        /// <summary>
        /// Em Int só passam dígitos, o sinal de menos e as teclas de controle.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (AutoTypeValue == enmAutoTypeValue.Int && !char.IsDigit(e.KeyChar) && e.KeyChar != '-' && !char.IsControl(e.KeyChar))
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            BackColor = SelectedColor;
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            BackColor = UnSelectedColor;
            base.OnLeave(e);
        }
    }
}
