/*
 * Starts the desktop module. Main allows only one running instance and shows a splash screen while
 * it builds the shared Gbl.Dados from the command-line arguments and opens the parameter groups.
 * It then checks the connection and system prerequisites, and either skips login or shows the
 * login dialog. IniciaModulo closes the splash screen and, if the release check passes, loads or
 * asks for the web-service configuration. It then refreshes the stored key and runs the main form.
 */
namespace MVSellerDesk
{
    using System;
    using System.Windows.Forms;
    using System.IO;

    using Draberix.Database;
    using Draberix.Functions;
    using Draberix.Dialog;
    using MVSellerDesk.WsMvSeller;
    using Draberix.Solus;
    using Draberix.Class;
    using Draberix.Serialization;
    using Draberix.Security;


    internal static class Program
    {
        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Everything below runs only when no other instance is found; otherwise Main returns
            // at once.
            if (!Utils.RunningInstance())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Splash sps = new Splash();
                sps.lblNomeEmpresa.Text = "";
                sps.lblDescVersion.Text = "Versão: " + Application.ProductVersion;

                sps.Show();

                sps.Refresh();
                // The same args go to _Dados, which reads them as connection settings only when
                // there are 3, 4 or 5 of them. A lone "c" therefore uses the default connection.
                Gbl.Dados = new _Dados(args);

                Gbl.Dados.par.Compras.Open();
                Gbl.Dados.par.Financeiro.Open();
                Gbl.Dados.par.Geral.Open();
                Gbl.Dados.par.Vendas.Open();
                Gbl.Dados.par.Web.Open();

                // Queries EMPRESA without a store filter, so the splash screen shows the text of
                // whatever value db.SQL returns first.
                sps.lblNomeEmpresa.Text = Gbl.Dados.db.SQL("SELECT RAZAOSOCIAL FROM EMPRESA").ToString();
                sps.Refresh();

                if (Gbl.Dados.db.Status == enmDatabaseStatus.Connected)
                {
                    // If the prerequisites fail, Main returns and the main form never opens.
                    if (!SolusApplication.VerificarPreRequisitoSistema(Gbl.Dados.db))
                    {
                        return;
                    }
                    else
                    {
                        // A first argument of "c" skips the login dialog and fixes the store code
                        // to 1.
                        if (args.Length != 0 && args[0] == "c")
                        {
                            Gbl.Dados.lgn.Loja.Codigo = 1;
                            IniciaModulo(sps);
                        }
                        else
                        {
                            // The module starts only when Show returns true; otherwise Main simply
                            // ends.
                            if (Gbl.Dados.lgn.Show())
                            {
                                IniciaModulo(sps);
                            }
                        }
                    }
                }
                else
                {
                    Msg.Error("Banco não encontrado! Favor verificar o arquivo de configuração do banco.");
                }
            }
        }

        /// <summary>
        /// The splash screen is closed first, so it does not stay on screen behind the
        /// configuration or main form.
        /// </summary>
        static void IniciaModulo(Splash sps)
        {
            sps.Close();
            sps.Dispose();
            var aDataQuant = Gbl.Dados.db.AsDataset(@"SELECT * FROM EMPRESA WHERE CODLOJA = " + Gbl.Dados.lgn.Loja.Codigo.ToString());

            // When Release returns false, neither the configuration, the key nor the main form is
            // handled, and the application exits.
            if (ReleaseVersion.Release(Gbl.Dados.db))
            {
                //wsconfig
                if (!File.Exists(Application.StartupPath + "\\config.xml"))
                {
                    // On a first run only the configuration form is shown; the web service is not
                    // set up in this run.
                    Msg.Information("O Módulo ainda não foi configurado");

                    frmConfig frm = new frmConfig();
                    frm.ShowDialog();
                }
                else
                {
                    Gbl.CarregaConfig();

                    Gbl.WebService = new Service();
                    Gbl.WebService.Url = Gbl.Conf.EndWebService;

                    // The web-service version is checked only when the connection test succeeds.
                    if (Gbl.VerificarConexaoWebService())
                    {
                        Gbl.VerificarVrsWebService();
                    }
                }

                //Key
                if (!File.Exists(Application.StartupPath + "\\key.xml"))
                {
                    // With no key file, a key is computed from the company name and saved.
                    Gbl.KV.Key = KeyGenerator.GerarChave();
                    KeyGenerator.GravarChave(Gbl.KV);
                }
                else
                {
                    Gbl.KV = KeyGenerator.CarregaKey();

                    // A stored key that no longer matches the computed one, for example after the
                    // company name changed, is recomputed and written again.
                    if (Gbl.KV.Key != KeyGenerator.GerarChave())
                    {
                        Gbl.KV.Key = KeyGenerator.GerarChave();
                        KeyGenerator.GravarChave(Gbl.KV);
                    }
                }

                // Blocks until the main form closes.
                Application.Run(new frmPrincipal());              
            }
        }
    }
}
