using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Draberix.Database;
using Draberix.Serialization;
using MobiFunctions;
using Xunit;

namespace MVSellerDesk.Tests
{
    /// <summary>
    /// O programa iniciado pelo seu Main, como o usuário o inicia.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// EntryPoint takes the whole string[] as its single parameter, so args is wrapped in an
        /// object array for the reflective call.
        /// </summary>
        static void Main(params string[] args)
        {
            typeof(Gbl).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        static string Pasta(string nome)
        {
            return Path.Combine(Application.StartupPath, nome);
        }

        /// <summary>
        /// Banco novo com a empresa e o usuário; o database.cfg aponta para ele. Aqui o programa roda dentro do
        /// host de testes, cuja pasta é a Application.StartupPath: o WebService.vrs é copiado para lá.
        /// </summary>
        static DatabaseConnection Preparar()
        {
            DatabaseConnection db = Banco.Novo();
            db.Execute("INSERT INTO EMPRESA VALUES (1, 'AB', 'Loja AB'); INSERT INTO USUARIOS VALUES (1, 'admin', md5('admin'), 1, 'S')");
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database.cfg"), Banco.Args());
            // Removing config.xml and key.xml makes the program see an unconfigured first start;
            // File.Delete does not throw when the file is already absent.
            foreach (string f in new[] { "config.xml", "key.xml" }) File.Delete(Pasta(f));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebService.vrs"), Pasta("WebService.vrs"), true);
            return db;
        }

        static void Digitar(Form f, string url, string tempo, string senha)
        {
            Banco.Achar(f, "txtEndWebService").Text = url;
            Banco.Achar(f, "txtTempo").Text = tempo;
            Banco.Achar(f, "txtSenhaPalm").Text = senha;
            Banco.Clicar(f, "btnConfirmar");
        }

        [Fact]
        public void PrimeiroInicioConfiguraEGravaChave()
        {
            Preparar();
            int porta = Banco.PortaLivre();
            global::WsMvSeller.Servidor ws = new global::WsMvSeller.Servidor(porta, Path.Combine(Path.GetTempPath(), "mvs_ws"));
            ws.Iniciar();
            bool visivel = true, timer = false;
            int intervalo = 0, utilitarios = 0;
            try
            {
                string url = "http://127.0.0.1:" + porta + "/Service.asmx";
                // The first handler enters an interval of -1, which should be refused with "Valor
                // de tempo inválido."; the second enters 2 and should save. The third reads the
                // main form and closes it so Main can return.
                Banco.Guiar<object>(() => { Main("c"); return null; },
                    f => Digitar(f, url, "-1", "segredo"),
                    f => Digitar(f, url, "2", "segredo"),
                    f =>
                    {
                        frmPrincipal principal = (frmPrincipal)f;
                        visivel = f.Visible;
                        timer = principal.tmrPrincipal.Enabled;
                        intervalo = principal.tmrPrincipal.Interval;
                        utilitarios = ((ToolStripMenuItem)f.MainMenuStrip.Items["mnUtilitarios"]).DropDownItems.Count;
                        f.Close();
                    });
            }
            finally { ws.Parar(); }

            Assert.Equal(new[] { "O Módulo ainda não foi configurado", "Valor de tempo inválido.", "Configurações salvas com sucesso!" }, Banco.Avisos);
            Config conf = (Config)Srl.Deserialize(Pasta("config.xml"), typeof(Config));
            Assert.Equal(Funcoes.Crypto("segredo"), conf.SenhaPalm);
            Assert.Equal(2, conf.TempoVerifica);
            Assert.Equal(131, ((KeyVerification)Srl.Deserialize(Pasta("key.xml"), typeof(KeyVerification))).Key);
            Assert.Equal(0, File.ReadAllBytes(Pasta("key.xml"))[0]);
            Assert.False(visivel);
            Assert.True(timer);
            // With TempoVerifica at 2, the timer interval is expected to be 2 × 60000 = 120000 ms.
            Assert.Equal(120000, intervalo);
            Assert.Equal(1, utilitarios);
        }

        [Fact]
        public void ReleaseDiferenteParaOInicio()
        {
            // A release in VERSAOBANCO other than the expected one should stop start-up after a
            // single warning naming that release, before key.xml is written.
            Preparar().Execute("UPDATE VERSAOBANCO SET RELEASE = 2");
            Banco.Guiar<object>(() => { Main("c"); return null; });
            Assert.Single(Banco.Avisos);
            Assert.Contains("2", Banco.Avisos[0]);
            Assert.False(File.Exists(Pasta("key.xml")));
        }

        [Fact]
        public void SemBancoOuLoginCanceladoTermina()
        {
            string[] a = Banco.Args();
            // This runs before Preparar, so the only expected outcome is the database-not-found
            // warning.
            Banco.Guiar<object>(() => { Main(a[0], a[1], a[2], a[3], "1"); return null; });
            Assert.Equal(new[] { "Banco não encontrado! Favor verificar o arquivo de configuração do banco." }, Banco.Avisos);

            Preparar();
            // Cancelling the login should end the program silently, with no warnings and no
            // key.xml.
            Banco.Guiar<object>(() => { Main(a); return null; }, f => Banco.Clicar(f, "btnCancelar"));
            Assert.Empty(Banco.Avisos);
            Assert.False(File.Exists(Pasta("key.xml")));
        }

        [Fact]
        public void SegundaInstanciaTerminaLogo()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MVSellerDesk.exe");
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" 127.0.0.1 nenhum x y 1") { UseShellExecute = false };
            using (Process primeira = Process.Start(psi))
            {
                try
                {
                    // The pause gives the first process time to become the running instance before
                    // the second one starts.
                    System.Threading.Thread.Sleep(3000);
                    using (Process segunda = Process.Start(psi))
                        Assert.True(segunda.WaitForExit(10000));
                    // The second process must exit by itself within ten seconds while the first is
                    // still alive; the finally block kills the first so it never outlives the
                    // test.
                    Assert.False(primeira.HasExited);
                }
                finally { if (!primeira.HasExited) primeira.Kill(); }
            }
        }
    }
}
