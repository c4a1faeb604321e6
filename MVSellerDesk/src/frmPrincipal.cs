/*
 * Runs a mostly hidden main window that checks a web service on a timer for new orders, downloads
 * them, records each order file from the Pedidos folder under the startup path, and sends data
 * updates. On load, iniciaPrograma reads settings from Gbl.Conf and starts tmrPrincipal only when
 * the settings are complete. Each tick tests the connection, downloads orders, records the files
 * through GravaPedidos, and sends updates if changes were seen since the previous tick. Most
 * main-menu and tray-menu handlers do the same steps on demand, stopping the timer while they run
 * so that a tick cannot overlap them. State is shared through Gbl, which holds the settings, the
 * web service proxy, the login and the timestamp dtOldProc.
 */
using System;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Draberix.Solus;
using Draberix.Notify;
using Draberix.Models;
using Draberix.Sql_Assistant;
using Draberix.Class;
using MobiFunctions;
using Draberix.Dialog;
using System.Net.NetworkInformation;

namespace MVSellerDesk
{
    /// <summary>
    /// The form starts minimized and hidden, and the tray icon's context menu repeats the main
    /// menu's send, check, settings and exit actions.
    /// </summary>
    public class frmPrincipal : Draberix.Models.mdlMain
    {
        private NotifyIcon ntfMvsTaskBar;
        private MenuStrip mnPrincipal;
        private ToolStripMenuItem mniPacotDados;
        private ToolStripMenuItem mniEnviaPacoteDados;
        private ToolStripMenuItem mniPedidos;
        private ToolStripMenuItem mniVerificaPedidos;
        private ToolStripMenuItem mniConfiguracoes;
        private ToolStripMenuItem mniFechar;
        private ContextMenuStrip cmsTaskBar;
        private ToolStripMenuItem cmsiEnviaAtu;
        private ToolStripMenuItem cmsiVerificaPedidos;
        private ToolStripMenuItem cmsiConfiguracao;
        private ToolStripMenuItem cmsiFechar;
        /// <summary>
        /// The interval is TempoVerifica minutes in milliseconds. Each tick stops the timer during
        /// its work and restarts it in finally, so ticks do not stack.
        /// </summary>
        public System.Windows.Forms.Timer tmrPrincipal;
        private ToolStripMenuItem mniLogoff;
        private StatusStrip sttPrincipal;
        private ToolStripStatusLabel lblUsuario;
        private ToolStripStatusLabel lblSeparator;
        private ToolStripStatusLabel lblData;
        private ToolStripStatusLabel lblSeparator2;
        private ToolStripProgressBar prgPrincipal;
        /// <summary>
        /// Holds the tray icon, its context menu and the timer, which are all created with this
        /// container, and Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Counter for backup file names. It only grows, and it restarts at zero with each run.
        /// </summary>
        private int indexParaBackups = 0;
        /// <summary>
        /// Gets no items from the designer. Its items come from GetUtilMenu in iniciaPrograma.
        /// </summary>
        private ToolStripMenuItem mnUtilitarios;

        public frmPrincipal()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Starts the program in the tray. The timer and the tray icon are set up only when the
        /// address, the interval and the password are all filled in.
        /// </summary>
        private void iniciaPrograma()
        {
            lblUsuario.Text = "Usuário: " + Gbl.Dados.lgn.Usuario;
            UserLogged(Gbl.Dados.lgn.Usuario);
            // The items are appended rather than replaced, so this must run only once. The Load
            // handler is its only caller.
            mnUtilitarios.DropDownItems.AddRange(GetUtilMenu());

            lblData.Text = "Data: " + DateTime.Now.ToString("dd/MM/yyyy");

            // The window is hidden and minimized, so after startup the tray icon is the only way
            // to reach the application.
            this.Visible = false;
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Minimized;

            // The settings must be loaded before the check below, because that check reads
            // Gbl.Conf.
            Gbl.CarregaConfig();
            if ((Gbl.Conf.EndWebService == "") ||
                (Gbl.Conf.TempoVerifica <= 0) || (Gbl.Conf.SenhaPalm == ""))
            {
                Msg.Warning("O sistema não foi configurado e portanto não funcionará corretamente.\r\n");
            }
            else
            {
                // For example, a TempoVerifica of 3 gives 180000 ms. The product is an int, so
                // 35791 minutes is the largest value that fits.
                if (Gbl.Conf.TempoVerifica > 0)
                    tmrPrincipal.Interval = Gbl.Conf.TempoVerifica * 60000;
                else
                    tmrPrincipal.Interval = 5 * 60000;     // Em milessegundos
                // The timer starts before the URL is set and the connection is tested. Its first
                // tick comes only after one full interval.
                tmrPrincipal.Start();
                try
                {
                    // An invalid address makes the setter throw. The warning is shown and startup
                    // carries on with the previous URL.
                    Gbl.WebService.Url = Gbl.Conf.EndWebService != "" ? Gbl.Conf.EndWebService : Gbl.WebService.Url;
                }
                catch
                {
                    Msg.Warning("O endereço do web service está incorreto!");
                }
                // The result is not used here. A failed test only shows the balloon when it
                // throws, and startup continues either way.
                TestaConexao();
                Gbl.VerificaErro();
                ntfMvsTaskBar.Visible = true;
                this.Text = "::.MvSeller - Desktop Version" + "  [" + Application.ProductVersion + "]";
            }
        }

        /// <summary>
        /// Returns true only if every file listed in Pedidos was deserialized, backed up, recorded
        /// and then confirmed deleted. A file that fails at any step is left in place and is not
        /// counted.
        /// </summary>
        private bool GravaPedidos()
        {
            // This runs on the UI thread, so the form stops responding for one second plus half a
            // second per file; four files take three seconds.
            System.Threading.Thread.Sleep(1000);
            // GetFiles throws if the Pedidos folder does not exist. The timer tick catches and
            // logs that error, but the menu handlers have no catch around this call.
            string[] fl = Directory.GetFiles(Application.StartupPath + @"\Pedidos\");
            int cont = 0;
            if (fl.Length != 0)
            {
                for (int i = 0; i < fl.Length; i++)
                {
                    System.Threading.Thread.Sleep(500);
                    string str = Path.GetFileName(fl[i]);
                    // The first six characters of the name are split into three two-digit parts
                    // joined by slashes. A name shorter than six characters makes Substring throw
                    // here, before the try below.
                    DateTime dt = ConvertValue.ToDateTime(str.Substring(0, 2) + "/" + str.Substring(2, 2) + "/" + str.Substring(4, 2));
                    // A file removed between listing and this check is skipped and not counted, so
                    // the method then returns false.
                    if (File.Exists(fl[i]))
                    {
                        if (!Directory.Exists(Application.StartupPath + @"\BKPFILES\"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + @"\BKPFILES\");
                        }

                        FileInfo f = new FileInfo(fl[i]);
                        try
                        {
                            // If deserialization fails, the catch below shows the message, leaves
                            // the file in place and moves on to the next one.
                            Pedido ped = (Pedido)Draberix.Serialization.Srl.Deserialize(fl[i], typeof(Pedido));
                            // hh is the 12-hour clock, so the time part alone can repeat within a
                            // run; the running counter keeps each name distinct, since File.Copy
                            // without overwrite throws if the target exists. The third backup of a
                            // run ends in "_3.mvs".
                            string nomeArq = "BKPPEDIDO_" + DateTime.Now.ToString("ddMMyyyy") + "_" + DateTime.Now.ToString("hhmmss")+"_" + ++indexParaBackups;
                            // The backup is copied before the order is recorded, so the original
                            // file is kept in BKPFILES even if recording fails.
                            File.Copy(fl[i], Application.StartupPath + @"\BKPFILES\" + nomeArq + ".mvs");
                            // When GravaPedido returns false, the loop goes to the next file with
                            // no message, and this file is not counted.
                            if (Gbl.GravaPedido(ped,ped.DhEmissao))
                            {
                                // The file is deleted only after a successful record. Files that
                                // fail stay in Pedidos and are read again on the next pass.
                                File.Delete(fl[i]);
                                // The file counts only if it is really gone after the delete,
                                // which keeps the returned total accurate.
                                if (!File.Exists(fl[i]))
                                {
                                    cont++;
                                    continue;
                                }
                                else
                                {
                                    Draberix.Dialog.Msg.Information("Arquivo: " + fl[i] + "não foi excluido!");
                                    continue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is handled here, so a bad file found during a timer tick
                            // still opens this dialog and does not reach the tick's log.
                            Draberix.Dialog.Msg.Information(ex.Message);
                            continue;
                        }
                    }
                }
            }
            // True only when every listed file was recorded and removed. An empty folder gives 0
            // == 0, so it also returns true.
            return (cont == fl.Length);
        }

        /// <summary>
        /// Stopping and starting the timer makes the countdown begin again with the new interval.
        /// </summary>
        private void AlterConfig()
        {
            frmConfig frm = new frmConfig();
            // Only a confirmed dialog resets the timer. The new interval is read from Gbl.Conf
            // after the dialog closes.
            if (frm.Confirmed())
            {
                tmrPrincipal.Stop();
                if (Gbl.Conf.TempoVerifica > 0)
                    tmrPrincipal.Interval = Gbl.Conf.TempoVerifica * 60000;
                else
                    tmrPrincipal.Interval = 5 * 60000;     // Em milessegundos
                tmrPrincipal.Start();
            }
        }

        /// <summary>
        /// Asks the service how many orders are waiting. Returns true only when there were some and
        /// the user agreed to download them, in which case RecebePedidos has already run.
        /// </summary>
        private bool VerificaPedidos()
        {
            int pedidos = Gbl.VerificaQtdePedidos();
            if (pedidos > 0)
            {
                if (Msg.Question("Existem " + pedidos.ToString() + " Pedido(s) não recebidos. Deseja baixa-los agora?"))
                {
                    Gbl.RecebePedidos();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                Msg.Information("Não existem novos pedidos.");
                return false;
            }
        }

        /// <summary>
        /// Called at startup and at the start of each tick. The tick does its order and update work
        /// only when this returns true.
        /// </summary>
        private bool TestaConexao()
        {
            try
            {
                // A false result without an exception shows no balloon. Only a thrown error shows
                // it.
                return Gbl.WebService.TestConnection();
            }
            catch
            {
                ntfMvsTaskBar.ShowBalloonTip(3000, "MvSeller", "Falha de Conexão com a Web.", ToolTipIcon.Warning);
                return false;
            }
        }

        private void EnviarPacoteDados()
        {
            // The timer is held so a tick cannot download or send at the same time as the manual
            // send.
            tmrPrincipal.Stop();
            prgPrincipal.Value = 25;
            // The manual send passes true for both flags, while the timer tick passes false for
            // both.
            Gbl.EnviaAtualizacao(true, true);
            // Setting the bar to 100 and then 0 shows completion and leaves it empty for the next
            // run.
            prgPrincipal.Value = 100;
            prgPrincipal.Value = 0;
            tmrPrincipal.Start();

        }
        #region Forms Controls Events

        /// <summary>
        /// All startup work runs here rather than in the constructor, after InitializeComponent has
        /// created the controls.
        /// </summary>
        private void frmPrincipal_Load(object sender, EventArgs e)
        {
            iniciaPrograma();
        }

        private void frmPrincipal_Deactivate(object sender, EventArgs e)
        {
            // Hiding a minimized form leaves only the tray icon. A double-click on the icon brings
            // the form back.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Visible = false;
            }
        }

        private void ntfMvsTaskBar_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The form is restored maximized, not at its earlier size, and only when it is
            // currently minimized.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Visible = true;
                this.WindowState = FormWindowState.Maximized;
            }
        }

        private void cmsiFechar_Click(object sender, EventArgs e)
        {
            // Exit closes the forms, and Dispose then hides the tray icon so the icon does not
            // stay in the tray.
            Application.Exit();
        }

        private void mniFechar_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void cmsiConfiguracao_Click(object sender, EventArgs e)
        {
            // The timer is held while the admin login and settings are open, so a tick cannot run
            // meanwhile. Calling Start after AlterConfig has no further effect on an already
            // running timer.
            tmrPrincipal.Stop();
            CustomLogin lgn = new LoginAdm(Gbl.Dados.db,Gbl.Dados.dbu);
            if (lgn.Show())
            {
                AlterConfig();
            }
            tmrPrincipal.Start();
        }

        private void mniConfiguracoes_Click(object sender, EventArgs e)
        {
            // Same steps as the tray-menu settings handler: the timer is held during the admin
            // login and any settings change, then started again.
            tmrPrincipal.Stop();
            CustomLogin lgn = new LoginAdm(Gbl.Dados.db,Gbl.Dados.dbu);
            if (lgn.Show())
            {
                AlterConfig();
            }
            tmrPrincipal.Start();
        }

        private void mniEnviaPacoteDados_Click(object sender, EventArgs e)
        {
            EnviarPacoteDados();
        }

        private void mniVerificaPedidos_Click(object sender, EventArgs e)
        {
            // If either check fails, the handler returns before the timer is stopped, so the timer
            // is left as it was.
            if (!Gbl.VerificarConexaoWebService()) return;
            if (!Gbl.VerificarVrsWebService()) return;
            tmrPrincipal.Stop();
            prgPrincipal.Value = 25;
            // GravaPedidos runs only when the user agreed to download.
            if (VerificaPedidos())
            {
                // The success box appears only when every file was recorded. A partial result
                // shows only the per-file dialogs raised inside GravaPedidos.
                if (GravaPedidos())
                {
                    MessageBox.Show("Pedidos recebidos e processados com sucesso!", "Aviso!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            prgPrincipal.Value = 100;
            prgPrincipal.Value = 0;
            tmrPrincipal.Start();
        }

        private void cmsiVerificaPedidos_Click(object sender, EventArgs e)
        {
            // Same flow as the main-menu order check: the connection and version checks come
            // first, then the timer is held while orders are downloaded and recorded.
            if (!Gbl.VerificarConexaoWebService()) return;
            if (!Gbl.VerificarVrsWebService()) return;
            tmrPrincipal.Stop();
            prgPrincipal.Value = 25;
            if (VerificaPedidos())
            {
                if (GravaPedidos())
                {
                    MessageBox.Show("Pedidos recebidos e processados com sucesso!", "Aviso!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            prgPrincipal.Value = 100;
            prgPrincipal.Value = 0;
            tmrPrincipal.Start();
        }

        private void cmsiEnviaAtu_Click(object sender, EventArgs e)
        {
            // Sends the same update as EnviarPacoteDados, but without moving the progress bar.
            tmrPrincipal.Stop();
            Gbl.EnviaAtualizacao(true, true);
            tmrPrincipal.Start();
        }

        private void mniLogoff_Click(object sender, EventArgs e)
        {
            tmrPrincipal.Stop();
            // A cancelled or failed login closes the whole application.
            if (!Gbl.Dados.lgn.Show())
            {
                Application.Exit();
            }
            else
            {
                // The label shows the user from the new login. The status strip is hidden by the
                // designer, so the label may not be on screen.
                lblUsuario.Text = "Usuário: " + Gbl.Dados.lgn.Usuario;
            }
            tmrPrincipal.Start();
        }

        #endregion Forms Controls Events

        /// <summary>
        /// Each tick runs this sequence: check for changes, test the connection, download orders,
        /// notify if new files arrived, record the files, send updates if needed, and check for
        /// errors.
        /// </summary>
        private void tmrPrincipal_Tick(object sender, EventArgs e)
        {
            try
            {
                // The change check must use the previous timestamp, so it has to run before
                // dtOldProc moves to now.
                bool houveAlteracoes = Gbl.HouveAlteracoes(Gbl.dtOldProc);
                Gbl.dtOldProc = DateTime.Now;
                // Lets pending window messages run before the blocking network and file work that
                // follows.
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
                tmrPrincipal.Stop();

                if (TestaConexao())
                {
                    string[] fl = Directory.GetFiles(Application.StartupPath + @"\Pedidos\");
                    // Files are counted before and after the download. Going from 2 to 5 files
                    // shows the notice, while an unchanged count shows nothing.
                    int pedQtd = fl.Length;
                    prgPrincipal.Value = 5;
                    // The download starts without the question that VerificaPedidos asks, because
                    // this path runs unattended.
                    Gbl.RecebePedidos();

                    prgPrincipal.Value = 25;
                    fl = Directory.GetFiles(Application.StartupPath + @"\Pedidos\");
                    int pedQtdPs = fl.Length;
                    if (pedQtdPs > pedQtd)
                    {
                        frmNotify frmN = new frmNotify();
                        frmN.lblTextNotify.Text = "Você recebeu novos pedidos.";
                        Gbl.not = new Notify(frmN, 1, 10);
                        Gbl.not.showNotify();
                    }
                    // The result is not used here. Files that fail stay in Pedidos and are tried
                    // again on the next tick.
                    GravaPedidos();
                    prgPrincipal.Value = 50;

                    prgPrincipal.Value = 75;
                    if (houveAlteracoes)
                    {
                        // Data updates go out on a tick only when changes were seen since the last
                        // tick.
                        Gbl.EnviaAtualizacao(false,false);
                    }
                    // VerificaErro is also called once at startup, after the first connection
                    // test.
                    Gbl.VerificaErro();

                    prgPrincipal.Value = 100;
                    prgPrincipal.Value = 0;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here, so the unattended timer never opens a dialog.
                Gbl.log.Save("Erro no timer principal", ex);
            }
            finally
            {
                // The timer restarts even after an exception or a failed connection test, so the
                // next attempt comes one interval later.
                tmrPrincipal.Start();
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The icon is hidden before the container disposes it, and only when the
                    // container exists.
                    ntfMvsTaskBar.Visible = false;
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, tray icon, context menu, timer and status strip and connects their
        /// events. The timer gets only its Tick handler here, so iniciaPrograma must set its
        /// interval and start it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrincipal));
            this.ntfMvsTaskBar = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsTaskBar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsiEnviaAtu = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiVerificaPedidos = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiConfiguracao = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiFechar = new System.Windows.Forms.ToolStripMenuItem();
            this.mnPrincipal = new System.Windows.Forms.MenuStrip();
            this.mniPacotDados = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEnviaPacoteDados = new System.Windows.Forms.ToolStripMenuItem();
            this.mniPedidos = new System.Windows.Forms.ToolStripMenuItem();
            this.mniVerificaPedidos = new System.Windows.Forms.ToolStripMenuItem();
            this.mniConfiguracoes = new System.Windows.Forms.ToolStripMenuItem();
            this.mnUtilitarios = new System.Windows.Forms.ToolStripMenuItem();
            this.mniLogoff = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFechar = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrPrincipal = new System.Windows.Forms.Timer(this.components);
            this.sttPrincipal = new System.Windows.Forms.StatusStrip();
            this.lblUsuario = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblSeparator = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblData = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblSeparator2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.prgPrincipal = new System.Windows.Forms.ToolStripProgressBar();
            this.cmsTaskBar.SuspendLayout();
            this.mnPrincipal.SuspendLayout();
            this.sttPrincipal.SuspendLayout();
            this.SuspendLayout();
            // 
            // ntfMvsTaskBar
            // 
            this.ntfMvsTaskBar.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.ntfMvsTaskBar.BalloonTipText = "Gerenciador de Pedidos via Celular";
            this.ntfMvsTaskBar.BalloonTipTitle = "MvSellerDesk";
            this.ntfMvsTaskBar.ContextMenuStrip = this.cmsTaskBar;
            this.ntfMvsTaskBar.Icon = ((System.Drawing.Icon)(resources.GetObject("ntfMvsTaskBar.Icon")));
            this.ntfMvsTaskBar.Text = "MvSellerDesk";
            this.ntfMvsTaskBar.Visible = true;
            this.ntfMvsTaskBar.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ntfMvsTaskBar_MouseDoubleClick);
            // 
            // cmsTaskBar
            // 
            this.cmsTaskBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsiEnviaAtu,
            this.cmsiVerificaPedidos,
            this.cmsiConfiguracao,
            this.cmsiFechar});
            this.cmsTaskBar.Name = "cmsTaskBar";
            this.cmsTaskBar.Size = new System.Drawing.Size(179, 92);
            // 
            // cmsiEnviaAtu
            // 
            this.cmsiEnviaAtu.Image = ((System.Drawing.Image)(resources.GetObject("cmsiEnviaAtu.Image")));
            this.cmsiEnviaAtu.Name = "cmsiEnviaAtu";
            this.cmsiEnviaAtu.Size = new System.Drawing.Size(178, 22);
            this.cmsiEnviaAtu.Text = "Enviar Atualizações";
            this.cmsiEnviaAtu.Click += new System.EventHandler(this.cmsiEnviaAtu_Click);
            // 
            // cmsiVerificaPedidos
            // 
            this.cmsiVerificaPedidos.Image = ((System.Drawing.Image)(resources.GetObject("cmsiVerificaPedidos.Image")));
            this.cmsiVerificaPedidos.Name = "cmsiVerificaPedidos";
            this.cmsiVerificaPedidos.Size = new System.Drawing.Size(178, 22);
            this.cmsiVerificaPedidos.Text = "Verificar Pedidos";
            this.cmsiVerificaPedidos.Click += new System.EventHandler(this.cmsiVerificaPedidos_Click);
            // 
            // cmsiConfiguracao
            // 
            this.cmsiConfiguracao.Image = ((System.Drawing.Image)(resources.GetObject("cmsiConfiguracao.Image")));
            this.cmsiConfiguracao.Name = "cmsiConfiguracao";
            this.cmsiConfiguracao.Size = new System.Drawing.Size(178, 22);
            this.cmsiConfiguracao.Text = "Configurações";
            this.cmsiConfiguracao.Click += new System.EventHandler(this.cmsiConfiguracao_Click);
            // 
            // cmsiFechar
            // 
            this.cmsiFechar.Image = ((System.Drawing.Image)(resources.GetObject("cmsiFechar.Image")));
            this.cmsiFechar.Name = "cmsiFechar";
            this.cmsiFechar.Size = new System.Drawing.Size(178, 22);
            this.cmsiFechar.Text = "Fechar";
            this.cmsiFechar.Click += new System.EventHandler(this.cmsiFechar_Click);
            // 
            // mnPrincipal
            // 
            this.mnPrincipal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniPacotDados,
            this.mniPedidos,
            this.mniConfiguracoes,
            this.mnUtilitarios,
            this.mniLogoff,
            this.mniFechar});
            this.mnPrincipal.Location = new System.Drawing.Point(0, 0);
            this.mnPrincipal.Name = "mnPrincipal";
            this.mnPrincipal.Size = new System.Drawing.Size(698, 24);
            this.mnPrincipal.TabIndex = 0;
            this.mnPrincipal.Text = "menuStrip1";
            // 
            // mniPacotDados
            // 
            this.mniPacotDados.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniEnviaPacoteDados});
            this.mniPacotDados.Name = "mniPacotDados";
            this.mniPacotDados.Size = new System.Drawing.Size(100, 20);
            this.mniPacotDados.Text = "Pacote de Dados";
            // 
            // mniEnviaPacoteDados
            // 
            this.mniEnviaPacoteDados.Name = "mniEnviaPacoteDados";
            this.mniEnviaPacoteDados.Size = new System.Drawing.Size(199, 22);
            this.mniEnviaPacoteDados.Text = "Enviar Pacote de Dados";
            this.mniEnviaPacoteDados.Click += new System.EventHandler(this.mniEnviaPacoteDados_Click);
            // 
            // mniPedidos
            // 
            this.mniPedidos.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniVerificaPedidos});
            this.mniPedidos.Name = "mniPedidos";
            this.mniPedidos.Size = new System.Drawing.Size(56, 20);
            this.mniPedidos.Text = "Pedidos";
            // 
            // mniVerificaPedidos
            // 
            this.mniVerificaPedidos.Name = "mniVerificaPedidos";
            this.mniVerificaPedidos.Size = new System.Drawing.Size(164, 22);
            this.mniVerificaPedidos.Text = "Verificar Pedidos";
            this.mniVerificaPedidos.Click += new System.EventHandler(this.mniVerificaPedidos_Click);
            // 
            // mniConfiguracoes
            // 
            this.mniConfiguracoes.Name = "mniConfiguracoes";
            this.mniConfiguracoes.Size = new System.Drawing.Size(88, 20);
            this.mniConfiguracoes.Text = "Configurações";
            this.mniConfiguracoes.Click += new System.EventHandler(this.mniConfiguracoes_Click);
            // 
            // mnUtilitarios
            // 
            this.mnUtilitarios.Name = "mnUtilitarios";
            this.mnUtilitarios.Size = new System.Drawing.Size(63, 20);
            this.mnUtilitarios.Text = "Utilitários";
            // 
            // mniLogoff
            // 
            this.mniLogoff.Name = "mniLogoff";
            this.mniLogoff.Size = new System.Drawing.Size(50, 20);
            this.mniLogoff.Text = "Logoff";
            this.mniLogoff.Click += new System.EventHandler(this.mniLogoff_Click);
            // 
            // mniFechar
            // 
            this.mniFechar.Name = "mniFechar";
            this.mniFechar.Size = new System.Drawing.Size(37, 20);
            this.mniFechar.Text = "Sair";
            this.mniFechar.Click += new System.EventHandler(this.mniFechar_Click);
            // 
            // tmrPrincipal
            // 
            this.tmrPrincipal.Tick += new System.EventHandler(this.tmrPrincipal_Tick);
            // 
            // sttPrincipal
            // 
            this.sttPrincipal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblUsuario,
            this.lblSeparator,
            this.lblData,
            this.lblSeparator2,
            this.prgPrincipal});
            this.sttPrincipal.Location = new System.Drawing.Point(0, 289);
            this.sttPrincipal.Name = "sttPrincipal";
            this.sttPrincipal.Size = new System.Drawing.Size(698, 22);
            this.sttPrincipal.TabIndex = 1;
            this.sttPrincipal.Text = "statusStrip1";
            this.sttPrincipal.Visible = false;
            // 
            // lblUsuario
            // 
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new System.Drawing.Size(95, 17);
            this.lblUsuario.Text = "Usuário: <NOME>";
            // 
            // lblSeparator
            // 
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(11, 17);
            this.lblSeparator.Text = "|";
            // 
            // lblData
            // 
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(80, 17);
            this.lblData.Text = "Data: <DATA>";
            // 
            // lblSeparator2
            // 
            this.lblSeparator2.Name = "lblSeparator2";
            this.lblSeparator2.Size = new System.Drawing.Size(11, 17);
            this.lblSeparator2.Text = "|";
            // 
            // prgPrincipal
            // 
            this.prgPrincipal.Name = "prgPrincipal";
            this.prgPrincipal.Size = new System.Drawing.Size(100, 16);
            // 
            // frmPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(698, 333);
            this.Controls.Add(this.sttPrincipal);
            this.Controls.Add(this.mnPrincipal);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MainMenuStrip = this.mnPrincipal;
            this.Name = "frmPrincipal";
            this.Text = "::.MvSeller - Desktop Version" + "  []";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Deactivate += new System.EventHandler(this.frmPrincipal_Deactivate);
            this.Load += new System.EventHandler(this.frmPrincipal_Load);
            this.Controls.SetChildIndex(this.mnPrincipal, 0);
            this.Controls.SetChildIndex(this.sttPrincipal, 0);
            this.cmsTaskBar.ResumeLayout(false);
            this.mnPrincipal.ResumeLayout(false);
            this.mnPrincipal.PerformLayout();
            this.sttPrincipal.ResumeLayout(false);
            this.sttPrincipal.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
