using Draberix.Solus.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MVSellerDesk
{
    public class Splash : Form
    {
        private PictureBox pcbSplash;

        private Label lblDescEmp;

        private Label lblCop;

        private Label lblDireito;

        private Label label1;

        /// <summary>
        /// Public so callers can replace the placeholder company name after construction; it sits
        /// just right of the licensing label at x=294.
        /// </summary>
        public Label lblNomeEmpresa;

        public Label lblDescVersion;

        private IContainer components = null;

        public Splash()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the component container only on an explicit dispose, not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Splash));
            this.pcbSplash = new PictureBox();
            this.lblDescEmp = new Label();
            this.lblNomeEmpresa = new Label();
            this.lblDescVersion = new Label();
            this.lblCop = new Label();
            this.lblDireito = new Label();
            this.label1 = new Label();
            ((ISupportInitialize)(this.pcbSplash)).BeginInit();
            this.SuspendLayout();
            // 
            // pcbSplash
            // 
            this.pcbSplash.BorderStyle = BorderStyle.FixedSingle;
            this.pcbSplash.Image = (Image)resources.GetObject("pcbSplash.Image");
            this.pcbSplash.InitialImage = null;
            this.pcbSplash.Location = new Point(0, 0);
            this.pcbSplash.Name = "pcbSplash";
            this.pcbSplash.Size = new Size(550, 320);
            this.pcbSplash.TabIndex = 0;
            this.pcbSplash.TabStop = false;
            // 
            // lblDescEmp
            // 
            this.lblDescEmp.AutoSize = true;
            this.lblDescEmp.BackColor = Color.White;
            this.lblDescEmp.Location = new Point(126, 216);
            this.lblDescEmp.Name = "lblDescEmp";
            this.lblDescEmp.Size = new Size(169, 13);
            this.lblDescEmp.TabIndex = 1;
            this.lblDescEmp.Text = "Este Produto está licenciado para:";
            // 
            // lblNomeEmpresa
            // 
            this.lblNomeEmpresa.AutoSize = true;
            this.lblNomeEmpresa.BackColor = Color.White;
            this.lblNomeEmpresa.Location = new Point(294, 216);
            this.lblNomeEmpresa.Name = "lblNomeEmpresa";
            this.lblNomeEmpresa.Size = new Size(94, 13);
            this.lblNomeEmpresa.TabIndex = 1;
            this.lblNomeEmpresa.Text = "Nome da Empresa";
            // 
            // lblDescVersion
            // 
            this.lblDescVersion.AutoSize = true;
            this.lblDescVersion.BackColor = Color.White;
            this.lblDescVersion.Location = new Point(126, 231);
            this.lblDescVersion.Name = "lblDescVersion";
            this.lblDescVersion.Size = new Size(43, 13);
            this.lblDescVersion.TabIndex = 1;
            this.lblDescVersion.Text = "Versão:";
            // 
            // lblCop
            // 
            this.lblCop.AutoSize = true;
            this.lblCop.BackColor = Color.White;
            this.lblCop.Location = new Point(126, 246);
            this.lblCop.Name = "lblCop";
            this.lblCop.Size = new Size(217, 13);
            this.lblCop.TabIndex = 1;
            this.lblCop.Text = "Copyright - 2007. Fabrikam Software.";
            // 
            // lblDireito
            // 
            this.lblDireito.AutoSize = true;
            this.lblDireito.BackColor = Color.White;
            this.lblDireito.Location = new Point(126, 261);
            this.lblDireito.Name = "lblDireito";
            this.lblDireito.Size = new Size(145, 13);
            this.lblDireito.TabIndex = 1;
            this.lblDireito.Text = "Todos os direitos reservados.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.White;
            this.label1.Location = new Point(126, 276);
            this.label1.Name = "label1";
            this.label1.Size = new Size(371, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Este Software é protegido por leis internacionais de direito autorais (copyright)";
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(550, 320);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDireito);
            this.Controls.Add(this.lblCop);
            this.Controls.Add(this.lblDescVersion);
            this.Controls.Add(this.lblNomeEmpresa);
            this.Controls.Add(this.lblDescEmp);
            this.Controls.Add(this.pcbSplash);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Splash";
            ((ISupportInitialize)(this.pcbSplash)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
