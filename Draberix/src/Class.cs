using System;
using System.Data;
using System.Globalization;

namespace Draberix.Class
{
    /// <summary>
    /// Leitura de campos de um DataSet (tabela 0). Nulo ou DBNull dá 0, "" ou DateTime.MinValue.
    /// </summary>
    public static class ConvertValue
    {
        /// <summary>
        /// Always reads table 0; a missing table, row or column throws instead of giving the
        /// default.
        /// </summary>
        private static object Campo(string field, int row, DataSet ds)
        {
            return ds.Tables[0].Rows[row][field];
        }

        public static int ToInt(object valor)
        {
            // Convert.ToInt32 rounds a fraction to the nearest even integer (2.5 gives 2, 3.5
            // gives 4) and throws on text that is not a number.
            return valor == null || valor == DBNull.Value ? 0 : Convert.ToInt32(valor);
        }

        internal static decimal ToDecimal(object valor)
        {
            return valor == null || valor == DBNull.Value ? 0 : Convert.ToDecimal(valor);
        }

        internal static string ToString(object valor)
        {
            return valor == null || valor == DBNull.Value ? "" : Convert.ToString(valor);
        }

        public static int ToInt(string field, int row, DataSet ds) { return ToInt(Campo(field, row, ds)); }

        public static string ToString(string field, int row, DataSet ds) { return ToString(Campo(field, row, ds)); }

        public static decimal ToDecimal(string field, int row, DataSet ds) { return ToDecimal(Campo(field, row, ds)); }

        public static int ToInt(string field, DataSet ds) { return ToInt(field, 0, ds); }

        public static string ToString(string field, DataSet ds) { return ToString(field, 0, ds); }

        public static decimal ToDecimal(string field, DataSet ds) { return ToDecimal(field, 0, ds); }

        public static DateTime ToDateTime(string field, DataSet ds)
        {
            object valor = Campo(field, 0, ds);
            // Only DBNull is mapped here; Convert.ToDateTime already returns DateTime.MinValue for
            // null.
            return valor == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(valor);
        }

        /// <summary>
        /// Data no formato "dd/MM/yy"; um texto que não é data dá DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(string valor)
        {
            DateTime dt;
            // Two-digit years follow the invariant calendar's cutoff, so "14/12/26" gives 14
            // December 2026.
            return DateTime.TryParseExact(valor, "dd/MM/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? dt : DateTime.MinValue;
        }
    }

    public static class Extensoes
    {
        /// <summary>
        /// Um texto que não é número inteiro dá 0.
        /// </summary>
        public static int ToInt(this string valor)
        {
            int i;
            // A number outside the int range also gives 0.
            return int.TryParse(valor, out i) ? i : 0;
        }

        public static int ToInt(this decimal valor)
        {
            // The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
            return (int)valor;
        }

        public static int ToInt(this int valor)
        {
            return valor;
        }

        public static decimal ToDecimal(this object valor)
        {
            return ConvertValue.ToDecimal(valor);
        }
    }

    [Serializable]
    public class DecimalType
    {
        private decimal _Value;
        private decimal _Percent;

        public decimal Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public decimal Percent
        {
            get { return _Percent; }
            set { _Percent = value; }
        }

        /// <summary>
        /// Guarda o percentual e o valor que ele dá sobre a base, arredondado em 2 casas.
        /// </summary>
        public void CalcValue(decimal percent, decimal baseValue)
        {
            _Percent = percent;
            // Math.Round rounds half to even here: 10% of 10.99 is 1.099, kept as 1.10, and a raw
            // 0.125 would become 0.12.
            _Value = Math.Round(baseValue * percent / 100, 2);
        }
    }
}
