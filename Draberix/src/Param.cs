/*
 * Loads program parameters from tables that each hold a single row. Parametros makes one reader
 * per table but reads nothing itself, so Open must be called on each reader before its values mean
 * anything. Open runs a SELECT on the reader's table and hands the result to the virtual Ler only
 * when a row came back. Each subclass names its table and copies columns into its properties in
 * Ler. Compras and Web are plain ParamTabela, whose Ler is empty, so opening them queries the
 * table but keeps no value.
 */
using System.Data;
using Draberix.Class;
using Draberix.Database;

namespace Draberix.Solus.Param
{
    public class Parametros
    {
        public readonly ParamTabela Compras, Web;
        public readonly ParamFinanceiro Financeiro;
        public readonly ParamGeral Geral;
        public readonly ParamVendas Vendas;

        public Parametros(DatabaseConnection db)
        {
            // Construction only stores the connection and the table name, so no query runs here.
            Compras = new ParamTabela(db, "PARAM_COMPRAS");
            Financeiro = new ParamFinanceiro(db);
            Geral = new ParamGeral(db);
            Vendas = new ParamVendas(db);
            Web = new ParamTabela(db, "PARAM_WEB");
        }
    }

    /// <summary>
    /// Parâmetros de uma tabela de uma só linha. Sem banco ou sem linha, Open deixa os valores como estão.
    /// </summary>
    public class ParamTabela
    {
        private DatabaseConnection db;
        private string tabela;

        public ParamTabela(DatabaseConnection aDb, string aTabela)
        {
            db = aDb;
            tabela = aTabela;
        }

        public void Open()
        {
            DataSet ds = db.AsDataset("SELECT * FROM " + tabela);
            // An empty table skips Ler, so every property keeps its previous value: 0, false or
            // '\0' if Open never succeeded.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0) Ler(ds);
        }

        /// <summary>
        /// Subclasses override this to copy columns. The caller guarantees that ds has a first
        /// table with at least one row.
        /// </summary>
        protected virtual void Ler(DataSet ds) { }

        protected static bool Flag(string campo, DataSet ds)
        {
            // Only an exact "S" counts as true, so "s", "N" and "" all give false.
            return ConvertValue.ToString(campo, ds) == "S";
        }
    }

    public class ParamGeral : ParamTabela
    {
        public ParamGeral(DatabaseConnection db) : base(db, "PARAM_GERAL") { }

        public decimal DescontoMaximoPermitido { get; private set; }
        public decimal AcrescimoMaximoPermitido { get; private set; }
        public int CodFormaPgtoCheque { get; private set; }

        protected override void Ler(DataSet ds)
        {
            DescontoMaximoPermitido = ConvertValue.ToDecimal("DESCONTOMAXIMOPERMITIDO", ds);
            AcrescimoMaximoPermitido = ConvertValue.ToDecimal("ACRESCIMOMAXIMOPERMITIDO", ds);
            CodFormaPgtoCheque = ConvertValue.ToInt("CODFORMAPGTOCHEQUE", ds);
        }
    }

    public class ParamVendas : ParamTabela
    {
        public ParamVendas(DatabaseConnection db) : base(db, "PARAM_VENDAS") { }

        public bool Truncar_Vlr_Prod { get; private set; }
        public bool UsaTabPrecos { get; private set; }
        public bool LancaPedidoNoFinanceiro { get; private set; }

        protected override void Ler(DataSet ds)
        {
            Truncar_Vlr_Prod = Flag("TRUNCAR_VLR_PROD", ds);
            UsaTabPrecos = Flag("USATABPRECOS", ds);
            LancaPedidoNoFinanceiro = Flag("LANCAPEDIDONOFINANCEIRO", ds);
        }
    }

    public class ParamFinanceiro : ParamTabela
    {
        public ParamFinanceiro(DatabaseConnection db) : base(db, "PARAM_FINANCEIRO") { }

        public decimal PercentualJuros { get; private set; }

        /// <summary>
        /// Vencimento em dia não útil: 'A' antecipa, 'P' posterga, outro mantém.
        /// </summary>
        public char DefineDataVencDiaNaoUtil { get; private set; }

        protected override void Ler(DataSet ds)
        {
            PercentualJuros = ConvertValue.ToDecimal("PERCENTUALJUROS", ds);
            // The trailing space gives the string at least one character. An empty column gives '
            // ', which means keep; "A" gives 'A'; and "AP" gives 'A', because only the first
            // character is used.
            DefineDataVencDiaNaoUtil = (ConvertValue.ToString("DEFINEDATAVENCDIANAOUTIL", ds) + " ")[0];
        }
    }
}
