using System;
using System.Collections.Generic;
using System.Data;
using Draberix.Class;
using Draberix.Database;
using Draberix.Sql_Assistant;

namespace Draberix.Solus.Data
{
    public class ProdFlags
    {
        public bool PermiteFracionar;
        public bool EmPromocao;
    }

    public class Prod
    {
        public string CodBarra, Descricao, Unidade;
        public decimal Estoque, VlrVenda, Custo;
        public int CodProd, CodGenero, CodGrupo, CodSubGrupo, CodFabric;
        /// <summary>
        /// Starts non-null so BuscaProduto can set Percent directly; only Percent is filled from
        /// the row.
        /// </summary>
        public DecimalType Comissao = new DecimalType();
        public ProdFlags Flags = new ProdFlags();
        public DateTime PromoDataAte;
    }

    public class FindProd
    {
        private DatabaseConnection db;
        private bool alternativo;

        public FindProd(DatabaseConnection aDb, dbUtils aDbu) : this(aDb, aDbu, false) { }

        /// <summary>
        /// Com buscaAlternativo, um código não achado em CDPRODUTOS é procurado em CDALTERNATIVO.BARRA.
        /// </summary>
        public FindProd(DatabaseConnection aDb, dbUtils aDbu, bool buscaAlternativo)
        {
            db = aDb;
            alternativo = buscaAlternativo;
        }

        private static bool Vazio(DataSet ds)
        {
            // A failed connection yields a DataSet with no tables, so the table count is checked
            // before the rows.
            return ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0;
        }

        /// <summary>
        /// Preenche o produto do código de barras; um código não achado deixa o produto como está.
        /// Em promoção: item aberto de promoção aberta cujo período (DATADE inclusive, DATAATE
        /// exclusive) contém o relógio do servidor.
        /// </summary>
        public void BuscaProduto(ref Prod produto, string codBarra)
        {
            DataSet ds = db.AsDataset("SELECT * FROM CDPRODUTOS WHERE CODBARRA = @p0", codBarra);
            // The alternative lookup runs only when the direct code found nothing, so a product's
            // own CODBARRA always wins.
            if (alternativo && Vazio(ds))
                ds = db.AsDataset("SELECT P.* FROM CDPRODUTOS P INNER JOIN CDALTERNATIVO A ON A.CODBARRA = P.CODBARRA WHERE A.BARRA = @p0", codBarra);
            // Returns before any field is assigned, so values from a previous product stay in
            // place.
            if (Vazio(ds)) return;

            // Taken from the row, so after an alternative match this is CDPRODUTOS.CODBARRA and
            // not the scanned code; the promotion query below depends on that.
            produto.CodBarra = ConvertValue.ToString("CODBARRA", ds);
            produto.Descricao = ConvertValue.ToString("DESCRICAO", ds);
            produto.Unidade = ConvertValue.ToString("UNIDADE", ds);
            produto.Estoque = ConvertValue.ToDecimal("ESTOQUE", ds);
            produto.VlrVenda = ConvertValue.ToDecimal("PRECOVEND", ds);
            produto.Custo = ConvertValue.ToDecimal("PRECOCUST", ds);
            produto.CodProd = ConvertValue.ToInt("CODPROD", ds);
            produto.CodGenero = ConvertValue.ToInt("CODGENERO", ds);
            produto.CodGrupo = ConvertValue.ToInt("CODGRUPO", ds);
            produto.CodSubGrupo = ConvertValue.ToInt("CODSUBGRUPO", ds);
            produto.CodFabric = ConvertValue.ToInt("CODFABRIC", ds);
            produto.Comissao.Percent = ConvertValue.ToDecimal("COMISSAO", ds);
            // Only an exact "S" allows fractions; "s", "N" or null give false.
            produto.Flags.PermiteFracionar = ConvertValue.ToString("FRACIONAR", ds) == "S";

            // When several open promotions overlap, ordering by DATAATE DESC with LIMIT 1 picks
            // the one that ends last.
            object ate = db.SQL("SELECT PI.DATAATE FROM CDPROMOCAO P INNER JOIN CDPROMOCAOITEM PI ON P.CODPROMO = PI.CODPROMO"
                + " WHERE PI.CODBARRA = @p0 AND P.STATUS = 'AB' AND PI.STATUS = 'AB'"
                + " AND PI.DATADE <= LOCALTIMESTAMP AND PI.DATAATE > LOCALTIMESTAMP ORDER BY PI.DATAATE DESC LIMIT 1", produto.CodBarra);
            // A query with no rows returns DBNull; PromoDataAte is then left unchanged rather than
            // reset.
            produto.Flags.EmPromocao = ate != DBNull.Value;
            if (produto.Flags.EmPromocao) produto.PromoDataAte = (DateTime)ate;
        }
    }

    public class tbPEDIDO
    {
        public int CODPEDIDO, CODCLI, CODVENDEDOR, CODTPENTR, IDPEDPROPORIGEM, CODTEMPLATE;
        public string OBS, STATUS, NOMECOMPT;
        public decimal VLRDESC, PERDESC, VLRACRES, PERACRES, VLRPAGO, VLRTOTAL;
        public DateTime DTEMISSAO, HREMISSAO;
    }

    public class tbPEDIDOITEM
    {
        public int CODPEDIDO, NRITEM, CODVENDEDOR, CODGENERO, CODGRUPO, CODSUBGRUPO, CODPROD;
        public string CODBARRA, DESCRICAO, OBS, UNIDADE, STATUS;
        public decimal PRECOCUST, PRECOVEND, QTDE, TOTALITEM, PERACRES, VLRACRES, VLRDESC, PERDESC, COMISSAO;
    }

    public class tbPEDIDOFORMAPGTO
    {
        public int CODPEDIDO, CODFORMA, CODCOND;
        public decimal VLRFORMAPGTO;
    }

    public class bsPEDIDO
    {
        private DatabaseConnection db;
        private SqlAssistant sql;
        public int CodVendedor;
        public tbPEDIDO Tab = new tbPEDIDO();
        public List<bsPEDIDOITEM> PedidoItens = new List<bsPEDIDOITEM>();
        public List<bsPEDIDOFORMAPGTO> PedidoFormaPgto = new List<bsPEDIDOFORMAPGTO>();

        public bsPEDIDO(DatabaseConnection aDb, SqlAssistant aSql)
        {
            db = aDb;
            sql = aSql;
        }

        /// <summary>
        /// Insere o pedido com o próximo CODPEDIDO (MAX + 1) e seus itens (NRITEM de 1 em diante)
        /// numa só transação; uma falha desfaz tudo e a exceção segue para quem chamou.
        /// </summary>
        public bool Save(enmCrud crud)
        {
            db.Execute("BEGIN");
            try
            {
                // The ID is generated after BEGIN, so it is read inside the same transaction as
                // the inserts.
                Tab.CODPEDIDO = new dbUtils(db).GeneratorID("PEDIDO", "CODPEDIDO");
                Tab.CODVENDEDOR = CodVendedor;
                bool ok = sql.Insert("PEDIDO", Tab);
                for (int i = 0; i < PedidoItens.Count; i++)
                {
                    PedidoItens[i].Tab.CODPEDIDO = Tab.CODPEDIDO;
                    // Items are renumbered from list order on each save: three items get 1, 2 and
                    // 3 whatever NRITEM held before.
                    PedidoItens[i].Tab.NRITEM = i + 1;
                    // Once an insert returns false, the && short-circuit skips the remaining
                    // items.
                    ok = ok && sql.Insert("PEDIDOITEM", PedidoItens[i].Tab);
                }
                // A false insert rolls back without throwing; only exceptions reach the catch.
                db.Execute(ok ? "COMMIT" : "ROLLBACK");
                return ok;
            }
            catch
            {
                db.Execute("ROLLBACK");
                throw;
            }
        }
    }

    public class bsPEDIDOITEM
    {
        public tbPEDIDOITEM Tab = new tbPEDIDOITEM();

        public bsPEDIDOITEM(DatabaseConnection aDb, SqlAssistant aSql) { }
    }

    public class bsPEDIDOFORMAPGTO
    {
        private SqlAssistant sql;
        public tbPEDIDOFORMAPGTO Tab = new tbPEDIDOFORMAPGTO();

        public bsPEDIDOFORMAPGTO(DatabaseConnection aDb, SqlAssistant aSql)
        {
            sql = aSql;
        }

        public bool Save(enmCrud crud)
        {
            return sql.Insert("PEDIDOFORMAPGTO", Tab);
        }
    }
}
