/*
 * Drives the framework's forms and settings readers on a live database: parameter sections, the
 * schema release check, both login dialogs, kcmTextBox and mdlBaseEdit. Modal dialogs run through
 * Banco.Guiar, whose timer types into the form and answers message boxes. The test users exist
 * only inside the transaction opened in the constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Draberix.Controls;
using Draberix.Database;
using Draberix.Models;
using Draberix.Security;
using Draberix.Solus;
using Draberix.Solus.Param;
using Xunit;

namespace MVSellerDesk.Tests
{
    /// <summary>Cada teste roda numa transação desfeita no fim.</summary>
    public class FrameworkUiTests : IDisposable
    {
        /// <summary>
        /// Banco.Novo recreates the schema for each test instance before the transaction begins.
        /// </summary>
        readonly DatabaseConnection db = Banco.Novo();

        public FrameworkUiTests()
        {
            // BEGIN and ROLLBACK go over this one connection, so Dispose discards everything the
            // test writes, the users included.
            db.Execute("BEGIN");
            // Passwords are stored as md5 digests. The fourth value is the store code (7 for
            // vend_ui), and the last marks adm_ui as administrator.
            db.Execute("INSERT INTO USUARIOS VALUES (990001, 'vend_ui', md5('s1'), 7, 'N'), (990002, 'adm_ui', md5('s2'), 1, 'S')");
        }

        public void Dispose() { db.Execute("ROLLBACK"); }

        static bool Guiar(Func<bool> mostrar, params Action<Form>[] passos)
        {
            return Banco.Guiar(mostrar, passos);
        }

        static Action<Form> Digitar(string u, string s)
        {
            // Fills in user and password and presses OK. As a Guiar step, it runs once for each
            // time the dialog is shown.
            return f => { f.Controls["txtUsuario"].Text = u; f.Controls["txtSenha"].Text = s; Banco.Clicar(f, "btnOk"); };
        }

        static void Clicar(Form f, string b) { Banco.Clicar(f, b); }

        [Fact]
        public void ParametrosLidos()
        {
            db.Execute("UPDATE PARAM_GERAL SET DESCONTOMAXIMOPERMITIDO=12.5, ACRESCIMOMAXIMOPERMITIDO=3, CODFORMAPGTOCHEQUE=4;"
                + "UPDATE PARAM_VENDAS SET TRUNCAR_VLR_PROD='S', USATABPRECOS='N', LANCAPEDIDONOFINANCEIRO='S';"
                + "UPDATE PARAM_FINANCEIRO SET PERCENTUALJUROS=2.25, DEFINEDATAVENCDIANAOUTIL='P'");
            var par = new Parametros(db);
            par.Geral.Open(); par.Vendas.Open(); par.Financeiro.Open(); par.Compras.Open(); par.Web.Open();
            Assert.Equal(new object[] { 12.5m, 3m, 4 }, new object[] { par.Geral.DescontoMaximoPermitido, par.Geral.AcrescimoMaximoPermitido, par.Geral.CodFormaPgtoCheque });
            // The 'S' and 'N' flags are read as booleans.
            Assert.Equal(new[] { true, false, true }, new[] { par.Vendas.Truncar_Vlr_Prod, par.Vendas.UsaTabPrecos, par.Vendas.LancaPedidoNoFinanceiro });
            Assert.Equal(2.25m, par.Financeiro.PercentualJuros);
            Assert.Equal('P', par.Financeiro.DefineDataVencDiaNaoUtil);
            // Points at a database that does not exist. The line only checks that Open does not
            // throw.
            new Parametros(new DatabaseConnection("127.0.0.1", "nenhum", "x")).Geral.Open();
        }

        [Fact]
        public void ReleaseDoBanco()
        {
            db.Execute("UPDATE VERSAOBANCO SET RELEASE = 1");
            Assert.True(ReleaseVersion.Release(db));
            db.Execute("UPDATE VERSAOBANCO SET RELEASE = 2");
            // Any release other than 1 makes Release return false, after a single warning.
            Assert.False(Guiar(() => ReleaseVersion.Release(db)));
            Assert.Single(Banco.Avisos);
        }

        [Fact]
        public void LoginConfereSenha()
        {
            var lgn = new Login(db, null);
            // The wrong password costs one warning. The retry in upper case is accepted, and
            // Usuario still gives the name as stored.
            Assert.True(Guiar(lgn.Show, Digitar("vend_ui", "errada"), Digitar("VEND_UI", "s1")));
            Assert.Single(Banco.Avisos);
            Assert.Equal(new object[] { "vend_ui", 990001, 7 }, new object[] { lgn.Usuario, lgn.CodUsuario, lgn.Loja.Codigo });
            // Cancel closes the dialog and makes Show return false.
            Assert.False(Guiar(new Login(db, null).Show, f => Clicar(f, "btnCancelar")));
        }

        [Fact]
        public void LoginAdmSoAdministrador()
        {
            // vend_ui's password is correct, but a non-administrator is turned away with one
            // warning before adm_ui gets in.
            Assert.True(Guiar(new LoginAdm(db, null).Show, Digitar("vend_ui", "s1"), Digitar("adm_ui", "s2")));
            Assert.Single(Banco.Avisos);
        }

        [Fact]
        public void AsIntLeNegativo()
        {
            // AsInt keeps the minus sign and gives 0 for text that is not a number.
            Assert.Equal(-15, new kcmTextBox(new Container()) { Text = "-15" }.AsInt);
            Assert.Equal(0, new kcmTextBox(new Container()) { Text = "abc" }.AsInt);
        }

        [Fact]
        public void BaseEditConfirmaOuCancela()
        {
            Assert.True(Guiar(new mdlBaseEdit().Confirmed, f => Clicar(f, "btnConfirmar")));
            Assert.False(Guiar(new mdlBaseEdit().Confirmed, f => Clicar(f, "btnCancelar")));
        }
    }
}
