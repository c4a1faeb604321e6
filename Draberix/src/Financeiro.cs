using System;
using System.Collections.Generic;
using Draberix.Class;
using Draberix.Database;
using Draberix.Sql_Assistant;
using Draberix.Solus.Financeiro.DAL;
using Draberix.Solus.Financeiro.DO;
using Draberix.Solus.Financeiro.ML;

namespace Draberix.Solus.Financeiro.DO
{
    public enum enmTipoPesquisaFinanceiro { TodosPorIDRef }

    /// <summary>
    /// Written as an int to LANC_FINANCEIRO.ORIGEM, so renumbering changes what is stored.
    /// </summary>
    public enum enmOrigemLancamento { ModuloVendas = 1 }

    /// <summary>
    /// Written as an int to LANC_FINANCEIRO.TIPO; keep the number stable.
    /// </summary>
    public enum enmTipoLancamento { Normal = 1 }

    public enum TipoTransEnum { Venda = 1 }

    public struct stcInicialLancaFinanceiro
    {
        public enmOrigemLancamento aOrigemLancamento;
        public enmTipoLancamento oTipoLancamento;
        public int codLoja, codUser, idRef, oCodCliForn;
        public DateTime dtEmissao;
        public string idNumTitulo;
        public decimal vlrTotal;
    }

    public struct stcCondicao
    {
        public int CodCond, QtdParc, Venc1, Venc2, Venc3, Venc4, Venc5, Venc6, Venc7, Venc8, Venc9, Venc10, Venc11, Venc12;
        public string Descricao;
        public decimal PerAcresc;
    }

    public struct stcAdministradora { }

    /// <summary>
    /// Dados comuns às parcelas de um lançamento; a parcela guarda deles o IdRef.
    /// </summary>
    public class clsParamLancamentoFinanceiro
    {
        public int IdRef;

        public clsParamLancamentoFinanceiro(decimal vlrTotal, int codCliForn, int idRef, int idDocumento, string tipo,
            DateTime dtEmissao, TipoTransEnum tipoTrans, string historico, List<cls_Rateios> rateios)
        {
            IdRef = idRef;
        }
    }

    /// <summary>
    /// Uma parcela do lançamento, com o que se grava na linha de LANC_FINANCEIRO_ITEM.
    /// </summary>
    public struct stcLancItem
    {
        public int IdRef, CodOper, CodFormaPgto, NrSeqParc, CodVendedor;
        public stcCondicao Condicao;
        public decimal ValorBruto, ValorParcela, PercentualJuros;
        public string Obs, NrDocumento;
        public DateTime Vencimento;
        public bool Cheque;

        public stcLancItem(clsParamLancamentoFinanceiro stcPopulate, int intFClassificacaoOriginal, int intFCodOper, int intFCodFormaPgto,
            int intFCond, decimal decFTxExt, decimal decFTxEstadual, decimal decFValBruto, decimal decFValLiquido, decimal decFPercentualJuros,
            string strFObs, int intNrSeqParc, string strNrDocumento, DateTime dtFVencimento, bool bolFCheque, string strFNomeBanco,
            string strFContaAgencia, string strFContaNumero, string strFContaCidade, int intCodVendedor, stcAdministradora stcAdministradora)
        {
            IdRef = stcPopulate.IdRef;
            CodOper = intFCodOper;
            CodFormaPgto = intFCodFormaPgto;
            // Only CodCond is set; the other condition fields stay 0 or null.
            Condicao = new stcCondicao { CodCond = intFCond };
            ValorBruto = decFValBruto;
            // ValorParcela takes the net value; Gravar writes VLRPARCELA from the payment form
            // instead.
            ValorParcela = decFValLiquido;
            PercentualJuros = decFPercentualJuros;
            Obs = strFObs;
            NrSeqParc = intNrSeqParc;
            NrDocumento = strNrDocumento;
            Vencimento = dtFVencimento;
            Cheque = bolFCheque;
            CodVendedor = intCodVendedor;
        }
    }

    public class cls_Rateios
    {
        public int NrParcela, NrRateio, IDCusto, IDPlanoContas;
        public decimal VlrRateio;
    }
}

namespace Draberix.Solus.Financeiro.ML
{
    public class clsFormaPagamento
    {
        public int CodForma, CodCond, IdRefForma;
        public decimal Valor, VlrAcresc;
    }

    /// <summary>
    /// As formas de pagamento do lançamento em curso.
    /// </summary>
    public static class Lancamento
    {
        /// <summary>
        /// Static, so it is shared by every bsLANC_FINANCEIRO in the process; it affects every
        /// later addForma call.
        /// </summary>
        public static bool NaoCalcularAcrescCondPagto;
        /// <summary>
        /// Static and shared: iniciar clears it, addForma appends to it, and gravarLancamento
        /// writes it, so only one lancamento can be built at a time.
        /// </summary>
        public static List<clsFormaPagamento> FormaPagamento = new List<clsFormaPagamento>();
    }
}

namespace Draberix.Solus.Financeiro.DAL
{
    public class daLANC_FINANCEIRO
    {
        internal class tbLANC_FINANCEIRO
        {
            public int IDREF, ORIGEM, TIPO, CODLOJA, CODUSUARIO, CODCLIFORN;
            public DateTime DTEMISSAO;
            public string NUMTITULO;
            public decimal VLRTOTAL;
        }

        internal class tbLANC_FINANCEIRO_ITEM
        {
            public int IDLANC, NRSEQPARC, CODFORMA, CODCOND, CODOPERACAO, CODVENDEDOR, IDREFFORMA;
            public decimal VLRBRUTO, VLRPARCELA, VLRACRESC, PERJUROS;
            public string NRDOCUMENTO, CHEQUE, OBS;
            public DateTime DTVENCIMENTO;
        }

        internal class tbLANC_RATEIOS
        {
            public int IDREF, NRPARCELA, NRRATEIO, IDCUSTO, IDPLANOCONTAS;
            public decimal VLRRATEIO;
        }

        private SqlAssistant sql;

        public daLANC_FINANCEIRO(SqlAssistant aSql)
        {
            sql = aSql;
        }

        /// <summary>
        /// Grava o lançamento e uma linha por forma de pagamento, com os dados da parcela de mesma
        /// posição, numa só transação.
        /// </summary>
        public void Gravar(int idRef, stcInicialLancaFinanceiro info, List<clsFormaPagamento> formas, List<stcLancItem> itens)
        {
            DatabaseConnection db = sql.Database;
            db.Execute("BEGIN");
            try
            {
                // The header goes first so that LASTVAL below returns the ID generated for this
                // row.
                sql.Insert("LANC_FINANCEIRO", new tbLANC_FINANCEIRO
                {
                    IDREF = idRef, ORIGEM = (int)info.aOrigemLancamento, TIPO = (int)info.oTipoLancamento, CODLOJA = info.codLoja,
                    CODUSUARIO = info.codUser, CODCLIFORN = info.oCodCliForn, DTEMISSAO = info.dtEmissao, NUMTITULO = info.idNumTitulo, VLRTOTAL = info.vlrTotal
                });
                // LASTVAL gives the last sequence value used in this session, so no other insert
                // that draws from a sequence may run between these two statements.
                int idLanc = ConvertValue.ToInt(db.SQL("SELECT LASTVAL()"));
                // Counts over formas and takes the item at the same index; itens needs at least as
                // many entries, or the index error rolls everything back.
                for (int i = 0; i < formas.Count; i++)
                {
                    stcLancItem it = itens[i];
                    // VLRPARCELA and VLRACRESC come from the payment form, which already includes
                    // the surcharge, not from the item's ValorParcela.
                    sql.Insert("LANC_FINANCEIRO_ITEM", new tbLANC_FINANCEIRO_ITEM
                    {
                        IDLANC = idLanc, NRSEQPARC = it.NrSeqParc, CODFORMA = formas[i].CodForma, CODCOND = formas[i].CodCond, CODOPERACAO = it.CodOper,
                        CODVENDEDOR = it.CodVendedor, IDREFFORMA = formas[i].IdRefForma, VLRBRUTO = it.ValorBruto, VLRPARCELA = formas[i].Valor,
                        VLRACRESC = formas[i].VlrAcresc, PERJUROS = it.PercentualJuros, NRDOCUMENTO = it.NrDocumento, CHEQUE = it.Cheque ? "S" : "N",
                        OBS = it.Obs, DTVENCIMENTO = it.Vencimento
                    });
                }
                db.Execute("COMMIT");
            }
            catch
            {
                // Rolls back, then rethrows; gravarLancamento turns the exception into msg.
                db.Execute("ROLLBACK");
                throw;
            }
        }
    }
}

namespace Draberix.Solus.Financeiro.BLL
{
    public class bsLANC_FINANCEIRO
    {
        private DatabaseConnection db;
        private SqlAssistant sql;
        private stcInicialLancaFinanceiro info;
        /// <summary>
        /// As parcelas do lançamento, na ordem das formas de pagamento.
        /// </summary>
        public List<stcLancItem> Itens = new List<stcLancItem>();

        public bsLANC_FINANCEIRO(DatabaseConnection aDb, SqlAssistant aSql, enmTipoPesquisaFinanceiro pesquisa)
        {
            db = aDb;
            sql = aSql;
        }

        public void iniciar(stcInicialLancaFinanceiro aInfo)
        {
            info = aInfo;
            // Clears the payments of a previous lancamento so they are not written again; Itens is
            // not cleared here.
            Lancamento.FormaPagamento.Clear();
        }

        /// <summary>
        /// Acrescenta uma forma de pagamento; salvo com NaoCalcularAcrescCondPagto, soma ao valor o
        /// PERACRESC da condição.
        /// </summary>
        public bool addForma(int codForma, int codCond, int codAdministradora, decimal valor, decimal vlrTaxa, decimal vlrJuros, out string msg)
        {
            decimal acresc = 0;
            // Example: valor 100 with PERACRESC 2.5 gives acresc 2.50 and Valor 102.50. A CODCOND
            // that is not found gives DBNull, read as 0.
            if (!Lancamento.NaoCalcularAcrescCondPagto)
                acresc = Math.Round(valor * db.SQL("SELECT PERACRESC FROM CDCONDPGTO WHERE CODCOND = @p0", codCond).ToDecimal() / 100, 2);
            // Valor already includes the surcharge; VlrAcresc keeps the surcharge on its own.
            Lancamento.FormaPagamento.Add(new clsFormaPagamento { CodForma = codForma, CodCond = codCond, Valor = valor + acresc, VlrAcresc = acresc });
            msg = "";
            // Always returns true with an empty msg.
            return true;
        }

        public bool gravarLancamento(int idRef, out string msg)
        {
            try
            {
                new daLANC_FINANCEIRO(sql).Gravar(idRef, info, Lancamento.FormaPagamento, Itens);
                msg = "";
                return true;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the exception does not reach the caller.
                msg = ex.Message;
                return false;
            }
        }
    }

    public class bsLANC_RATEIOS
    {
        private SqlAssistant sql;

        public bsLANC_RATEIOS(DatabaseConnection aDb, SqlAssistant aSql)
        {
            sql = aSql;
        }

        /// <summary>
        /// Grava os rateios do lançamento de idRef, uma linha de LANC_RATEIOS cada, numa só transação.
        /// </summary>
        public bool gravarRateios(int idRef, List<cls_Rateios> rateios, out string msg)
        {
            DatabaseConnection db = sql.Database;
            db.Execute("BEGIN");
            try
            {
                // An empty list commits with no rows and still returns true.
                foreach (cls_Rateios r in rateios)
                    sql.Insert("LANC_RATEIOS", new daLANC_FINANCEIRO.tbLANC_RATEIOS
                    {
                        IDREF = idRef, NRPARCELA = r.NrParcela, NRRATEIO = r.NrRateio, IDCUSTO = r.IDCusto, IDPLANOCONTAS = r.IDPlanoContas, VLRRATEIO = r.VlrRateio
                    });
                db.Execute("COMMIT");
                msg = "";
                return true;
            }
            catch (Exception ex)
            {
                // Unlike daLANC_FINANCEIRO.Gravar, the error is reported through msg, not
                // rethrown.
                db.Execute("ROLLBACK");
                msg = ex.Message;
                return false;
            }
        }
    }
}
