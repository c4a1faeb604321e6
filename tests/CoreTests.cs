/*
 * Checks the lower-level helpers one at a time: file serialization with Srl, the database wrapper
 * and its SQL helpers, text and number conversion, the arithmetic of Pedido and PedidoItem, the
 * handheld-side files read by Dados, Registro and Funcoes, and the event log. The database tests
 * rebuild the schema through Banco.Novo. The file tests write fixed names into the temp folder and
 * into Dados.strCaminhoLocal, so they depend on the assembly-wide setting that turns off parallel
 * test runs.
 */
using System;
using System.Data;
using System.IO;
using Draberix.Class;
using Draberix.Database;
using Draberix.Serialization;
using Draberix.Sql_Assistant;
using MobiFunctions;
using Xunit;

namespace MVSellerDesk.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Fixed names under the system temp folder with the prefix "mvs_". Each run overwrites the
        /// files of the previous run instead of making unique ones.
        /// </summary>
        static string Temp(string nome)
        {
            return Path.Combine(Path.GetTempPath(), "mvs_" + nome);
        }

        [Fact]
        public void SrlXmlBinarioECorrompido()
        {
            PedidoForma forma = new PedidoForma(2, 3, 10.5m, "Dinheiro", "A vista");
            Assert.True(Srl.Serialize(Temp("f.xml"), typeof(PedidoForma), forma, SerializeFormats.Xml));
            Assert.Equal("A vista", ((PedidoForma)Srl.Deserialize(Temp("f.xml"), typeof(PedidoForma))).DescCond);

            KeyVerification kv = new KeyVerification { Key = 131 };
            // Serialize writes binary when asked, and Deserialize has to read the file back
            // without being told the format.
            Srl.Serialize(Temp("key.xml"), typeof(KeyVerification), kv, SerializeFormats.Binary);
            Assert.Equal(131, ((KeyVerification)Srl.Deserialize(Temp("key.xml"), typeof(KeyVerification))).Key);
            // Um arquivo de outro tipo ou corrompido dá null.
            Assert.Null(Srl.Deserialize(Temp("key.xml"), typeof(PedidoForma)));
            // A truncated XML document. Deserialize has to swallow the parse error and return
            // null, not throw.
            File.WriteAllText(Temp("ruim.xml"), "<Pedido><Key>x");
            Assert.Null(Srl.Deserialize(Temp("ruim.xml"), typeof(Pedido)));
        }

        [Fact]
        public void BancoConsultasEDatas()
        {
            DatabaseConnection db = Banco.Novo();
            Assert.Equal(enmDatabaseStatus.Connected, db.Status);
            dbUtils dbu = new dbUtils(db);
            // QuotedStr must double the embedded apostrophe. Otherwise the literal would end after
            // O and the SELECT would fail.
            Assert.Equal("O'Brien", db.SQL("SELECT " + dbu.QuotedStr("O'Brien")).ToString());
            // On the fresh schema EMPRESA has no rows, and SQL reports that as DBNull.Value.
            Assert.Equal(DBNull.Value, db.SQL("SELECT CODLOJA FROM EMPRESA"));

            db.Execute("INSERT INTO EMPRESA (CODLOJA, RAZAOSOCIAL, FANTASIA) VALUES (@p0, @p1, @p2)", 7, "Loja", "");
            // GeneratorID gives the current maximum plus one (7 + 1 = 8) without reserving it, so
            // a second call before any insert returns 8 again.
            Assert.Equal(8, dbu.GeneratorID("EMPRESA", "CODLOJA"));
            Assert.Equal(8, dbu.GeneratorID("EMPRESA", "CODLOJA"));
            // The NULL columns are cast so the DataSet has typed empty values. ConvertValue then
            // maps each NULL to its type's default: "", 0m and DateTime.MinValue.
            DataSet ds = db.AsDataset("SELECT CODLOJA, RAZAOSOCIAL, NULL::text AS FANTASIA, NULL::numeric AS VALOR, NULL::timestamp AS DATA FROM EMPRESA");
            Assert.Equal(7, ConvertValue.ToInt("CODLOJA", 0, ds));
            Assert.Equal("", ConvertValue.ToString("FANTASIA", ds));
            Assert.Equal(0m, ConvertValue.ToDecimal("VALOR", ds));
            Assert.Equal(DateTime.MinValue, ConvertValue.ToDateTime("DATA", ds));

            DateTime agora = db.DateTimeServer();
            Assert.True(Math.Abs((agora - DateTime.Now).TotalMinutes) < 5);
            // For DtHour the literal is rendered as yyyy-MM-dd HH:mm:ss, which PostgreSQL can
            // compare with a timestamp.
            string corte = db.getDbDateValue(enmTypeDateField.DtHour, new DateTime(2026, 3, 4, 10, 20, 30));
            Assert.Equal("2026-03-04 10:20:30", corte);
            string expr = db.getDateTimeConcatenado("DATE '2026-03-04'", "TIME '10:20:31'");
            // The concatenated value is 10:20:31, one second after the cut-off, so the comparison
            // must be true.
            Assert.True((bool)db.SQL("SELECT " + expr + " > " + dbu.QuotedStr(corte)));
            Assert.Contains(expr, db.LastSql);
        }

        [Fact]
        public void BancoSenhaErradaNaoConecta()
        {
            // Same host and database as the other tests, with "errada" in place of the configured
            // password.
            string[] a = Banco.Args("errada");
            DatabaseConnection db = new DatabaseConnection(a[0], a[1], a[2], a[3], a[4]);
            Assert.NotEqual(enmDatabaseStatus.Connected, db.Status);
            // A failed connection must not throw. SQL gives a value that prints as "", and
            // AsDataset gives a DataSet with no tables.
            Assert.Equal("", db.SQL("SELECT 1").ToString());
            Assert.Empty(db.AsDataset("SELECT 1").Tables);
        }

        [Fact]
        public void ConvertValueTextos()
        {
            // The text is read as day/month/two-digit year, with 26 taken as 2026. An unparseable
            // day gives DateTime.MinValue.
            Assert.Equal(new DateTime(2026, 12, 14), ConvertValue.ToDateTime("14/12/26"));
            Assert.Equal(DateTime.MinValue, ConvertValue.ToDateTime("xx/12/26"));
            Assert.Equal(42, "42".ToInt());
            // "4x" gives 0, and 3.9m drops its fraction to 3 instead of rounding up.
            Assert.Equal(0, "4x".ToInt());
            Assert.Equal(3, 3.9m.ToInt());
        }

        [Fact]
        public void PedidoCalculos()
        {
            TabPreco tab = new TabPreco();
            // The two percentages add up: 3.333 × (1 + 0.15 − 0.05) = 3.6663. Then 3 × 3.6663 =
            // 10.9989, which is cut, not rounded, to 10.99.
            tab.AddPercAcrescimo(15);
            tab.AddPercDesconto(5);
            PedidoItem item = new PedidoItem("789", "Caneta", 3, 3.333m, tab);
            Assert.Equal(3.6663m, item.VlrUnitario);
            Assert.Equal(10.99m, item.SubTotalItem);

            // 50% of 10.99 is above the limit of 10%. UltrapassouMaxAcres reports this and caps
            // the value at 10% of 10.99 = 1.099, kept as 1.10, so the second check passes.
            item.Acrescimo.CalcValue(50, item.SubTotalItem);
            Assert.True(item.UltrapassouMaxAcres(10));
            Assert.Equal(1.10m, item.Acrescimo.Value);
            Assert.False(item.UltrapassouMaxAcres(10));
            // The 20% discount is capped at 5% in the same way: 0.5495 becomes 0.55, and TotalItem
            // = 10.99 + 1.10 − 0.55 = 11.54.
            item.Desconto.CalcValue(20, item.SubTotalItem);
            Assert.True(item.UltrapassouMaxDesc(5));
            Assert.Equal(0.55m, item.Desconto.Value);
            Assert.Equal(11.54m, item.TotalItem);

            Pedido p = new Pedido();
            p.Itens.Add(item);
            p.Itens.Add(new PedidoItem("790", "Lápis", 2, 1m, new TabPreco()));
            p.Acrescimo.Value = 1;
            p.Desconto.Value = 0.54m;
            // 11.54 + 2 × 1 = 13.54, plus the surcharge of 1 and minus the discount of 0.54, gives
            // 14.
            Assert.Equal(14m, p.Total);
        }

        [Fact]
        public void FuncoesArquivosDoColetor()
        {
            // Crypto must give the same output for the same input and a different output when one
            // character changes.
            Assert.Equal(Funcoes.Crypto("abc"), Funcoes.Crypto("abc"));
            Assert.NotEqual(Funcoes.Crypto("abc"), Funcoes.Crypto("abd"));

            PacoteDados pacote = new PacoteDados { NomeFantasia = "Loja X" };
            pacote.Produtos.Add(new Produto("789", "Caneta", 1, 2, false, false, DateTime.MinValue, "3"));
            Draberix.Mobile.Srl.Serialize(Dados.strCaminhoLocal + "pacotedados.xml", pacote, typeof(PacoteDados));
            Dados dados = new Dados();
            Assert.True(dados.ObterDados());
            Assert.Equal("Caneta", dados.PacoteDados.Produtos[0].Descricao);

            // Save and Open carry the fields through a file, so a new instance reads "Ana".
            Registro r = new Registro { txtCliente = "Ana", ChkCLiVendedor = true };
            Assert.True(r.Save());
            Registro lido = new Registro();
            Assert.True(lido.Open());
            Assert.Equal("Ana", lido.txtCliente);

            // With key.xml gone CarregaChave returns null. Once the file exists again it returns
            // the stored key.
            File.Delete(Dados.strCaminhoLocal + "key.xml");
            Assert.Null(Funcoes.CarregaChave());
            Draberix.Mobile.Srl.Serialize(Dados.strCaminhoLocal + "key.xml", new KeyVerification { Key = 99 }, typeof(KeyVerification));
            Assert.Equal(99, Funcoes.CarregaChave().Key);
        }

        [Fact]
        public void LogAcrescentaLinhasDatadas()
        {
            File.Delete(Draberix.Log_Events.LogEvents.Arquivo);
            Draberix.Log_Events.LogEvents log = new Draberix.Log_Events.LogEvents();
            log.Save("primeiro");
            // With an exception, the line holds the message followed by the exception's type and
            // text.
            log.Save("segundo", new InvalidOperationException("falhou"));
            string[] linhas = File.ReadAllLines(Draberix.Log_Events.LogEvents.Arquivo);
            Assert.StartsWith(DateTime.Now.ToString("dd/MM/yyyy"), linhas[0]);
            Assert.EndsWith("primeiro", linhas[0]);
            Assert.Contains("segundo System.InvalidOperationException: falhou", linhas[1]);
        }
    }
}
