using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Draberix.Database;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MVSellerDesk.Tests
{
    /// <summary>
    /// O banco dos testes: MVS_DB_HOST, MVS_DB_NAME, MVS_DB_USER, MVS_DB_PASSWORD, MVS_DB_PORT
    /// (padrão 127.0.0.1, mvseller_test, mvseller, mvseller, 5432).
    /// </summary>
    static class Banco
    {
        static string Env(string nome, string padrao)
        {
            return Environment.GetEnvironmentVariable(nome) ?? padrao;
        }

        public static string[] Args(string senha = null)
        {
            return new[] { Env("MVS_DB_HOST", "127.0.0.1"), Env("MVS_DB_NAME", "mvseller_test"), Env("MVS_DB_USER", "mvseller"),
                senha ?? Env("MVS_DB_PASSWORD", "mvseller"), Env("MVS_DB_PORT", "5432") };
        }

        /// <summary>
        /// Recria o esquema vazio a partir do schema.sql que o framework entrega.
        /// </summary>
        public static DatabaseConnection Novo()
        {
            string[] a = Args();
            DatabaseConnection db = new DatabaseConnection(a[0], a[1], a[2], a[3], a[4]);
            db.Execute("DROP SCHEMA public CASCADE; CREATE SCHEMA public; "
                + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            return db;
        }

        /// <summary>
        /// Fecha cada caixa de mensagem que se abrir enquanto a ação roda e devolve os textos delas.
        /// </summary>
        public static string Mensagens(Action acao)
        {
            string textos = "";
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        foreach (Control c in f.Controls) textos += c.Text + "|";
                        f.Close();
                        break;
                    }
            };
            t.Start();
            try { acao(); } finally { t.Stop(); t.Dispose(); }
            return textos;
        }
    }
}
