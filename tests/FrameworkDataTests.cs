/*
 * Exercises the framework's data classes against a freshly built schema: product lookup through
 * alternative codes and promotions, saving an order with its items and payment form in one
 * transaction, and a financial entry split into installments. Each test starts from Banco.Novo, so
 * the rows it checks are the only ones in the tables.
 */
using System;
using System.Data;
using Draberix.Database;
using Draberix.Sql_Assistant;
using Draberix.Solus.Data;
using Draberix.Solus.Financeiro.BLL;
using Draberix.Solus.Financeiro.DO;
using Draberix.Solus.Financeiro.ML;
using Xunit;

namespace MVSellerDesk.Tests
{
    public class FrameworkDataTests
    {
        [Fact]
        public void FindProdAlternativoEPromocao()
        {
            DatabaseConnection db = Banco.Novo();
            dbUtils dbu = new dbUtils(db);
            // Product 1 has barcode 789, alternative code ALT1, and an item in an open ('AB')
            // promotion that runs from yesterday to 2999.
            db.Execute("INSERT INTO CDPRODUTOS (CODPROD, CODBARRA, DESCRICAO, UNIDADE, PRECOVEND, COMISSAO, FRACIONAR) VALUES (1, '789', 'Arroz', 'KG', 12.5, 3, 'S');"
                + "INSERT INTO CDALTERNATIVO VALUES (1, '789', 'ALT1');"
                + "INSERT INTO CDPROMOCAO VALUES (1, 'aberta', 'AB');"
                + "INSERT INTO CDPROMOCAOITEM VALUES (1, '789', 'AB', LOCALTIMESTAMP - INTERVAL '1 day', '2999-01-01');");

            Prod p = new Prod();
            new FindProd(db, dbu).BuscaProduto(ref p, "789");
            // Comissao.Percent comes from COMISSAO 3, and FRACIONAR 'S' becomes PermiteFracionar
            // true.
            Assert.Equal(new object[] { 1, "Arroz", "KG", 12.5m, 3m, true, true, new DateTime(2999, 1, 1) },
                new object[] { p.CodProd, p.Descricao, p.Unidade, p.VlrVenda, p.Comissao.Percent, p.Flags.PermiteFracionar, p.Flags.EmPromocao, p.PromoDataAte });

            p = new Prod();
            // Without the third constructor argument alternative codes are not searched, so p
            // stays empty. With true, ALT1 resolves to the product whose barcode is 789.
            new FindProd(db, dbu).BuscaProduto(ref p, "ALT1");
            Assert.Equal(0, p.CodProd);
            new FindProd(db, dbu, true).BuscaProduto(ref p, "ALT1");
            Assert.Equal("789", p.CodBarra);

            // Promoção fechada com item aberto.
            db.Execute("UPDATE CDPROMOCAO SET STATUS = 'FE'");
            // The item is still 'AB', yet the closed status of its promotion alone must clear
            // EmPromocao.
            new FindProd(db, dbu).BuscaProduto(ref p, "789");
            Assert.False(p.Flags.EmPromocao);
        }

        /// <summary>
        /// Builds an unsaved order for salesperson 4 with two items of quantity 2: the first in UN,
        /// the second in the unit passed in.
        /// </summary>
        static bsPEDIDO Pedido(DatabaseConnection db, SqlAssistant sa, string unidade)
        {
            bsPEDIDO ped = new bsPEDIDO(db, sa) { CodVendedor = 4 };
            ped.Tab.DTEMISSAO = ped.Tab.HREMISSAO = new DateTime(2026, 3, 4, 15, 20, 30);
            foreach (string u in new[] { "UN", unidade })
                ped.PedidoItens.Add(new bsPEDIDOITEM(db, sa) { Tab = { UNIDADE = u, QTDE = 2 } });
            return ped;
        }

        [Fact]
        public void PedidoItensEFormaNumaTransacao()
        {
            DatabaseConnection db = Banco.Novo();
            SqlAssistant sa = new SqlAssistant(db);
            bsPEDIDO ped = Pedido(db, sa, "KG");
            Assert.True(ped.Save(enmCrud.Insert));
            Assert.Equal(1, ped.Tab.CODPEDIDO);
            // Save gives the order code 1 and numbers its items 1 and 2. Adding DTEMISSAO and
            // HREMISSAO must rebuild the timestamp set in Pedido.
            Assert.Equal("4 2026-03-04 15:20:30 1,2", db.SQL("SELECT CODVENDEDOR || ' ' || (DTEMISSAO + HREMISSAO) || ' ' || (SELECT STRING_AGG(NRITEM::text, ',' ORDER BY NRITEM) FROM PEDIDOITEM WHERE CODPEDIDO = 1) FROM PEDIDO"));

            Assert.True(new bsPEDIDOFORMAPGTO(db, sa) { Tab = { CODPEDIDO = 1, CODFORMA = 2, CODCOND = 3, VLRFORMAPGTO = 9.5m } }.Save(enmCrud.Insert));

            // Um item que falha desfaz o pedido todo.
            Assert.ThrowsAny<Exception>(() => Pedido(db, sa, "UNIDADE_LONGA").Save(enmCrud.Insert));
            // The rejected order, with its UNIDADE_LONGA item, left nothing behind: there is still
            // 1 order, 2 items and the form of 9.50.
            Assert.Equal("1 2 9.5000", db.SQL("SELECT (SELECT COUNT(*) FROM PEDIDO) || ' ' || (SELECT COUNT(*) FROM PEDIDOITEM) || ' ' || VLRFORMAPGTO FROM PEDIDOFORMAPGTO WHERE CODPEDIDO = 1"));
        }

        [Fact]
        public void LancamentoComParcelasEAcrescimo()
        {
            DatabaseConnection db = Banco.Novo();
            db.Execute("INSERT INTO CDCONDPGTO (CODCOND, DESCRICAO, PERACRESC) VALUES (3, '30 dias', 10)");
            // Condition 3 adds 10% to an installment unless told otherwise.
            bsLANC_FINANCEIRO blk = new bsLANC_FINANCEIRO(db, new SqlAssistant(db), enmTipoPesquisaFinanceiro.TodosPorIDRef);
            blk.iniciar(new stcInicialLancaFinanceiro { oCodCliForn = 8, vlrTotal = 150 });
            clsParamLancamentoFinanceiro par = new clsParamLancamentoFinanceiro(150, 8, 7, 7, "P", DateTime.Today, TipoTransEnum.Venda, "obs", null);
            string msg;
            // Two installments of 100 and 100 / 2 = 50. The static flag NaoCalcularAcrescCondPagto
            // is set before each addForma, so only the first installment gets the surcharge.
            for (int c = 1; c <= 2; c++)
            {
                blk.Itens.Add(new stcLancItem(par, 1, 5, 2, 3, 0, 0, 150, 100 / c, 0, "obs", c, "0000000007/" + c, new DateTime(2026, 4, c), c == 2, "", "", "", "", 4, default(stcAdministradora)));
                Lancamento.NaoCalcularAcrescCondPagto = c == 2;
                blk.addForma(2, 3, 0, 100 / c, 0, 0, out msg);
                // Links the payment form just added, held in the static Lancamento.FormaPagamento,
                // to its item, so that IDREFFORMA gets filled.
                Lancamento.FormaPagamento[c - 1].IdRefForma = blk.Itens[c - 1].IdRef;
            }
            Assert.True(blk.gravarLancamento(7, out msg), msg);

            DataSet ds = db.AsDataset("SELECT L.IDREF, L.CODCLIFORN, I.NRSEQPARC, I.VLRPARCELA, I.VLRBRUTO, I.NRDOCUMENTO, I.DTVENCIMENTO, I.CHEQUE, I.CODOPERACAO, I.IDREFFORMA"
                + " FROM LANC_FINANCEIRO L INNER JOIN LANC_FINANCEIRO_ITEM I ON I.IDLANC = L.IDLANC ORDER BY I.NRSEQPARC");
            // First installment: 100 + 10% = 110, with gross value 150 and the document number
            // built from IDREF 7.
            Assert.Equal(new object[] { 7, 8, 1, 110m, 150m, "0000000007/1", new DateTime(2026, 4, 1), "N", 5, 7 }, ds.Tables[0].Rows[0].ItemArray);
            DataRow r = ds.Tables[0].Rows[1];
            // The second installment stays at 50. The item built with c == 2 is the one expected
            // to have CHEQUE 'S'.
            Assert.Equal(new object[] { 2, 50m, "S" }, new[] { r[2], r[3], r[7] });
        }
    }
}
