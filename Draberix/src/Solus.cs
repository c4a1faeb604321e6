/*
 * Startup checks and login dialogs. Inicialize only logs a failed connection.
 * VerificarPreRequisitoSistema refuses a database with no EMPRESA row. CustomLogin builds its form
 * in code: OK runs Confere, which looks up USUARIOS with parameters and then asks the virtual
 * Aceita about the found row. Only when both pass are Usuario and CodUsuario stored and the dialog
 * closed with OK. Login records the user's store code; LoginAdm admits only rows whose
 * ADMINISTRADOR is "S".
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Draberix.Class;
using Draberix.Database;
using Draberix.Dialog;
using Draberix.Log_Events;
using Draberix.Sql_Assistant;

namespace Draberix.Solus
{
    public static class Sls
    {
        /// <summary>
        /// Anota no log quando a conexão falhou, para que o log diga por que o programa para.
        /// </summary>
        public static void Inicialize(DatabaseConnection db)
        {
            if (db.Status != enmDatabaseStatus.Connected)
                new LogEvents().Save("Sem conexão com o banco de dados.");
        }
    }

    public static class SolusApplication
    {
        /// <summary>
        /// O sistema exige uma empresa cadastrada; sem ela avisa e dá false.
        /// </summary>
        public static bool VerificarPreRequisitoSistema(DatabaseConnection db)
        {
            // Any count above zero passes; a failed check warns the user before returning false.
            if (ConvertValue.ToInt(db.SQL("SELECT COUNT(*) FROM EMPRESA")) > 0) return true;
            Msg.Error("Nenhuma empresa cadastrada no banco de dados (tabela EMPRESA).");
            return false;
        }
    }

    /// <summary>
    /// Diálogo de login: usuário e senha conferidos com a tabela USUARIOS (senha em md5,
    /// usuário sem distinção de maiúsculas). Um par errado avisa e o diálogo fica aberto.
    /// </summary>
    public class CustomLogin
    {
        protected DatabaseConnection db;
        private string _Usuario = "";
        /// <summary>
        /// These keep "" and 0 until a login is accepted, and a rejected attempt does not clear
        /// them.
        /// </summary>
        private int _CodUsuario;

        protected CustomLogin(DatabaseConnection aDb)
        {
            db = aDb;
        }

        public string Usuario { get { return _Usuario; } }

        public int CodUsuario { get { return _CodUsuario; } }

        public bool Show()
        {
            using (Form frm = new Form())
            {
                TextBox txtUsuario = new TextBox(), txtSenha = new TextBox();
                Button btnOk = new Button(), btnCancelar = new Button();
                txtUsuario.Name = "txtUsuario";
                txtUsuario.SetBounds(80, 12, 150, 20);
                txtSenha.Name = "txtSenha";
                txtSenha.PasswordChar = '*';
                txtSenha.SetBounds(80, 40, 150, 20);
                btnOk.Name = "btnOk";
                btnOk.Text = "OK";
                btnOk.Location = new Point(74, 72);
                // btnOk has no DialogResult of its own, so the form closes only when Confere
                // succeeds. Enter reaches this handler too through AcceptButton.
                btnOk.Click += delegate { if (Confere(txtUsuario.Text, txtSenha.Text)) frm.DialogResult = DialogResult.OK; };
                btnCancelar.Name = "btnCancelar";
                btnCancelar.Text = "Cancelar";
                btnCancelar.Location = new Point(155, 72);
                // Cancel, and Escape through CancelButton, close the form without checking
                // anything, so Show returns false.
                btnCancelar.DialogResult = DialogResult.Cancel;
                Label lblUsuario = new Label(), lblSenha = new Label();
                lblUsuario.Text = "Usuário:";
                lblUsuario.AutoSize = true;
                lblUsuario.Location = new Point(10, 15);
                lblSenha.Text = "Senha:";
                lblSenha.AutoSize = true;
                lblSenha.Location = new Point(10, 43);
                frm.Controls.AddRange(new Control[] { lblUsuario, txtUsuario, lblSenha, txtSenha, btnOk, btnCancelar });
                frm.Text = "Login";
                frm.ClientSize = new Size(242, 105);
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.AcceptButton = btnOk;
                frm.CancelButton = btnCancelar;
                // Show returns true only after a Confere that passed, with Usuario and CodUsuario
                // already set.
                return frm.ShowDialog() == DialogResult.OK;
            }
        }

        private bool Confere(string usuario, string senha)
        {
            // The username is compared upper-cased on both sides, and the password is hashed by
            // the database's md5 before the comparison. Both values travel as @p0 and @p1.
            DataSet ds = db.AsDataset("SELECT CODUSUARIO, USUARIO, CODLOJA, ADMINISTRADOR FROM USUARIOS WHERE UPPER(USUARIO) = UPPER(@p0) AND SENHA = md5(@p1)", usuario, senha);
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                Msg.Warning("Usuário ou senha inválidos.");
                return false;
            }
            // Aceita runs before the fields are assigned, so a row it refuses leaves the previous
            // user in place.
            if (!Aceita(ds)) return false;
            _Usuario = ConvertValue.ToString("USUARIO", ds);
            _CodUsuario = ConvertValue.ToInt("CODUSUARIO", ds);
            return true;
        }

        /// <summary>
        /// Regra própria de cada login sobre a linha do usuário que conferiu.
        /// </summary>
        protected virtual bool Aceita(DataSet ds)
        {
            // The base class accepts any row that matched the username and password.
            return true;
        }
    }

    public class LojaLogin
    {
        public int Codigo { get; set; }
    }

    /// <summary>
    /// Login do módulo: guarda a loja do usuário.
    /// </summary>
    public class Login : CustomLogin
    {
        public Login(DatabaseConnection aDb, dbUtils aDbu) : base(aDb) { }

        public LojaLogin Loja { get; } = new LojaLogin();

        protected override bool Aceita(DataSet ds)
        {
            // Loja.Codigo is written inside the accept step, before Usuario is set; an attempt
            // with no matching row never reaches it.
            Loja.Codigo = ConvertValue.ToInt("CODLOJA", ds);
            return true;
        }
    }

    /// <summary>
    /// Login que só deixa passar um administrador.
    /// </summary>
    public class LoginAdm : CustomLogin
    {
        public LoginAdm(DatabaseConnection aDb, dbUtils aDbu) : base(aDb) { }

        protected override bool Aceita(DataSet ds)
        {
            // Only an exact "S" admits the user; any other value shows the warning and keeps the
            // dialog open.
            if (ConvertValue.ToString("ADMINISTRADOR", ds) == "S") return true;
            Msg.Warning("Acesso permitido somente a administradores.");
            return false;
        }
    }
}
