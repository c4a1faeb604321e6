/*
 * Runs the desktop module end to end against a database and the HttpListener-based Servidor. Each
 * test recreates the schema, loads the Cadastro rows, and starts Servidor on a free port over a
 * new temp root, then points Gbl.WebService at it. Orders are written as serialized Pedido files
 * into SERVERFILES/PEDIDOS under that root. Menus, the timer or direct Gbl calls then fetch them,
 * and the tests check the results in PEDIDO, PEDIDOITEM and the financial tables. Because Gbl is
 * static, the constructor resets its Dados, WebService, key and Config and clears the local
 * folders before every test.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Draberix.Class;
using Draberix.Database;
using Draberix.Serialization;
using MobiFunctions;
using Xunit;

namespace MVSellerDesk.Tests
{
    /// <summary>
    /// O módulo contra o banco e o web service substituto: os pedidos do coletor baixados e gravados com o
    /// lançamento financeiro, o pacote de dados, o ciclo do timer e os menus.
    /// </summary>
    public class ModuloTests : IDisposable
    {
        /// <summary>
        /// Rows used by every test: client 10 sold by salesperson 5, products 1 and 2 (product 2
        /// also reachable as ALT1), payment forms 1 and 2 with their conditions, and users admin
        /// and joao. Other rows exist to be filtered out: an inactive client, one with USAPDA 'N',
        /// a product whose unit CX is not in CDUNIDADES, one priced 0, a closed promotion, an
        /// inactive condition and an inactive price table. The updates set the limits 5 and 2,
        /// commission by salesperson, posting to the financial module, and 'P' for due dates that
        /// fall on non-working days.
        /// </summary>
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
            INSERT INTO CDFORMAPGTO (CODFORMA, DESCRICAO, CODOPERACAO, IDCENTROCUSTOPEDVDA, IDPLANOCONTASPEDVDA) VALUES (1, 'Dinheiro', 1, 0, 0), (2, 'Boleto', 1, 7, 8);
            INSERT INTO CDCONDPGTO (CODCOND, DESCRICAO, QTDPARC, PERACRESC, VENC1, VENC2, VENC3) VALUES (1, 'A vista', 1, 0, 0, 0, 0), (2, '3x', 3, 10, 1, 30, 60);
            INSERT INTO USUARIOS VALUES (1, 'admin', md5('admin'), 1, 'S'), (2, 'joao', md5('joao'), 1, 'N');
            INSERT INTO CDCLIENTES (CODCLI, RAZAOSOCIAL, INATIVO, USAPDA) VALUES (11, 'Inativo', 'S', 'S'), (12, 'Fora do coletor', 'N', 'N');
            INSERT INTO CDPRODUTOS (CODPROD, CODBARRA, DESCRICAO, UNIDADE, PRECOVEND) VALUES (3, '791', 'Sem unidade', 'CX', 5), (4, '792', 'Sem preço', 'UN', 0);
            INSERT INTO CDPROMOCAO VALUES (1, 'Verão', 'AB'), (2, 'Fechada', 'FE');
            INSERT INTO CDPROMOCAOITEM VALUES (1, '789', 'AB', LOCALTIMESTAMP - INTERVAL '1 day', '2099-01-01'), (2, '790', 'AB', '2000-01-01', '2099-01-01');
            INSERT INTO CDCLIENTEVENDEDOR VALUES (1, 10, 5);
            INSERT INTO CDCONDPGTO (CODCOND, DESCRICAO, INATIVO) VALUES (3, 'Inativa', 'S');
            INSERT INTO CDCONDFORMA VALUES (1, 1), (2, 2), (2, 3);
            INSERT INTO CDTABPRECOS (CODTABPRECO, DESCRICAO, PERCDESC, PERCACRES, INATIVO) VALUES (1, 'Prazo', 3, 10, 'N'), (2, 'Velha', 0, 0, 'S');
            UPDATE PARAM_GERAL SET DESCONTOMAXIMOPERMITIDO = 5, ACRESCIMOMAXIMOPERMITIDO = 2;
            UPDATE PARAM_VENDAS SET LANCAPEDIDONOFINANCEIRO = 'S', TIPO_COMISSAO = 'V', TRUNCAR_VLR_PROD = 'S';
            UPDATE PARAM_FINANCEIRO SET DEFINEDATAVENCDIANAOUTIL = 'P';";

        readonly DatabaseConnection db = Banco.Novo();
        /// <summary>
        /// A new random folder for each test instance, so server files never carry over between
        /// tests.
        /// </summary>
        readonly string raiz = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly global::WsMvSeller.Servidor ws;

        public ModuloTests()
        {
            db.Execute(Cadastro);
            // Gbl.Dados opens its own connection with the same arguments as db, so both see the
            // fixture rows. Tests that change parameters reopen the sections they changed.
            Gbl.Dados = new _Dados(Banco.Args());
            Gbl.Dados.par.Financeiro.Open();
            // PortaLivre gives a port that was free a moment ago, and Servidor then binds it on
            // 127.0.0.1.
            int porta = Banco.PortaLivre();
            ws = new global::WsMvSeller.Servidor(porta, raiz);
            ws.Iniciar();
            // Servidor ignores the path in the URL and dispatches on the name of the first element
            // in the SOAP body.
            Gbl.WebService = new WsMvSeller.Service { Url = "http://127.0.0.1:" + porta + "/Service.asmx" };
            // Order files have to carry key 131. Orders built with another key, such as 999, end
            // up in Errors.
            Gbl.KV.Key = 131;
            Gbl.Conf = new Config { EndWebService = Gbl.WebService.Url, TempoVerifica = 1, SenhaPalm = "senha" };
            // The version check compares this file's content with Servidor.Versao. Copying it from
            // the build output undoes a test that overwrote it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebService.vrs"), Local("WebService.vrs"), true);
            // Clears what earlier tests left in the local folders. VerificaDiretorios then creates
            // the folders again.
            foreach (string d in new[] { "Pedidos", "Errors", "Corrupted", "BKPFILES" })
                if (Directory.Exists(Local(d))) Directory.Delete(Local(d), true);
            File.Delete(Local("pacotedados.xml"));
            Gbl.VerificaDiretorios();
            // Creates SERVERFILES/PEDIDOS up front, so tests can drop order files there before any
            // service call.
            Directory.CreateDirectory(Servidor(""));
        }

        public void Dispose()
        {
            // Closes the listener and joins its thread, so no request thread outlives the test.
            ws.Parar();
        }

        /// <summary>
        /// The module keeps Pedidos, Errors, Corrupted, BKPFILES and WebService.vrs beside the test
        /// executable.
        /// </summary>
        static string Local(string nome) { return Path.Combine(Application.StartupPath, nome); }

        string Servidor(string nome) { return Path.Combine(raiz, "SERVERFILES", "PEDIDOS", nome); }

        /// <summary>
        /// O form principal como o programa o cria; o timer só corre quando o teste o dispara.
        /// </summary>
        static frmPrincipal Principal()
        {
            // 3 600 000 ms is one hour.
            frmPrincipal frm = new frmPrincipal();
            frm.tmrPrincipal.Interval = 3600000;
            return frm;
        }

        static ToolStripItem Menu(frmPrincipal frm, string menu, string item)
        {
            return ((ToolStripMenuItem)frm.MainMenuStrip.Items[menu]).DropDownItems[item];
        }

        static void Clicar(ToolStripItem item, params Action<Form>[] passos)
        {
            // The click runs inside Banco.Guiar. Message boxes it raises are recorded in
            // Banco.Avisos and answered Yes or closed, and each step runs on the next form that
            // opens.
            Banco.Guiar<object>(() => { item.PerformClick(); return null; }, passos);
        }

        static Pedido NovoPedido(int key)
        {
            // Totals: 3 × 10 + 2 × 25.5 = 81, minus a discount of 1 = 80. This is paid as 30 in
            // cash and 50 over the three installments of condition 2.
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
            frmPrincipal frm = Principal();
            ToolStripItem menu = Menu(frm, "mniPedidos", "mniVerificaPedidos");
            Clicar(menu);
            // With PEDIDOS empty, the first click only warns.
            Assert.Equal(new[] { "Não existem novos pedidos." }, Banco.Avisos);

            Gravar(Servidor("020126101500.xml"), NovoPedido(131));
            Clicar(menu);
            // Guiar answers Yes to the question. The file then leaves the server, the local copy
            // in Pedidos is consumed, and one backup stays in BKPFILES.
            Assert.Equal(new[] { "Existem 1 Pedido(s) não recebidos. Deseja baixa-los agora?", "Pedidos recebidos e processados com sucesso!" }, Banco.Avisos);
            Assert.False(File.Exists(Servidor("020126101500.xml")));
            Assert.Empty(Directory.GetFiles(Local("Pedidos")));
            Assert.Single(Directory.GetFiles(Local("BKPFILES")));

            // VLRTOTAL and VLRPAGO are both 80 and VLRDESC is 1. NOMECOMPT is this machine's name,
            // and the emission date and time come from DhEmissao.
            Assert.Equal("1 10 5 80.0000 80.0000 1.0000 AB 3 " + Environment.MachineName + " 2026-01-02 10:15:00", Texto(
                "SELECT CONCAT_WS(' ', CODPEDIDO, CODCLI, CODVENDEDOR, VLRTOTAL, VLRPAGO, VLRDESC, STATUS, IDPEDPROPORIGEM, NOMECOMPT, DTEMISSAO, HREMISSAO) FROM PEDIDO"));
            // ALT1 resolves through CDALTERNATIVO to product 2, while CODBARRA keeps the code that
            // was sent. Cost, unit and subgroup come from CDPRODUTOS. COMISSAO is 5 on both items
            // because TIPO_COMISSAO 'V' takes it from salesperson 5.
            Assert.Equal("1 789 1 4.0000 UN 4 10.0000 3.0000 30.0000 5.0000|2 ALT1 2 12.0000 UN 5 25.5000 2.0000 51.0000 5.0000", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', NRITEM, CODBARRA, CODPROD, PRECOCUST, UNIDADE, CODSUBGRUPO, PRECOVEND, QTDE, TOTALITEM, COMISSAO), '|' ORDER BY NRITEM) FROM PEDIDOITEM WHERE CODPEDIDO = 1"));
            Assert.Equal("1 1 30.0000|2 2 50.0000", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', CODFORMA, CODCOND, VLRFORMAPGTO), '|' ORDER BY CODFORMA) FROM PEDIDOFORMAPGTO WHERE CODPEDIDO = 1"));

            // Cada forma dividida nas parcelas da condição, o resto na segunda, fim de semana levado à segunda-feira ('P'),
            // sem o acréscimo da condição.
            Assert.Equal("1 80.0000", Texto("SELECT CONCAT_WS(' ', IDREF, VLRTOTAL) FROM LANC_FINANCEIRO"));
            // Due dates count from 2026-01-02. Form 1 is due the same day. Form 2's offsets 1, 30
            // and 60 fall on Saturday 01-03, Sunday 02-01 and Tuesday 03-03, and 'P' moves the
            // first two to Monday 01-05 and 02-02.
            Assert.Equal("1 1 0000000001/1 2026-01-02|2 1 0000000001/1 2026-01-05|2 2 0000000001/2 2026-02-02|2 3 0000000001/3 2026-03-03", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', CODFORMA, NRSEQPARC, NRDOCUMENTO, DTVENCIMENTO), '|' ORDER BY CODFORMA, NRSEQPARC) FROM LANC_FINANCEIRO_ITEM"));
            Assert.Equal("True", Texto("SELECT SUM(VLRPARCELA) = 50 AND SUM(VLRACRESC) = 0 FROM LANC_FINANCEIRO_ITEM WHERE CODFORMA = 2"));
            Assert.Equal("true false true", Texto("SELECT STRING_AGG((VLRPARCELA = (SELECT MIN(VLRPARCELA) FROM LANC_FINANCEIRO_ITEM WHERE NRSEQPARC = 3))::text, ' ' ORDER BY NRSEQPARC) FROM LANC_FINANCEIRO_ITEM WHERE CODFORMA = 2"));
            // Um rateio por parcela, com o centro de custo e o plano de contas da forma.
            Assert.Equal("1 1 1 0 0|1 1 2 7 8|1 2 3 7 8|1 3 4 7 8 true", Texto(
                "SELECT STRING_AGG(CONCAT_WS(' ', IDREF, NRPARCELA, NRRATEIO, IDCUSTO, IDPLANOCONTAS), '|' ORDER BY NRRATEIO) || ' ' || (SUM(VLRRATEIO) = 80) FROM LANC_RATEIOS"));
            frm.Dispose();
        }

        [Fact]
        public void RecebimentoSeparaOsArquivosComProblema()
        {
            // Como numa instalação nova: a pasta Errors ainda não existe.
            Directory.Delete(Local("Errors"), true);
            // Key 999 differs from Gbl.KV.Key, so this order is expected in Errors.
            Gravar(Servidor("020126101501.xml"), NovoPedido(999));
            // Not XML at all, so this file is expected in Corrupted.
            File.WriteAllText(Servidor("020126101502.xml"), "não é um pedido");
            // Um nome com barra invertida: com MONO_IOMAP só um processo de fora do Mono o cria (o Mono lê "\\" nos argumentos como "\").
            Gravar(Servidor("fora.xml"), NovoPedido(131));
            // Renames the file inside PEDIDOS to the literal name ..\fora.xml. Servidor.Arquivo
            // rejects any name with a backslash, and the text of that fault reaches Banco.Avisos.
            Process.Start("mv", Servidor("fora.xml") + " " + Servidor(@"..\\fora.xml")).WaitForExit();
            Gravar(Servidor("020126101503.xml"), NovoPedido(131));
            // Depois da listagem, o arquivo cresce: o tamanho recebido não é o listado.
            Thread mudar = new Thread(() => { Thread.Sleep(500); File.AppendAllText(Servidor("020126101503.xml"), " "); });
            mudar.Start();
            // RecebePedidos runs on this thread inside Guiar. The Join makes sure the append is
            // done before the asserts.
            Banco.Guiar<object>(() => { Gbl.RecebePedidos(); return null; });
            mudar.Join();

            Assert.Contains(@"Nome de arquivo inválido: ..\fora.xml", Banco.Avisos);
            Assert.False(File.Exists(Local("fora.xml")));
            // The listed size and the received bytes differ, so the file is not processed and
            // stays on the server.
            Assert.Contains(Banco.Avisos, a => a.StartsWith("Arquivo pode estar corrompido: 020126101503.xml"));
            Assert.True(File.Exists(Servidor("020126101503.xml")));
            // Receiving creates the Errors folder again when it needs one.
            Assert.True(File.Exists(Local(@"Errors/020126101501.xml")));
            Assert.True(File.Exists(Local(@"Corrupted/020126101502.xml")));
            Assert.Empty(Directory.GetFiles(Local("Pedidos")));

            // O serviço cai entre a listagem e o download: nada é gravado e o pedido fica no servidor.
            File.Delete(Servidor("020126101503.xml"));
            Gravar(Servidor("020126101504.xml"), NovoPedido(131));
            // Stops the server half a second in, while receiving is under way.
            Thread cair = new Thread(() => { Thread.Sleep(500); ws.Parar(); });
            cair.Start();
            Banco.Guiar<object>(() => { Gbl.RecebePedidos(); return null; });
            cair.Join();
            // Without a download nothing reaches Pedidos, and the order is not deleted from the
            // server.
            Assert.Empty(Directory.GetFiles(Local("Pedidos")));
            Assert.True(File.Exists(Servidor("020126101504.xml")));
        }

        [Fact]
        public void GravaPedidoConformeParametros()
        {
            Pedido vazio = NovoPedido(131);
            vazio.Itens.Clear();
            // An order with no items is refused and writes nothing.
            Assert.False(Gbl.GravaPedido(vazio, vazio.DhEmissao));
            Assert.Equal("0", Texto("SELECT COUNT(*) FROM PEDIDO"));

            // Sem lançamento no financeiro, e a comissão vem do produto.
            db.Execute("UPDATE PARAM_VENDAS SET LANCAPEDIDONOFINANCEIRO = 'N', TIPO_COMISSAO = 'P'");
            // The section is read again with Open, so Gbl.Dados sees the updated values.
            Gbl.Dados.par.Vendas.Open();
            Assert.True(Gbl.GravaPedido(NovoPedido(131), new DateTime(2026, 1, 2)));
            // With 'P', each item takes its own product's commission: 7 for product 1 and 8 for
            // product 2.
            Assert.Equal("7.0000 8.0000", Texto("SELECT STRING_AGG(COMISSAO::text, ' ' ORDER BY NRITEM) FROM PEDIDOITEM"));
            Assert.Equal("0", Texto("SELECT COUNT(*) FROM LANC_FINANCEIRO"));

            // Fim de semana levado de volta à sexta-feira ('A').
            db.Execute("UPDATE PARAM_VENDAS SET LANCAPEDIDONOFINANCEIRO = 'S'; UPDATE PARAM_FINANCEIRO SET DEFINEDATAVENCDIANAOUTIL = 'A'");
            Gbl.Dados.par.Vendas.Open();
            Gbl.Dados.par.Financeiro.Open();
            // 'A' moves the same weekend dates back: Saturday 01-03 becomes Friday 01-02 and
            // Sunday 02-01 becomes Friday 01-30. Tuesday 03-03 stays.
            Assert.True(Gbl.GravaPedido(NovoPedido(131), new DateTime(2026, 1, 2)));
            Assert.Equal("2 2026-01-02 2026-01-30 2026-03-03", Texto(
                "SELECT CONCAT_WS(' ', MAX(IDREF), STRING_AGG(DTVENCIMENTO::text, ' ' ORDER BY NRSEQPARC)) FROM LANC_FINANCEIRO L JOIN LANC_FINANCEIRO_ITEM I ON I.IDLANC = L.IDLANC WHERE CODFORMA = 2"));

            // O lançamento que o banco recusa é avisado.
            db.Execute("ALTER TABLE LANC_FINANCEIRO_ITEM ADD CHECK (VLRPARCELA < 0) NOT VALID");
            // NOT VALID skips the check on existing rows but applies it to new ones, so every new
            // installment is refused. The order is still saved and GravaPedido returns true, with
            // the failure reported in one warning.
            Assert.True(Banco.Guiar(() => Gbl.GravaPedido(NovoPedido(131), new DateTime(2026, 1, 2))));
            Assert.StartsWith("Falha no lançamento financeiro: ", Banco.Avisos.Single());
        }

        [Fact]
        public void VerificaErroDevolveOuDescarta()
        {
            // Three cases: 000001 exists only in Errors, 000002 is also still on the server, and
            // 000003 carries a foreign key.
            Gravar(Local(@"Errors/020126000001.xml"), NovoPedido(131));
            Gravar(Local(@"Errors/020126000002.xml"), NovoPedido(131));
            Gravar(Servidor("020126000002.xml"), NovoPedido(131));
            Gravar(Local(@"Errors/020126000003.xml"), NovoPedido(999));
            // 000001 goes back to Pedidos. 000002, which the server still holds, leaves Errors.
            // 000003 stays in Errors.
            Gbl.VerificaErro();
            Assert.True(File.Exists(Local(@"Pedidos/020126000001.xml")));
            Assert.Equal(new[] { Local(@"Errors/020126000003.xml") }, Directory.GetFiles(Local("Errors")));
        }

        [Fact]
        public void PacoteDeDadosEnviadoPeloMenu()
        {
            frmPrincipal frm = Principal();
            ToolStripItem menu = Menu(frm, "mniPacotDados", "mniEnviaPacoteDados");
            // The package is written to SERVERFILES/ATUALIZA/PacoteDados.xml under the root.
            Clicar(menu);
            Assert.Equal(new[] { "Atualizações enviadas com sucesso" }, Banco.Avisos);
            PacoteDados p = (PacoteDados)Srl.Deserialize(Path.Combine(raiz, "SERVERFILES", "ATUALIZA", "PacoteDados.xml"), typeof(PacoteDados));
            // Store name from EMPRESA, key and handheld password from the test setup, limits 5 and
            // 2 from PARAM_GERAL, and truncation on.
            Assert.Equal("Loja AB 131 senha 5.0000 2.0000 True False", string.Join(" ", p.NomeFantasia, p.Key, p.SenhaPalm,
                p.Desc_Max_Permitido, p.Acres_Max_Permitido, p.TruncarValores, p.UsaTabPreco));
            // Client 11 (inactive) and client 12 (USAPDA 'N') are left out.
            Assert.Equal("10", string.Join(" ", p.Clientes.Select(c => c.Cod)));
            // Products 3 (unit CX, not in CDUNIDADES) and 4 (price 0) are left out. 790's row
            // points to promotion 2, whose status is FE. Its alternative code ALT1 goes with it.
            Assert.Equal("789 True 790 False ALT1", string.Join(" ", p.Produtos.Select(x => x.CodBarra + " " + x.Promocao))
                + " " + p.Produtos[1].CodAlternativos[0].Barra);
            Assert.Equal("5 Vendedor Um 123", string.Join(" ", p.Vendedores.Select(v => v.Cod + " " + v.Nome + " " + v.Senha)));
            Assert.Equal("10-5", string.Join(" ", p.ClienteVendedor.Select(c => c.CodCli + "-" + c.CodVend)));
            // Form 2 lists only condition 2, because condition 3 is inactive.
            Assert.Equal("1:1 2:2", string.Join(" ", p.FormasPgto.Select(f => f.Cod + ":" + string.Join(",", f.Condicoes.Select(c => c.Cod)))));
            // The inactive table 2 is dropped. Table 1's percentage is its surcharge 10 minus its
            // discount 3, which gives 7.
            Assert.Equal("1 7.0000", string.Join(" ", p.TabelasPreco.Select(t => t.Codigo + " " + t.Percentual)));

            // Versão diferente, e depois o serviço fora do ar: nada é enviado.
            File.Delete(Path.Combine(raiz, "SERVERFILES", "ATUALIZA", "PacoteDados.xml"));
            // Uma consulta que falha: nada é enviado.
            db.Execute("ALTER TABLE CDTABPRECOS RENAME TO CDTABPRECOS_X");
            // With CDTABPRECOS renamed, the price-table query fails.
            Clicar(menu);
            Assert.Equal(new[] { "Não foi possivel criar pacotes de dados. Favor verificar conexão com banco de dados." }, Banco.Avisos);
            File.WriteAllText(Local("WebService.vrs"), "9.9.9");
            // The table is still renamed, yet only the version warning appears, so the version
            // check runs before the package is built.
            Clicar(menu);
            Assert.Equal(new[] { "Versão do Web Service não corresponde. Favor verificar!" }, Banco.Avisos);
            ws.Parar();
            // In the same way, the failed connection is reported before any version check.
            Clicar(menu);
            Assert.StartsWith("Este endereço de Web não é um WebService Válido", Banco.Avisos.Single());
            Assert.False(File.Exists(Path.Combine(raiz, "SERVERFILES", "ATUALIZA", "PacoteDados.xml")));
            frm.Dispose();
        }

        [Fact]
        public void CicloDoTimer()
        {
            // Conta só o que mudou depois da data dada.
            foreach (string t in new[] { "CDCLIENTES", "CDPRODUTOS", "CDVENDEDORES", "CDFORMAPGTO", "CDCONDPGTO" })
                db.Execute("UPDATE " + t + " SET DTALTER = CURRENT_DATE - 1");
            // DTALTER is yesterday. A change after two days ago counts; a change after one hour
            // ago does not.
            Assert.True(Gbl.HouveAlteracoes(DateTime.Now.AddDays(-2)));
            Assert.False(Gbl.HouveAlteracoes(DateTime.Now.AddHours(-1)));

            Gravar(Servidor("020126101500.xml"), NovoPedido(131));
            Gravar(Local(@"Errors/020126000001.xml"), NovoPedido(131));
            // Client 10 changed just now, so the cycle has a change to send.
            db.Execute("UPDATE CDCLIENTES SET DTALTER = CURRENT_DATE, HRALTER = LOCALTIME WHERE CODCLI = 10");
            frmPrincipal frm = Principal();
            string aviso = "";
            Point canto = Point.Empty;
            // Polls every 500 ms for the notification form and keeps its last text and position.
            System.Windows.Forms.Timer olhar = new System.Windows.Forms.Timer { Interval = 500 };
            olhar.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f is Draberix.Notify.frmNotify) { aviso = ((Draberix.Notify.frmNotify)f).lblTextNotify.Text; canto = f.Location; }
            };
            olhar.Start();
            // Runs one full cycle on this thread.
            Disparar(frm);
            olhar.Stop();

            Assert.Equal("Você recebeu novos pedidos.", aviso);
            // The notification sits 240 pixels from the right edge of the primary screen, in its
            // lower half.
            Assert.Equal(Screen.PrimaryScreen.Bounds.Width - 240, canto.X);
            Assert.True(canto.Y > Screen.PrimaryScreen.Bounds.Height / 2);
            Assert.Equal("1", Texto("SELECT COUNT(*) FROM PEDIDO"));
            Assert.True(File.Exists(Path.Combine(raiz, "SERVERFILES", "ATUALIZA", "PacoteDados.xml")));
            // The same cycle moved the order left in Errors back into Pedidos.
            Assert.True(File.Exists(Local(@"Pedidos/020126000001.xml")));
            Assert.True(frm.tmrPrincipal.Enabled);

            // Um erro no ciclo só vai para o log.
            Directory.Delete(Local("Pedidos"), true);
            // With Pedidos deleted the cycle fails, and afterwards the timer must still be
            // enabled.
            Disparar(frm);
            Assert.Contains("Erro no timer principal", File.ReadAllText(Draberix.Log_Events.LogEvents.Arquivo));
            Assert.True(frm.tmrPrincipal.Enabled);

            // Sem conexão, o timer segue para o próximo ciclo.
            ws.Parar();
            Disparar(frm);
            Assert.True(frm.tmrPrincipal.Enabled);
            frm.Dispose();
        }

        static void Disparar(frmPrincipal frm)
        {
            // OnTick is protected, so reflection calls it. The Tick handlers run at once on this
            // thread, whatever the Interval.
            typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm.tmrPrincipal, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void ConfiguracoesLogoffEUtilitarios()
        {
            frmPrincipal frm = Principal();
            // Each user's password is the same as the name, as stored by Cadastro's md5 values.
            Action<Form> login(string usuario)
            {
                return f => { Banco.Achar(f, "txtUsuario").Text = usuario; Banco.Achar(f, "txtSenha").Text = usuario; Banco.Clicar(f, "btnOk"); };
            }
            // Configuration first asks for a login, then opens the settings form. txtTempo 3 gives
            // Interval 3 × 60 000 = 180 000 ms and leaves the timer enabled.
            Clicar(frm.MainMenuStrip.Items["mniConfiguracoes"],
                login("admin"),
                f => { Banco.Achar(f, "txtTempo").Text = "3"; Banco.Clicar(f, "btnConfirmar"); });
            Assert.Equal(new[] { "Configurações salvas com sucesso!" }, Banco.Avisos);
            Assert.True(frm.tmrPrincipal.Enabled);
            Assert.Equal(180000, frm.tmrPrincipal.Interval);

            // Logging off and back in as joao changes the user shown in the status strip.
            Clicar(frm.MainMenuStrip.Items["mniLogoff"], login("joao"));
            Assert.Equal("Usuário: joao", ((StatusStrip)Banco.Achar(frm, "sttPrincipal")).Items["lblUsuario"].Text);

            new Draberix.Log_Events.LogEvents().Save("evento de teste");
            string log = "";
            ToolStripItem[] util = frm.GetUtilMenu();
            // The first utility item opens a form whose first control holds the log text.
            Clicar(util[0], f => { log = f.Controls[0].Text; f.Close(); });
            Assert.Contains("evento de teste", log);
            frm.Dispose();
        }

        [Fact]
        public void BandejaEscondeEMostra()
        {
            frmPrincipal frm = Principal();
            // Showing the main form hides it again, and the tray icon's double-click handler makes
            // it visible.
            Banco.Guiar<object>(() => { frm.Show(); Draberix.Functions.Utils.Sleep(1); return null; });
            Assert.False(frm.Visible);
            typeof(frmPrincipal).GetMethod("ntfMvsTaskBar_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, null });
            Assert.True(frm.Visible);
            frm.Dispose();
        }

        [Fact]
        public void ProdutoEmPromocaoNoRelogioDoServidor()
        {
            // Checked against the server clock: 789's promotion began yesterday and is open, while
            // 790's promotion is closed.
            Assert.True(Gbl.produtoEmPromocao("789"));
            Assert.False(Gbl.produtoEmPromocao("790"));
            // Ended one second before LOCALTIMESTAMP, so it no longer counts.
            db.Execute("UPDATE CDPROMOCAOITEM SET DATAATE = LOCALTIMESTAMP - INTERVAL '1 second' WHERE CODBARRA = '789'");
            Assert.False(Gbl.produtoEmPromocao("789"));
            // Begins one hour from now, so it does not count yet.
            db.Execute("UPDATE CDPROMOCAOITEM SET DATADE = LOCALTIMESTAMP + INTERVAL '1 hour', DATAATE = '2099-01-01' WHERE CODBARRA = '789'");
            Assert.False(Gbl.produtoEmPromocao("789"));
            Assert.False(Gbl.produtoEmPromocao(""));
        }

        [Fact]
        public void TelaDadosAvisaOuDevolveOCodigo()
        {
            int codigo = 0;
            // With codigo 0 the text is shown as a warning and no form opens.
            Banco.Guiar<object>(() => { Gbl.TelaDados(ref codigo, "Informe o código", new Draberix.Models.mdlBaseEdit()); return null; });
            Assert.Equal(new[] { "Informe o código" }, Banco.Avisos);
            codigo = 7;
            // With a code set, confirming keeps it and cancelling resets it to 0.
            Banco.Guiar<object>(() => { Gbl.TelaDados(ref codigo, "", new Draberix.Models.mdlBaseEdit()); return null; }, f => Banco.Clicar(f, "btnConfirmar"));
            Assert.Equal(7, codigo);
            Banco.Guiar<object>(() => { Gbl.TelaDados(ref codigo, "", new Draberix.Models.mdlBaseEdit()); return null; }, f => Banco.Clicar(f, "btnCancelar"));
            Assert.Equal(0, codigo);
        }
    }
}
