using System;
using System.Data;
using System.Globalization;
using System.IO;
using Npgsql;

namespace Draberix.Database
{
    public enum enmDatabaseStatus { Connected, Disconnected }

    public enum enmTypeDateField { DtHour, Date, Hour }

    /// <summary>
    /// Conexão com o banco PostgreSQL. Uma conexão que falha deixa Status em Disconnected:
    /// SQL devolve DBNull e AsDataset um DataSet vazio, sem exceção.
    /// </summary>
    public class DatabaseConnection
    {
        private NpgsqlConnection cnn;
        private enmDatabaseStatus _Status = enmDatabaseStatus.Disconnected;
        private string _LastSql = "";

        /// <summary>
        /// Lê o arquivo database.cfg ao lado do programa: uma linha por valor, na ordem
        /// servidor, banco, usuário, senha, porta.
        /// </summary>
        public DatabaseConnection()
        {
            string arq = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database.cfg");
            if (File.Exists(arq))
            {
                string[] c = File.ReadAllLines(arq);
                if (c.Length >= 3)
                    Conectar(c[0], c[1], c[2], c.Length > 3 ? c[3] : "", c.Length > 4 ? c[4] : "5432");
            }
        }

        public DatabaseConnection(string server, string database, string user) { Conectar(server, database, user, "", "5432"); }

        public DatabaseConnection(string server, string database, string user, string password) { Conectar(server, database, user, password, "5432"); }

        public DatabaseConnection(string server, string database, string user, string password, string port) { Conectar(server, database, user, password, port); }

        private void Conectar(string server, string database, string user, string password, string port)
        {
            try
            {
                NpgsqlConnectionStringBuilder s = new NpgsqlConnectionStringBuilder();
                s.Host = server.Trim();
                s.Database = database.Trim();
                s.Username = user.Trim();
                s.Password = password;
                s.Port = int.Parse(port);
                cnn = new NpgsqlConnection(s.ConnectionString);
                cnn.Open();
                _Status = enmDatabaseStatus.Connected;
            }
            catch
            {
                _Status = enmDatabaseStatus.Disconnected;
            }
        }

        public enmDatabaseStatus Status { get { return _Status; } }

        public string LastSql { get { return _LastSql; } }

        private NpgsqlCommand Comando(string sql, object[] parametros)
        {
            _LastSql = sql;
            NpgsqlCommand cmd = new NpgsqlCommand(sql, cnn);
            for (int i = 0; i < parametros.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, parametros[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>
        /// Primeira coluna da primeira linha; DBNull quando não há linha. Os valores vão em
        /// parâmetros @p0, @p1, ...
        /// </summary>
        public object SQL(string sql, params object[] parametros)
        {
            if (_Status != enmDatabaseStatus.Connected) return DBNull.Value;
            using (NpgsqlCommand cmd = Comando(sql, parametros))
                return cmd.ExecuteScalar() ?? DBNull.Value;
        }

        /// <summary>
        /// Executa um comando sem retorno, com os valores em parâmetros @p0, @p1, ...
        /// </summary>
        public int Execute(string sql, params object[] parametros)
        {
            using (NpgsqlCommand cmd = Comando(sql, parametros))
                return cmd.ExecuteNonQuery();
        }

        public DataSet AsDataset(string sql, params object[] parametros)
        {
            DataSet ds = new DataSet();
            if (_Status != enmDatabaseStatus.Connected) return ds;
            using (NpgsqlCommand cmd = Comando(sql, parametros))
            using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
                da.Fill(ds);
            return ds;
        }

        public DateTime DateTimeServer()
        {
            return (DateTime)SQL("SELECT LOCALTIMESTAMP");
        }

        /// <summary>
        /// Expressão SQL que junta uma coluna de data e uma de hora num só timestamp.
        /// </summary>
        public string getDateTimeConcatenado(string dateField, string timeField)
        {
            return "(" + dateField + " + " + timeField + ")";
        }

        /// <summary>
        /// O valor como texto SQL do tipo de campo, sem aspas.
        /// </summary>
        public string getDbDateValue(enmTypeDateField tipo, DateTime valor)
        {
            string formato = tipo == enmTypeDateField.Date ? "yyyy-MM-dd" : tipo == enmTypeDateField.Hour ? "HH:mm:ss" : "yyyy-MM-dd HH:mm:ss";
            return valor.ToString(formato, CultureInfo.InvariantCulture);
        }
    }
}
