using System.Collections.Generic;
using System.Reflection;
using Draberix.Class;
using Draberix.Database;

namespace Draberix.Sql_Assistant
{
    public enum enmCrud { Insert }

    public class dbUtils
    {
        private DatabaseConnection db;

        public dbUtils(DatabaseConnection aDb)
        {
            db = aDb;
        }

        /// <summary>
        /// Literal de texto SQL, com as aspas internas dobradas.
        /// </summary>
        public string QuotedStr(string valor)
        {
            return "'" + (valor ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// O próximo valor livre da chave, sem reservá-lo: duas chamadas seguidas dão o mesmo número.
        /// </summary>
        public int GeneratorID(string table, string field)
        {
            return ConvertValue.ToInt(db.SQL("SELECT COALESCE(MAX(" + field + "), 0) + 1 FROM " + table));
        }
    }

    public class SqlAssistant
    {
        private DatabaseConnection _Database;

        public SqlAssistant(DatabaseConnection aDb)
        {
            _Database = aDb;
        }

        public DatabaseConnection Database
        {
            get { return _Database; }
        }

        /// <summary>
        /// Insere na tabela uma linha com os campos públicos do objeto, cada valor em parâmetro.
        /// </summary>
        internal bool Insert(string tabela, object registro)
        {
            List<string> campos = new List<string>(), nomes = new List<string>();
            List<object> valores = new List<object>();
            foreach (FieldInfo f in registro.GetType().GetFields())
            {
                campos.Add(f.Name);
                nomes.Add("@p" + valores.Count);
                valores.Add(f.GetValue(registro));
            }
            return _Database.Execute("INSERT INTO " + tabela + " (" + string.Join(", ", campos) + ") VALUES (" + string.Join(", ", nomes) + ")", valores.ToArray()) == 1;
        }
    }
}
