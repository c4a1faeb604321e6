/*
 * Turns an order's payment forms into financial installments and saves them with their cost-centre
 * splits. Lancar first fills the static Parcelas list through GeraItensLancamento; ExecutaRateio
 * then builds one Rateios entry per item from that list. Lancar next sends the header, one payment
 * form per installment and the items to bsLANC_FINANCEIRO, and saves the splits only if the entry
 * was saved. The static fields are shared by all calls and replaced on each Lancar, so the helpers
 * depend on this order. Lookups against CDCONDPGTO and CDFORMAPGTO return zeroed structures when
 * no row matches.
 */
using System.Data;
using System.Collections.Generic;
using Draberix.Database;
using Draberix.Sql_Assistant;
using Draberix.Class;
using Draberix.Solus.Financeiro.BLL;
using Draberix.Solus.Financeiro.DAL;
using Draberix.Solus.Financeiro.DO;
using Draberix.Solus.Financeiro.ML;

namespace MVSellerDesk
{
    public static class _LancamentoFinanceiro
    {
        /// <summary>
        /// Cleared and rebuilt from Parcelas by ExecutaRateio on every Lancar.
        /// </summary>
        private static List<cls_Rateios> Rateios = new List<cls_Rateios>();
        /// <summary>
        /// Replaced on every Lancar and read afterwards by ExecutaRateio and by the loop that adds
        /// the payment forms.
        /// </summary>
        private static List<stcLancItem> Parcelas = new List<stcLancItem>();
        /// <summary>
        /// Overwritten for each payment form, so after GeraItensLancamento it holds the condition
        /// of the last form.
        /// </summary>
        private static stcCondicao Condicao;

        /// <summary>
        /// Any failure while adding a payment form shows an error and returns before anything is
        /// saved; a failure in saving shows the returned message.
        /// </summary>
        public static void Lancar(MobiFunctions.Pedido p, System.DateTime DataEmissao)
        {
            Parcelas = GeraItensLancamento(p, DataEmissao);
            // Must run after Parcelas is assigned, because it builds the splits from that list.
            ExecutaRateio();

            SqlAssistant sql = new SqlAssistant(Gbl.Dados.db);
            bsLANC_FINANCEIRO blk = new bsLANC_FINANCEIRO(Gbl.Dados.db, sql, enmTipoPesquisaFinanceiro.TodosPorIDRef);
            bsLANC_RATEIOS rat = new bsLANC_RATEIOS(Gbl.Dados.db, sql);

            // Computed the same way as in GeraItensLancamento, and used for the header,
            // gravarLancamento and gravarRateios.
            int idref = Gbl.Dados.dbu.GeneratorID("PEDIDO", "CODPEDIDO") - 1;

            stcInicialLancaFinanceiro Info = new stcInicialLancaFinanceiro();

            Info.aOrigemLancamento = enmOrigemLancamento.ModuloVendas;
            Info.codLoja = Gbl.Dados.lgn.Loja.Codigo;
            Info.codUser = Gbl.Dados.lgn.CodUsuario;
            Info.dtEmissao = DataEmissao;
            Info.idNumTitulo = "";
            Info.idRef = idref;
            Info.oCodCliForn = p.CodCli;
            Info.oTipoLancamento = enmTipoLancamento.Normal;
            Info.vlrTotal = p.Total;
            blk.iniciar(Info);

            string msgRetLanc;

            // With no installments, no payment forms are added, but the header is still saved with
            // an empty item list.
            if (Parcelas.Count > 0)
            {
                // This static flag is set before the forms are added and is not reset afterwards.
                Lancamento.NaoCalcularAcrescCondPagto = true;

                for (int i = 0; i < Parcelas.Count; i++)
                {
                    string msgRetForma;

                    blk.addForma(
                        Parcelas[i].CodFormaPgto,
                        Parcelas[i].Condicao.CodCond,
                        0,
                        Parcelas[i].ValorParcela,
                        0,
                        0,
                        out msgRetForma
                    );

                    // The first non-empty message aborts the loop and the whole posting.
                    if (msgRetForma != "")
                    {
                        Draberix.Dialog.Msg.Error("Falha no lançamento financeiro: " + msgRetForma);
                        return;
                    }

                    // Tags the last entry of Lancamento.FormaPagamento with this installment's
                    // IdRef.
                    Lancamento.FormaPagamento[Lancamento.FormaPagamento.Count - 1].IdRefForma = Parcelas[i].IdRef;
                }
            }

            blk.Itens = Parcelas;
            // The splits are saved only when gravarLancamento returns true; in that case
            // msgRetLanc is overwritten by the message from gravarRateios.
            if (blk.gravarLancamento(idref, out msgRetLanc)) rat.gravarRateios(idref, Rateios, out msgRetLanc);
            if (msgRetLanc != "") Draberix.Dialog.Msg.Error("Falha no lançamento financeiro: " + msgRetLanc);
        }

        /// <summary>
        /// Filled by CodOper; Codigo is 0 and Descricao is null when the payment form has no
        /// matching operation.
        /// </summary>
        public struct DadosOper
        {
            public int Codigo;
            public string Descricao;
        }
        /// <summary>
        /// Filled by RetornaDadosRateio; both IDs stay 0 when the payment form is not found.
        /// </summary>
        public struct DadosRateio
        {
            public int IDCusto;
            public int IDPlano;
        }

        /// <summary>
        /// Produces one item per installment of each payment form of the order. Each item carries
        /// the whole form value and then this installment's share of it. Numbering restarts at 1
        /// for each form.
        /// </summary>
        private static List<stcLancItem> GeraItensLancamento(MobiFunctions.Pedido p, System.DateTime aDtEmissao)
        {
            List<stcLancItem> Parc = new List<stcLancItem>();
            int intIDRef;
            DadosOper Operacao;

            intIDRef = Gbl.Dados.dbu.GeneratorID("PEDIDO", "CODPEDIDO") - 1;

            decimal decValorParcela, decDiferencaResto, decValorFormaCond;
            decValorParcela = 0;
            decDiferencaResto = 0;
            decValorFormaCond = 0;

            for (int i = 0; i < p.Formas.Count; i++)
            {
                Condicao = RetornaCondicao(p.Formas[i].CodCondicao);
                decValorFormaCond = p.Formas[i].Valor;

                try
                {
                    // A condition with QtdParc 0 throws a division by zero here, so the share
                    // becomes 0. The inner loop then adds no items for that form.
                    decValorParcela = decValorFormaCond / Condicao.QtdParc;
                }
                catch
                {
                    decValorParcela = 0;
                }

                // Whatever the split leaves over, e.g. 100 over 4 gives 25 each and 0 left over.
                decDiferencaResto = decValorFormaCond - (decValorParcela * Condicao.QtdParc);

                for (int c = 0; c < Condicao.QtdParc; c++)
                {
                    decimal decvalparc = 0;

                    // The left-over amount is added only to the item with c == 1, the second
                    // installment.
                    if (c == 1)
                    {
                        decvalparc = decValorParcela + decDiferencaResto;
                    }
                    else
                    {
                        decvalparc = decValorParcela;
                    }

                    // The lookup depends only on the form, so it returns the same operation for
                    // every installment of that form.
                    Operacao = CodOper(p.Formas[i].CodForma);

                    // Carries the order total, client and intIDRef (twice), and an observation
                    // text that also queries the client name once per installment.
                    clsParamLancamentoFinanceiro ParamPopulate =
                        new clsParamLancamentoFinanceiro
                            (
                                p.Total,
                                p.CodCli,
                                intIDRef,
                                intIDRef,
                                "P",
                                aDtEmissao,
                                TipoTransEnum.Venda,
                                "PED VDA PDA/CEL n." + intIDRef.ToString() + " - " + NomeCli(p.CodCli), null
                            );

                    //adiciona a parcela
                    Parc.Add(
                        new stcLancItem(
                            ParamPopulate, //stcPopulate
                            1,  //intFClassificacaoOriginal
                            Operacao.Codigo, //intFCodOper
                            p.Formas[i].CodForma, //intFCodFormaPgto
                            ConvertValue.ToInt(Condicao.CodCond), //intFCond
                            0, //decFTxExt
                            0, //decFTxEstadual
                            p.Formas[i].Valor,     //decFValBruto, 
                            decvalparc,    //decFValLiquido

                            Gbl.Dados.par.Financeiro.PercentualJuros, //decFPercentualJuros
                            "PED VDA PDA/CEL n." + intIDRef.ToString() + " - " + NomeCli(p.CodCli), //strFObs
                            c + 1,// intNrSeqParc
                            PesquisaNumeroTitulo(c + 1, intIDRef), //strNrDocumento
                            ConfiguraVencimento(PesquisaVencimento(c + 1, Condicao, aDtEmissao)), //DateTime dtFVencimento
                            IsCheque(p.Formas[i].CodForma), //bolFCheque
                            "", //strFNomeBanco
                            "", //strFContaAgencia
                            "", //strFContaNumero
                            "", // strFContaCidade
                            p.CodVendedor,
                            default(stcAdministradora) //stcAdministradora
                        )
                    );
                }
            }
            return Parc;
        }

        /// <summary>
        /// Returns a default stcCondicao, with QtdParc 0 and every Venc 0, when no condition row
        /// exists.
        /// </summary>
        private static stcCondicao RetornaCondicao(int CodCondicao)
        {
            stcCondicao Cond = new stcCondicao();

            DataSet ds = Gbl.Dados.db.AsDataset(@"SELECT * FROM CDCONDPGTO WHERE CODCOND = " + CodCondicao.ToString());

            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    Cond.CodCond = ConvertValue.ToInt("CODCOND", ds);
                    Cond.Descricao = ConvertValue.ToString("DESCRICAO", ds);
                    Cond.PerAcresc = ConvertValue.ToDecimal("PERACRESC", ds);
                    Cond.QtdParc = ConvertValue.ToInt("QTDPARC", ds);
                    Cond.Venc1 = ConvertValue.ToInt("VENC1", ds);
                    Cond.Venc2 = ConvertValue.ToInt("VENC2", ds);
                    Cond.Venc3 = ConvertValue.ToInt("VENC3", ds);
                    Cond.Venc4 = ConvertValue.ToInt("VENC4", ds);
                    Cond.Venc5 = ConvertValue.ToInt("VENC5", ds);
                    Cond.Venc6 = ConvertValue.ToInt("VENC6", ds);
                    Cond.Venc7 = ConvertValue.ToInt("VENC7", ds);
                    Cond.Venc8 = ConvertValue.ToInt("VENC8", ds);
                    Cond.Venc9 = ConvertValue.ToInt("VENC9", ds);
                    Cond.Venc10 = ConvertValue.ToInt("VENC10", ds);
                    Cond.Venc11 = ConvertValue.ToInt("VENC11", ds);
                    Cond.Venc12 = ConvertValue.ToInt("VENC12", ds);
                }
            }
            return Cond;
        }

        /// <summary>
        /// Returns the string form of the value db.SQL gives for the client's RAZAOSOCIAL.
        /// </summary>
        private static string NomeCli(int CodCli)
        {
            return Gbl.Dados.db.SQL(@"SELECT RAZAOSOCIAL FROM CDCLIENTES WHERE CODCLI = " + CodCli.ToString()).ToString();
        }

        /// <summary>
        /// Joins CDVENDEDORES to CDCOLABORADORES to get the seller's name.
        /// </summary>
        private static string NomeVendedor(int CodVendedor)
        {
            return Gbl.Dados.db.SQL(@"SELECT C.NOME FROM CDVENDEDORES V INNER JOIN CDCOLABORADORES C ON (C.IDCDCOLABORADORES = V.IDCDCOLABORADORES) WHERE V.CODVENDEDOR = " + CodVendedor.ToString()).ToString();
        }

        /// <summary>
        /// A form counts as a cheque only when its code equals the CodFormaPgtoCheque parameter.
        /// </summary>
        private static bool IsCheque(int CodForma)
        {
            return CodForma == Gbl.Dados.par.Geral.CodFormaPgtoCheque;
        }

        private static string DescricaoForma(int CodForma)
        {
            return Gbl.Dados.db.SQL(@"SELECT DESCRICAO FROM CDFORMAPGTO WHERE CODFORMA = " + CodForma.ToString()).ToString();
        }

        /// <summary>
        /// Looks up the financial operation linked to the payment form through CDOPERACAOFIN.
        /// </summary>
        private static DadosOper CodOper(int CodForma)
        {
            DataSet ds;
            DadosOper Operacao = new DadosOper();

            ds = Gbl.Dados.db.AsDataset(@" SELECT F.CODOPERACAO, O.DESCRICAO FROM CDFORMAPGTO F INNER JOIN CDOPERACAOFIN O ON O.CODOPERACAO = F.CODOPERACAO WHERE F.CODFORMA = " + CodForma.ToString());

            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    Operacao.Codigo = ConvertValue.ToInt("CODOPERACAO", ds);
                    Operacao.Descricao = ConvertValue.ToString("DESCRICAO", ds);
                }
            }

            return Operacao;
        }

        /// <summary>
        /// Pads the order number to ten digits and appends the installment number, so 1234 and 2
        /// give "0000001234/2". Longer numbers are not cut.
        /// </summary>
        private static string PesquisaNumeroTitulo(int aNum, int aCodPedido)
        {
            return aCodPedido.ToString().PadLeft(10, '0') + "/" + aNum.ToString();
        }

        /// <summary>
        /// Moves weekend due dates to a working day according to DefineDataVencDiaNaoUtil. With
        /// 'A', Saturday and Sunday both become the Friday before; with 'P', both become the Monday
        /// after. Any other value keeps the weekend date.
        /// </summary>
        private static System.DateTime ConfiguraVencimento(System.DateTime aValue)
        {
            if ((aValue.DayOfWeek == System.DayOfWeek.Saturday) || (aValue.DayOfWeek == System.DayOfWeek.Sunday))
            {
                if (aValue.DayOfWeek == System.DayOfWeek.Saturday)
                {
                    if (Gbl.Dados.par.Financeiro.DefineDataVencDiaNaoUtil == 'A')
                    {
                        return aValue.AddDays(-1);
                    }
                    else if (Gbl.Dados.par.Financeiro.DefineDataVencDiaNaoUtil == 'P')
                    {
                        return aValue.AddDays(2);
                    }
                }
                else if (aValue.DayOfWeek == System.DayOfWeek.Sunday)
                {
                    if (Gbl.Dados.par.Financeiro.DefineDataVencDiaNaoUtil == 'A')
                    {
                        return aValue.AddDays(-2);
                    }
                    else if (Gbl.Dados.par.Financeiro.DefineDataVencDiaNaoUtil == 'P')
                    {
                        return aValue.AddDays(1);
                    }
                }
            }
            return aValue;
        }

        /// <summary>
        /// Installment n is due Venc n days after emission, e.g. installment 2 with Venc2 = 60
        /// falls 60 days later. Numbers outside 1–12 get today's date instead.
        /// </summary>
        private static System.DateTime PesquisaVencimento(int aNum, stcCondicao aCondicao, System.DateTime DtEmissao)
        {
            switch (aNum)
            {
                case 1:
                    return DtEmissao.AddDays(aCondicao.Venc1);
                case 2:
                    return DtEmissao.AddDays(aCondicao.Venc2);
                case 3:
                    return DtEmissao.AddDays(aCondicao.Venc3);
                case 4:
                    return DtEmissao.AddDays(aCondicao.Venc4);
                case 5:
                    return DtEmissao.AddDays(aCondicao.Venc5);
                case 6:
                    return DtEmissao.AddDays(aCondicao.Venc6);
                case 7:
                    return DtEmissao.AddDays(aCondicao.Venc7);
                case 8:
                    return DtEmissao.AddDays(aCondicao.Venc8);
                case 9:
                    return DtEmissao.AddDays(aCondicao.Venc9);
                case 10:
                    return DtEmissao.AddDays(aCondicao.Venc10);
                case 11:
                    return DtEmissao.AddDays(aCondicao.Venc11);
                case 12:
                    return DtEmissao.AddDays(aCondicao.Venc12);
                default:
                    return System.DateTime.Now.Date;
            }
        }

        /// <summary>
        /// NrRateio counts across all items, while NrParcela restarts per form. Two forms with 2
        /// and 3 installments give NrParcela 1,2,1,2,3 and NrRateio 1 to 5.
        /// </summary>
        private static void ExecutaRateio()
        {
            Rateios.Clear();

            int i = 0;

            foreach (stcLancItem r in Parcelas)
            {
                i++;

                cls_Rateios Rat = new cls_Rateios();

                DadosRateio Rateio = RetornaDadosRateio(r.CodFormaPgto);

                Rat.NrParcela = r.NrSeqParc;
                Rat.NrRateio = i;
                Rat.IDCusto = Rateio.IDCusto;
                Rat.IDPlanoContas = Rateio.IDPlano;
                Rat.VlrRateio = r.ValorParcela;

                Rateios.Add(Rat);
            }
        }

        /// <summary>
        /// Reads the order cost centre and chart-of-accounts IDs configured on the payment form.
        /// </summary>
        private static DadosRateio RetornaDadosRateio(int CodForma)
        {
            DataSet ds = Gbl.Dados.db.AsDataset(@"SELECT IDCENTROCUSTOPEDVDA, IDPLANOCONTASPEDVDA FROM CDFORMAPGTO WHERE CODFORMA = " + CodForma.ToString());

            DadosRateio Rat = new DadosRateio();

            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    Rat.IDCusto = ConvertValue.ToInt("IDCENTROCUSTOPEDVDA", ds);
                    Rat.IDPlano = ConvertValue.ToInt("IDPLANOCONTASPEDVDA", ds);
                }
            }

            return Rat;
        }
    }
}
