/*
 * Edits three shared settings in Gbl.Conf: the web service address, the interval in minutes for
 * checking new orders, and a security password. Load copies the stored values into the boxes.
 * ToConfirm checks the interval, writes the values back, replaces the global web service client,
 * saves, and then runs the connection and version checks. Any exception in those steps shows the
 * invalid-address warning and leaves the form open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Draberix.Models;
using Draberix.Controls;
using MobiFunctions;

namespace MVSellerDesk
{
	public class frmConfig : mdlBaseEdit
	{
		private GroupBox grpTempPedidos;
		private kcmTextBox txtTempo;
		private Label lblTempo;
		private Label lblMin;
		private GroupBox grpEndWebService;
		private Label lblEndWebService;
		private kcmTextBox txtEndWebService;
		private GroupBox grpSenhaPalm;
		private Label label1;
		private kcmTextBox txtSenhaPalm;
		private System.ComponentModel.IContainer components = null;

		public frmConfig()
		{
			InitializeComponent();
		}

		private void frmConfig_Load(object sender, EventArgs e)
		{
			//CarregaCampos
			this.txtEndWebService.Text = Gbl.Conf.EndWebService;
			this.txtTempo.AsInt = Gbl.Conf.TempoVerifica;
			this.txtSenhaPalm.Text = Gbl.Conf.SenhaPalm;
			// Starts with focus in the address box, the first group on the tab.
			this.txtEndWebService.Select();
		}

		public override void ToConfirm()
		{
			// Zero is accepted; only negative minutes are rejected.
			if (txtTempo.AsInt >= 0)
			{
				try
				{
					Gbl.Conf.TempoVerifica = this.txtTempo.AsInt;
					Gbl.Conf.EndWebService = this.txtEndWebService.Text;
					// Load shows the stored value, so an untouched box matches it and is not
					// encrypted a second time.
					if (Gbl.Conf.SenhaPalm != this.txtSenhaPalm.Text)
					{
						// The stored value is the output of Funcoes.Crypto, not the typed text.
						Gbl.Conf.SenhaPalm = Funcoes.Crypto(this.txtSenhaPalm.Text);
					}

					//Recria WebService
					if (Gbl.WebService != null) Gbl.WebService.Dispose(); 
					// The new client uses the address just entered, even if the save below fails.
					Gbl.WebService = new WsMvSeller.Service(); 
					Gbl.WebService.Url = Gbl.Conf.EndWebService; 

					// If saving returns false, the form stays open and this method shows no
					// message.
					if (Gbl.SalvaConfig())
					{
						if (Gbl.VerificarConexaoWebService())
						{
							if (Gbl.VerificarVrsWebService())
							{
								Draberix.Functions.Utils.Sleep(2);
								Draberix.Dialog.Msg.Information("Configurações salvas com sucesso!"); 
							}
						}
						// The form closes after a successful save even when the connection or
						// version check fails; only the success message depends on them.
						base.ToConfirm();
					}
				}
				catch
				{
					// The warning names the address, but it appears for any exception thrown in
					// the block above.
					Draberix.Dialog.Msg.Warning("O endereço do Web Service é inválido.");
				}
			}
			else
			{
				Draberix.Dialog.Msg.Information("Valor de tempo inválido.");
			}
		}

		/// <summary>
		/// Selecting all text on focus or click means typing replaces the whole hidden value.
		/// </summary>
		private void txtSenhaPalm_Enter(object sender, EventArgs e)
		{
			this.txtSenhaPalm.SelectAll();
		}

		private void txtSenhaPalm_MouseClick(object sender, MouseEventArgs e)
		{
			this.txtSenhaPalm.SelectAll();
		}

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConfig));
			this.grpTempPedidos = new System.Windows.Forms.GroupBox();
			this.lblMin = new System.Windows.Forms.Label();
			this.txtTempo = new Draberix.Controls.kcmTextBox(this.components);
			this.lblTempo = new System.Windows.Forms.Label();
			this.grpEndWebService = new System.Windows.Forms.GroupBox();
			this.lblEndWebService = new System.Windows.Forms.Label();
			this.txtEndWebService = new Draberix.Controls.kcmTextBox(this.components);
			this.grpSenhaPalm = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtSenhaPalm = new Draberix.Controls.kcmTextBox(this.components);
			this.tbGeneral.SuspendLayout();
			this.tcEdit.SuspendLayout();
			this.grpTempPedidos.SuspendLayout();
			this.grpEndWebService.SuspendLayout();
			this.grpSenhaPalm.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbGeneral
			// 
			this.tbGeneral.Controls.Add(this.grpSenhaPalm);
			this.tbGeneral.Controls.Add(this.grpEndWebService);
			this.tbGeneral.Controls.Add(this.grpTempPedidos);
			this.tbGeneral.Size = new System.Drawing.Size(297, 229);
			// 
			// tcEdit
			// 
			this.tcEdit.Controls.Add(this.tbGeneral);
			this.tcEdit.Size = new System.Drawing.Size(305, 255);
			this.tcEdit.TabIndex = 0;
			// 
			// btnCancelar
			// 
			this.btnCancelar.Location = new System.Drawing.Point(224, 266);
			this.btnCancelar.TabIndex = 2;
			// 
			// btnConfirmar
			// 
			this.btnConfirmar.Location = new System.Drawing.Point(130, 266);
			this.btnConfirmar.TabIndex = 1;
			// 
			// grpTempPedidos
			// 
			this.grpTempPedidos.Controls.Add(this.lblMin);
			this.grpTempPedidos.Controls.Add(this.txtTempo);
			this.grpTempPedidos.Controls.Add(this.lblTempo);
			this.grpTempPedidos.Location = new System.Drawing.Point(6, 80);
			this.grpTempPedidos.Name = "grpTempPedidos";
			this.grpTempPedidos.Size = new System.Drawing.Size(285, 68);
			this.grpTempPedidos.TabIndex = 1;
			this.grpTempPedidos.TabStop = false;
			this.grpTempPedidos.Text = "Verificação de Novos Pedidos";
			// 
			// lblMin
			// 
			this.lblMin.AutoSize = true;
			this.lblMin.Location = new System.Drawing.Point(140, 39);
			this.lblMin.Name = "lblMin";
			this.lblMin.Size = new System.Drawing.Size(26, 13);
			this.lblMin.TabIndex = 2;
			this.lblMin.Text = "min.";
			// 
			// txtTempo
			// 
			this.txtTempo.AsDateTime = new System.DateTime(2008, 1, 23, 10, 8, 14, 830);
			this.txtTempo.AsDecimal = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.txtTempo.AutoTypeValue = Draberix.Controls.enmAutoTypeValue.Int;
			this.txtTempo.Location = new System.Drawing.Point(10, 36);
			this.txtTempo.Name = "txtTempo";
			this.txtTempo.SelectedColor = System.Drawing.SystemColors.Info;
			this.txtTempo.Size = new System.Drawing.Size(124, 20);
			this.txtTempo.TabIndex = 1;
			this.txtTempo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtTempo.UnSelectedColor = System.Drawing.SystemColors.Window;
			// 
			// lblTempo
			// 
			this.lblTempo.AutoSize = true;
			this.lblTempo.Location = new System.Drawing.Point(7, 20);
			this.lblTempo.Name = "lblTempo";
			this.lblTempo.Size = new System.Drawing.Size(43, 13);
			this.lblTempo.TabIndex = 0;
			this.lblTempo.Text = "Tempo:";
			// 
			// grpEndWebService
			// 
			this.grpEndWebService.Controls.Add(this.lblEndWebService);
			this.grpEndWebService.Controls.Add(this.txtEndWebService);
			this.grpEndWebService.Location = new System.Drawing.Point(6, 7);
			this.grpEndWebService.Name = "grpEndWebService";
			this.grpEndWebService.Size = new System.Drawing.Size(285, 67);
			this.grpEndWebService.TabIndex = 0;
			this.grpEndWebService.TabStop = false;
			this.grpEndWebService.Text = "WebService";
			// 
			// lblEndWebService
			// 
			this.lblEndWebService.AutoSize = true;
			this.lblEndWebService.Location = new System.Drawing.Point(7, 16);
			this.lblEndWebService.Name = "lblEndWebService";
			this.lblEndWebService.Size = new System.Drawing.Size(87, 13);
			this.lblEndWebService.TabIndex = 0;
			this.lblEndWebService.Text = "Endereço (URL):";
			// 
			// txtEndWebService
			// 
			this.txtEndWebService.AsDateTime = new System.DateTime(2008, 1, 23, 10, 8, 14, 799);
			this.txtEndWebService.AsDecimal = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.txtEndWebService.Location = new System.Drawing.Point(10, 32);
			this.txtEndWebService.Name = "txtEndWebService";
			this.txtEndWebService.SelectedColor = System.Drawing.SystemColors.Info;
			this.txtEndWebService.Size = new System.Drawing.Size(269, 20);
			this.txtEndWebService.TabIndex = 1;
			this.txtEndWebService.UnSelectedColor = System.Drawing.SystemColors.Window;
			// 
			// grpSenhaPalm
			// 
			this.grpSenhaPalm.Controls.Add(this.label1);
			this.grpSenhaPalm.Controls.Add(this.txtSenhaPalm);
			this.grpSenhaPalm.Location = new System.Drawing.Point(6, 154);
			this.grpSenhaPalm.Name = "grpSenhaPalm";
			this.grpSenhaPalm.Size = new System.Drawing.Size(285, 67);
			this.grpSenhaPalm.TabIndex = 2;
			this.grpSenhaPalm.TabStop = false;
			this.grpSenhaPalm.Text = "Configurações do Palm";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(111, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Senha de Segurança:";
			// 
			// txtSenhaPalm
			// 
			this.txtSenhaPalm.AsDateTime = new System.DateTime(2008, 1, 23, 10, 13, 24, 297);
			this.txtSenhaPalm.AsDecimal = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.txtSenhaPalm.Location = new System.Drawing.Point(10, 32);
			this.txtSenhaPalm.Name = "txtSenhaPalm";
			this.txtSenhaPalm.PasswordChar = '*';
			this.txtSenhaPalm.SelectedColor = System.Drawing.SystemColors.Info;
			this.txtSenhaPalm.Size = new System.Drawing.Size(269, 20);
			this.txtSenhaPalm.TabIndex = 1;
			this.txtSenhaPalm.UnSelectedColor = System.Drawing.SystemColors.Window;
			this.txtSenhaPalm.Enter += new System.EventHandler(this.txtSenhaPalm_Enter);
			this.txtSenhaPalm.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtSenhaPalm_MouseClick);
			// 
			// frmConfig
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(319, 295);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmConfig";
			this.Text = "Configurações [MvSellerDesk]";
			this.Load += new System.EventHandler(this.frmConfig_Load);
			this.tbGeneral.ResumeLayout(false);
			this.tcEdit.ResumeLayout(false);
			this.grpTempPedidos.ResumeLayout(false);
			this.grpTempPedidos.PerformLayout();
			this.grpEndWebService.ResumeLayout(false);
			this.grpEndWebService.PerformLayout();
			this.grpSenhaPalm.ResumeLayout(false);
			this.grpSenhaPalm.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
