using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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

        public static int PortaLivre()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        public static List<string> Avisos = new List<string>();

        /// <summary>
        /// Roda a ação com um timer que a cada tick fecha a caixa de mensagem aberta (guardando o texto em Avisos;
        /// a uma pergunta responde Sim)
        /// ou dá o próximo passo no form aberto por cima; um form que sobra depois dos passos é fechado.
        /// </summary>
        public static T Guiar<T>(Func<T> mostrar, params Action<Form>[] passos)
        {
            int i = 0, espera = 0;
            bool emPasso = false;
            Avisos.Clear();
            using (var t = new System.Windows.Forms.Timer { Interval = 150 })
            {
                t.Tick += delegate
                {
                    Form f = null;
                    foreach (Form o in Application.OpenForms) if (!o.InvokeRequired) f = o;
                    if (f == null) return;
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        Avisos.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        Button sim = null;
                        foreach (Control c in f.Controls) if (c is Button && c.Text == "Yes" && c.Visible) sim = (Button)c;
                        if (sim != null) sim.PerformClick(); else f.Close();
                    }
                    else if (!emPasso && i < passos.Length)
                    {
                        var p = passos[i++];
                        emPasso = true;
                        f.BeginInvoke((Action)(() => { p(f); emPasso = false; }));
                    }
                    else if (!emPasso && ++espera > 20) f.Close();
                };
                t.Start();
                return mostrar();
            }
        }

        public static void Clicar(Form f, string botao)
        {
            ((Button)Achar(f, botao)).PerformClick();
        }

        /// <summary>
        /// Um controle do form, pelo nome, em qualquer nível.
        /// </summary>
        public static Control Achar(Form f, string nome)
        {
            return f.Controls.Find(nome, true)[0];
        }
    }
}
