using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Draberix.Class;
using Draberix.Database;
using MobiFunctions;
using Xunit;

namespace MVSellerDesk.Tests
{
    /// <summary>
    /// Pedidos do coletor: baixados do web service substituto e gravados no banco com o lançamento financeiro.
    /// </summary>
    public class PedidosTests : IDisposable
    {
        const string Cadastro = @"
            INSERT INTO EMPRESA VALUES (1, 'AB', 'Loja AB');
            INSERT INTO CDCLIENTES (CODCLI, RAZAOSOCIAL) VALUES (10, 'Cliente Dez');
            INSERT INTO CDCOLABORADORES VALUES (1, 'Vendedor Um');
            INSERT INTO CDVENDEDORES (CODVENDEDOR, IDCDCOLABORADORES, SENHA, COMISSAO) VALUES (5, 1, '123', 5);
            INSERT INTO CDUNIDADES (UNIDADE) VALUES ('UN');
            INSERT INTO CDPRODUTOS (CODPROD, CODBARRA, DESCRICAO, UNIDADE, PRECOVEND, PRECOCUST, CODGENERO, CODGRUPO, CODSUBGRUPO, COMISSAO)
              VALUES (1, '789', 'Caneta', 'UN', 10, 4, 2, 3, 4, 7), (2, '790', 'Caderno', 'UN', 25.5, 12, 2, 3, 5, 8);
            INSERT INTO CDALTERNATIVO VALUES (1, '790', 'ALT1');
            INSERT INTO CDOPERACAOFIN VALUES (1, 'Venda');
            INSERT INTO CDFORMAPGTO (CODFORMA, DESCRICAO, CODOPERACAO) VALUES (1, 'Dinheiro', 1), (2, 'Boleto', 1);
            INSERT INTO CDCONDPGTO (CODCOND, DESCRICAO, QTDPARC, PERACRESC, VENC1, VENC2, VENC3) VALUES (1, 'A vista', 1, 0, 0, 0, 0), (2, '3x', 3, 10, 1, 30, 60);
            UPDATE PARAM_VENDAS SET LANCAPEDIDONOFINANCEIRO = 'S', TIPO_COMISSAO = 'V';
            UPDATE PARAM_FINANCEIRO SET DEFINEDATAVENCDIANAOUTIL = 'P';";

        readonly DatabaseConnection db = Banco.Novo();
        readonly string raiz = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly global::WsMvSeller.Servidor ws;

        public PedidosTests()
        {
            db.Execute(Cadastro);
            Gbl.Dados = new _Dados(Banco.Args());
            Gbl.Dados.par.Financeiro.Open();
            int porta = Banco.PortaLivre();
            ws = new global::WsMvSeller.Servidor(porta, raiz);
            ws.Iniciar();
            Gbl.WebService = new WsMvSeller.Service { Url = "http://127.0.0.1:" + porta + "/Service.asmx" };
            Gbl.KV.Key = 131;
            foreach (string d in new[] { "Pedidos", "Errors", "Corrupted", "BKPFILES" })
                if (Directory.Exists(Local(d))) Directory.Delete(Local(d), true);
            Gbl.VerificaDiretorios();
            Directory.CreateDirectory(Servidor(""));
        }

        public void Dispose()
        {
            ws.Parar();
        }

        static string Local(string nome) { return Path.Combine(Application.StartupPath, nome); }

        string Servidor(string nome) { return Path.Combine(raiz, "SERVERFILES", "PEDIDOS", nome); }

        static Pedido NovoPedido(int key)
        {
            Pedido p = new Pedido { Key = key, CodCli = 10, CodVendedor = 5, ObsGeral = "obs", DhEmissao = new DateTime(2026, 1, 2, 10, 15, 0) };
            p.Itens.Add(new PedidoItem("789", "Caneta", 3, 10, new TabPreco()));
            p.Itens.Add(new PedidoItem("ALT1", "Caderno", 2, 25.5m, new TabPreco()));
            p.Desconto.Value = 1;
            p.Formas.Add(new PedidoForma(1, 1, 30, "Dinheiro", "A vista"));
            p.Formas.Add(new PedidoForma(2, 2, 50, "Boleto", "3x"));
            return p;
        }

        static void Gravar(string arquivo, Pedido p)
        {
            Draberix.Mobile.Srl.Serialize(arquivo, p, typeof(Pedido));
        }

        string Texto(string sql)
        {
            return db.SQL(sql).ToString();
        }

        [Fact]
        public void MenuBaixaEGravaPedidoComLancamento()
        {
            frmPrincipal frm = new frmPrincipal();
            frm.tmrPrincipal.Interval = 3600000;
            ToolStripItem menu = ((ToolStripMenuItem)frm.MainMenuStrip.Items["mniPedidos"]).DropDownItems["mniVerificaPedidos"];
            Banco.Guiar<object>(() => { menu.PerformClick(); return null; });
            Assert.Equal(new[] { "Não existem novos pedidos." }, Banco.Avisos);

            Gravar(Servidor("020126101500.xml"), NovoPedido(131));
            Banco.Guiar<object>(() => { menu.PerformClick(); return null; });
            Assert.Equal(new[] { "Existem 1 Pedido(s) não recebidos. Deseja baixa-los agora?", "Pedidos recebidos e processados com sucesso!" }, Banco.Avisos);
            Assert.False(File.Exists(Servidor("020126101500.xml")));
            Assert.Empty(Directory.GetFiles(Local("Pedidos")));
            Assert.Single(Directory.GetFiles(Local("BKPFILES")));

            Assert.Equal("1 10 5 80.0000 80.0000 1.0000 AB 3 " + Environment.MachineName + " 2026-01-02 10:15:00", Texto(
                "SELECT CONCAT_WS(' ', CODPEDIDO, CODCLI, CODVENDEDOR, VLRTOTAL, VLRPAGO, VLRDESC, STATUS, IDPEDPROPORIGEM, NOMECOMPT, DTEMISSAO, HREMISSAO) FROM PEDIDO"));
            Assert.Equal("1 789 1 4.0000 UN 4 10.0000 3.0000 30.0000 5.0000|2 ALT1 2 12.0000 UN 5 25.5000 2.0000 51.0000 5.0000", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', NRITEM, CODBARRA, CODPROD, PRECOCUST, UNIDADE, CODSUBGRUPO, PRECOVEND, QTDE, TOTALITEM, COMISSAO), '|' ORDER BY NRITEM) FROM PEDIDOITEM WHERE CODPEDIDO = 1"));
            Assert.Equal("1 1 30.0000|2 2 50.0000", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', CODFORMA, CODCOND, VLRFORMAPGTO), '|' ORDER BY CODFORMA) FROM PEDIDOFORMAPGTO WHERE CODPEDIDO = 1"));

            // Cada forma dividida nas parcelas da condição, o resto na segunda, fim de semana levado à segunda-feira ('P'),
            // sem o acréscimo da condição.
            Assert.Equal("1 80.0000", Texto("SELECT CONCAT_WS(' ', IDREF, VLRTOTAL) FROM LANC_FINANCEIRO"));
            Assert.Equal("1 1 0000000001/1 2026-01-02|2 1 0000000001/1 2026-01-05|2 2 0000000001/2 2026-02-02|2 3 0000000001/3 2026-03-03", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', CODFORMA, NRSEQPARC, NRDOCUMENTO, DTVENCIMENTO), '|' ORDER BY CODFORMA, NRSEQPARC) FROM LANC_FINANCEIRO_ITEM"));
            Assert.Equal("True", Texto("SELECT SUM(VLRPARCELA) = 50 AND SUM(VLRACRESC) = 0 FROM LANC_FINANCEIRO_ITEM WHERE CODFORMA = 2"));
            Assert.Equal("true false true", Texto("SELECT STRING_AGG((VLRPARCELA = (SELECT MIN(VLRPARCELA) FROM LANC_FINANCEIRO_ITEM WHERE NRSEQPARC = 3))::text, ' ' ORDER BY NRSEQPARC) FROM LANC_FINANCEIRO_ITEM WHERE CODFORMA = 2"));
            frm.Dispose();
        }

        [Fact]
        public void RecebimentoSeparaOsArquivosComProblema()
        {
            Gravar(Servidor("020126101501.xml"), NovoPedido(999));
            File.WriteAllText(Servidor("020126101502.xml"), "não é um pedido");
            // Um nome com barra invertida: com MONO_IOMAP só um processo de fora do Mono o cria (o Mono lê "\\" nos argumentos como "\").
            Gravar(Servidor("fora.xml"), NovoPedido(131));
            Process.Start("mv", Servidor("fora.xml") + " " + Servidor(@"..\\fora.xml")).WaitForExit();
            Gravar(Servidor("020126101503.xml"), NovoPedido(131));
            // Depois da listagem, o arquivo cresce: o tamanho recebido não é o listado.
            Thread mudar = new Thread(() => { Thread.Sleep(500); File.AppendAllText(Servidor("020126101503.xml"), " "); });
            mudar.Start();
            Banco.Guiar<object>(() => { Gbl.RecebePedidos(); return null; });
            mudar.Join();

            Assert.Contains(@"Nome de arquivo inválido: ..\fora.xml", Banco.Avisos);
            Assert.False(File.Exists(Local("fora.xml")));
            Assert.Contains(Banco.Avisos, a => a.StartsWith("Arquivo pode estar corrompido: 020126101503.xml"));
            Assert.True(File.Exists(Servidor("020126101503.xml")));
            Assert.True(File.Exists(Local(@"Errors/020126101501.xml")));
            Assert.True(File.Exists(Local(@"Corrupted/020126101502.xml")));
            Assert.Empty(Directory.GetFiles(Local("Pedidos")));
        }

        [Fact]
        public void GravaPedidoConformeParametros()
        {
            Pedido vazio = NovoPedido(131);
            vazio.Itens.Clear();
            Assert.False(Gbl.GravaPedido(vazio, vazio.DhEmissao));
            Assert.Equal("0", Texto("SELECT COUNT(*) FROM PEDIDO"));

            // Sem lançamento no financeiro, e a comissão vem do produto.
            db.Execute("UPDATE PARAM_VENDAS SET LANCAPEDIDONOFINANCEIRO = 'N', TIPO_COMISSAO = 'P'");
            Gbl.Dados.par.Vendas.Open();
            Assert.True(Gbl.GravaPedido(NovoPedido(131), new DateTime(2026, 1, 2)));
            Assert.Equal("7.0000 8.0000", Texto("SELECT STRING_AGG(COMISSAO::text, ' ' ORDER BY NRITEM) FROM PEDIDOITEM"));
            Assert.Equal("0", Texto("SELECT COUNT(*) FROM LANC_FINANCEIRO"));

            // Fim de semana levado de volta à sexta-feira ('A').
            db.Execute("UPDATE PARAM_VENDAS SET LANCAPEDIDONOFINANCEIRO = 'S'; UPDATE PARAM_FINANCEIRO SET DEFINEDATAVENCDIANAOUTIL = 'A'");
            Gbl.Dados.par.Vendas.Open();
            Gbl.Dados.par.Financeiro.Open();
            Assert.True(Gbl.GravaPedido(NovoPedido(131), new DateTime(2026, 1, 2)));
            Assert.Equal("2 2026-01-02 2026-01-30 2026-03-03", Texto(
                "SELECT CONCAT_WS(' ', MAX(IDREF), STRING_AGG(DTVENCIMENTO::text, ' ' ORDER BY NRSEQPARC)) FROM LANC_FINANCEIRO L JOIN LANC_FINANCEIRO_ITEM I ON I.IDLANC = L.IDLANC WHERE CODFORMA = 2"));
        }

        [Fact]
        public void VerificaErroDevolveOuDescarta()
        {
            Gravar(Local(@"Errors/020126000001.xml"), NovoPedido(131));
            Gravar(Local(@"Errors/020126000002.xml"), NovoPedido(131));
            Gravar(Servidor("020126000002.xml"), NovoPedido(131));
            Gravar(Local(@"Errors/020126000003.xml"), NovoPedido(999));
            Gbl.VerificaErro();
            Assert.True(File.Exists(Local(@"Pedidos/020126000001.xml")));
            Assert.Equal(new[] { Local(@"Errors/020126000003.xml") }, Directory.GetFiles(Local("Errors")));
        }
    }
}
