/*
 * Checks WordReport, its tables, page settings and printing, along with the ReportFunctions
 * helpers and the ProgressReport window. Templates are plain-text temp files made by Tpl. F reads
 * private fields such as the document, table or form by reflection, so the results can be checked
 * on the underlying Word or WinForms objects.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Draberix.MsOfficeReport;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace MVSellerDesk.Tests
{
    public class WordReportTests
    {
        /// <summary>
        /// GetField returns null for an unknown field name, so a wrong name surfaces as a
        /// NullReferenceException rather than as an assertion failure.
        /// </summary>
        static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static string Tpl(string text)
        {
            var p = Path.GetTempFileName();
            File.WriteAllText(p, text);
            return p;
        }

        [Fact]
        public void ReportFromTemplateIsSaved()
        {
            // Only whole-word matches should change: NOME becomes Ana, while NOMES and SOBRENOME
            // stay. The template file itself must stay untouched.
            var tpl = Tpl("NOME NOMES SOBRENOME NOME");
            var rep = new WordReport(tpl, false);
            rep.FindReplace("NOME", "Ana");
            var t = rep.AddTable(2, 2);
            t.setText("A", 1, 1); t.setText("B", 1, 2); t.setText("C", 2, 1);
            rep.InsertNumPages(ReportFunctions.Alin.Right);
            Assert.Equal(Word.WdParagraphAlignment.wdAlignParagraphRight, F<Word._Document>(rep, "oDoc").Header.ParagraphFormat.Alignment);
            var outFile = Path.GetTempFileName();
            rep.SaveAs(outFile);
            // The saved file is read as lines: first the page-number header, then the body, then
            // one line per table row with tab-separated cells. The unset cell (2,2) therefore
            // leaves a trailing tab.
            Assert.Equal(new[] { "1 / 1", "Ana NOMES SOBRENOME Ana", "A\tB", "C\t" }, File.ReadAllLines(outFile));
            Assert.Equal("NOME NOMES SOBRENOME NOME", File.ReadAllText(tpl));
        }

        [Fact]
        public void FindReplaceSetsSuperAndSubscript()
        {
            var rep = new WordReport(Tpl("x POT y IND"), false);
            rep.FindReplace("POT", "2", ReportFunctions.CaractereChasing.Superscript);
            rep.FindReplace("IND", "3", ReportFunctions.CaractereChasing.Subscript);
            var body = F<Word._Document>(rep, "oDoc").Content;
            Assert.Equal("x 2 y 3", body.Text);
            Assert.Equal(new[] { "2" }, body.Superscript);
            Assert.Equal(new[] { "3" }, body.Subscript);
        }

        [Fact]
        public void TableCellsAreFormattedAndMerged()
        {
            var rep = new WordReport(false);
            var t = rep.AddTable(2, 2);
            t.setText("A", 1, 1); t.setText("B", 1, 2);
            // Row 3 does not exist in a 2×2 table; the call is expected not to throw and to leave
            // row 2 empty.
            t.setText("X", 3, 1);
            t.setText("C", "Arial", 9, ReportFunctions.Alin.Center, true, false, false, 0, 0, 2, 2);
            t.setBackGround(ReportFunctions.Color.Gray, 1, 1);
            t.setMerge(1, 1, 1, 2);
            t.setColumnWildth(90, 1);
            var w = F<Word.Table>(t, "TableWord");
            Assert.Same(t, rep.TableList[0]);
            Assert.Equal(Word.WdColor.wdColorGray50, w.Cell(1, 2).Shading.BackgroundPatternColor);
            Assert.Equal("A B", w.Cell(1, 1).Range.Text);
            Assert.Equal("", w.Cell(2, 1).Range.Text);
            Assert.Equal(90f, w.Cell(2, 1).Width);
            Assert.Equal("Arial", w.Cell(2, 2).Range.Font.Name);
        }

        [Fact]
        public void PageConfigTakesCentimeters()
        {
            var rep = new WordReport(false);
            rep.PageConfig(2.5m, 1m);
            // Margins are passed in centimetres and compared with Word's point value to two
            // decimal places.
            Assert.Equal(71.43, F<Word._Document>(rep, "oDoc").PageSetup.LeftMargin, 2);
        }

        [Fact]
        public void PrintDocumentPrintsEachCopy()
        {
            var rep = new WordReport(Tpl("linha"), false);
            var old = Console.Out;
            var one = new StringWriter(); var two = new StringWriter();
            try
            {
                // Output is captured separately for each call, and Console.Out is restored in
                // finally so later tests do not keep writing into these writers.
                Console.SetOut(one); rep.PrintDocument();
                Console.SetOut(two); rep.PrintDocument(2);
            }
            finally { Console.SetOut(old); }
            Assert.Contains("linha", one.ToString());
            // Printing two copies must produce exactly the output of one copy, twice.
            Assert.Equal(one.ToString() + one, two.ToString());
        }

        [Fact]
        public void MonthNames()
        {
            Assert.Equal("Janeiro", ReportFunctions.getMonthStr(1));
            // An out-of-range month yields an error text instead of throwing.
            Assert.Equal("Erro ao Buscar Mês", ReportFunctions.getMonthStr(13));
        }

        [Fact]
        public void ProgressWindowShowsUpdatesAndCloses()
        {
            var p = new ProgressReport("Relatório", "Etapa 1", 10, "Item 1", 5);
            var f = F<Form>(p, "P");
            Assert.True(f.Visible);
            // As checked below, the arguments run: main text, main maximum, main value, sub text,
            // then sub value last.
            p.UpdateProgress("Etapa 2", 20, 4, "Item 3", 8, 3);
            Assert.Equal("Etapa 2", F<Label>(f, "lblTextoPrincipal").Text);
            Assert.Equal("Item 3", F<Label>(f, "lblSubProcesso").Text);
            Assert.Equal(20, F<ProgressBar>(f, "prbProgress").Maximum);
            Assert.Equal(4, F<ProgressBar>(f, "prbProgress").Value);
            Assert.Equal(3, F<ProgressBar>(f, "prbSubProgress").Value);
            p.CloseProgress();
            Assert.True(f.IsDisposed);
        }
    }
}
