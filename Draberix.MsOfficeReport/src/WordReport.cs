/*
 * WordReport starts a Word application through COM interop, with either a blank document or one
 * created from a given template file. It exposes operations on that single document: tag
 * replacement, header page counters, margins, tables, printing, saving and closing. Every member
 * works on the oWord and oDoc pair set by the constructor, so CloseDocument belongs after all
 * other calls. Tables are appended at the end of the document by AddTable, recorded in TableList
 * and returned as _TablesDocument wrappers whose methods format the cells, borders and widths of
 * that one Word table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Reflection;
using Word = Microsoft.Office.Interop.Word;

namespace Draberix.MsOfficeReport
{
    public class WordReport
    {
        /// <summary>
        /// Set once in a constructor; every later call goes through this application and the
        /// document below.
        /// </summary>
        Word._Application oWord;
        Word._Document oDoc;
        /// <summary>
        /// Passed by ref for each optional COM argument left out, so Word applies its own default
        /// for it.
        /// </summary>
        object oMissing = System.Reflection.Missing.Value;
        /// <summary>
        /// Name of Word's built-in bookmark at the end of the document; AddTable resolves its range
        /// to append tables.
        /// </summary>
        object oEndOfDoc = "\\endofdoc";

        /// <summary>
        /// Holds the tables made by AddTable in creation order; tables that already exist in a
        /// template document are not listed.
        /// </summary>
        public System.Collections.Generic.List<_TablesDocument> TableList = new List<_TablesDocument>();

        /// <summary>
        /// Documents.Add with every argument omitted creates a blank document on Word's default
        /// template.
        /// </summary>
        public WordReport(bool ShowDocument)
        {
            oWord = new Word.Application();
            oWord.Visible = ShowDocument;
            oDoc = oWord.Documents.Add(ref oMissing,
            ref oMissing, ref oMissing, ref oMissing);
        }

        /// <summary>
        /// The path is passed as the Template argument, so a new unsaved document is created from
        /// that file and the file itself is not edited.
        /// </summary>
        public WordReport(string PathFileName, bool ShowDocument)
        {
            object TemplateName = PathFileName;
            
            oWord = new Word.Application();
            oWord.Visible = ShowDocument;
            oDoc = oWord.Documents.Add(ref TemplateName, ref oMissing, ref oMissing, ref oMissing);
        }

        public void ShowReport()
        {
            this.oWord.Visible = true;
        }

        /// <summary>
        /// Searches the whole document range for whole words only (third Execute argument true),
        /// running backward (Forward false), and replaces one match with TextReplace per round.
        /// Tag is matched as literal text, not as a wildcard pattern.
        /// </summary>
        public void FindReplace(string Tag, string TextReplace)
        {
            bool found;
            object oTag = Tag;
            object oTextReplace = TextReplace;
            object oTrue = true;
            object oFalse = false;
            object oReplaceOne = Word.WdReplace.wdReplaceOne;

            Word.Range r;

            // A fresh range over the whole document is built on each round, so the search area is
            // not narrowed by an earlier replacement.
            r = oDoc.Range(ref oMissing, ref oMissing);

            found = r.Find.Execute(ref oTag, ref oMissing, ref oTrue, ref oMissing, ref oMissing, ref oMissing, ref oFalse, ref oMissing, ref oMissing, ref oTextReplace, ref oReplaceOne, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

            if (found)
            {
                // Recursion repeats one replacement per call until a search finds nothing. With
                // three whole-word occurrences of the tag, the method runs four times: three calls
                // each replace one, and the fourth finds no match and returns.
                FindReplace(Tag, TextReplace);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Uses the same one-replacement-per-call recursion as the plain overload, but each
        /// replaced text also gets the chosen script style.
        /// </summary>
        public void FindReplace(string Tag, string TextReplace, ReportFunctions.CaractereChasing chasing)
        {
            bool found;
            object oTag = Tag;
            object oTextReplace = TextReplace;
            object oTrue = true;
            object oFalse = false;
            object oReplaceOne = Word.WdReplace.wdReplaceOne;

            Word.Range r;

            r = oDoc.Range(ref oMissing, ref oMissing);

            // Find and Replacement formatting is cleared before the font flags are set, so
            // formatting left on the Find object by earlier searches neither restricts matching
            // nor gets applied.
            r.Find.ClearFormatting();
            r.Find.Replacement.ClearFormatting();
            if (chasing == ReportFunctions.CaractereChasing.Subscript)
            {
                // Word keeps superscript and subscript exclusive, so the opposite flag is set to 0
                // before the wanted one is set to 1.
                r.Find.Replacement.Font.Superscript = 0;
                r.Find.Replacement.Font.Subscript = 1;
            }
            else if (chasing == ReportFunctions.CaractereChasing.Superscript)
            {
                r.Find.Replacement.Font.Subscript = 0;
                r.Find.Replacement.Font.Superscript = 1;
            }

            found = r.Find.Execute(ref oTag, ref oMissing, ref oTrue, ref oMissing, ref oMissing, ref oMissing, ref oFalse, ref oMissing, ref oMissing, ref oTextReplace, ref oReplaceOne, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

            if (found)
            {
                FindReplace(Tag, TextReplace, chasing);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Only the file name is given; format and all other SaveAs options stay at Word's
        /// defaults.
        /// </summary>
        public void SaveAs(string FilePathSave)
        {
            object FilePath = FilePathSave;
            oDoc.SaveAs(ref FilePath, ref oMissing, ref oMissing, ref oMissing, ref oMissing
                , ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing
                , ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
        }

        public void CloseDocument(bool bSaveFiles)
        {
            object bSavingDoc = bSaveFiles;

            // The flag becomes Word's SaveChanges argument. Only the document is closed; oWord is
            // not quit here.
            oDoc.Close(ref bSavingDoc, ref oMissing, ref oMissing);
        }

        //adiciona numerações de paginas no cabeçalho
        public void InsertNumPages(ReportFunctions.Alin AlignmentText)
        {
            object oWdFieldPage;
            object oPageNumbers;
            object oUseFormat;

            // A split window is reduced to one pane, and normal or outline view is switched to
            // print layout, because the page header is reached through SeekView in print layout.
            if (oWord.ActiveWindow.View.SplitSpecial != Word.WdSpecialPane.wdPaneNone)
                oWord.ActiveWindow.Panes[2].Close();

            if (oWord.ActiveWindow.View.Type == Word.WdViewType.wdNormalView
                || oWord.ActiveWindow.View.Type == Word.WdViewType.wdOutlineView)
                oWord.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

            // Moves the selection into the header of the current page, where the alignment and the
            // fields below are applied.
            oWord.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekCurrentPageHeader;
            oWord.Selection.ParagraphFormat.Alignment = ReportFunctions.getAlignWF(AlignmentText);

            // An empty field type with explicit field text makes Word build the field from that
            // code; PAGE with the Arabic switch gives the current page number in digits.
            oWdFieldPage = Word.WdFieldType.wdFieldEmpty;
            oPageNumbers = "PAGE  \\* Arabic ";
            oUseFormat = true;

            oWord.Selection.Fields.Add(oWord.Selection.Range, ref oWdFieldPage, ref oPageNumbers, ref oUseFormat);

            // With NUMPAGES after it, the header reads "3 / 10" on page 3 of a 10-page document.
            oWord.Selection.TypeText(" / ");

            oPageNumbers = "NUMPAGES  ";
            oWord.Selection.Fields.Add(oWord.Selection.Range, ref oWdFieldPage, ref oPageNumbers, ref oUseFormat);

            // Returns the selection to the document body so later typing does not land in the
            // header.
            oWord.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekMainDocument;

            // Return to print layout view.
            if (oWord.ActiveWindow.View.SplitSpecial != Word.WdSpecialPane.wdPaneNone)
                oWord.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
            else
                oWord.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
        }

        /// <summary>
        /// Writes the same page counter as the one-argument overload, followed by a tab and the
        /// given text.
        /// </summary>
        public void InsertNumPages(ReportFunctions.Alin AlignmentText, string Text)
        {
            object oWdFieldPage;
            object oPageNumbers;
            object oUseFormat;

            if (oWord.ActiveWindow.View.SplitSpecial != Word.WdSpecialPane.wdPaneNone)
                oWord.ActiveWindow.Panes[2].Close();

            if (oWord.ActiveWindow.View.Type == Word.WdViewType.wdNormalView
                || oWord.ActiveWindow.View.Type == Word.WdViewType.wdOutlineView)
                oWord.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

            oWord.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekCurrentPageHeader;
            oWord.Selection.ParagraphFormat.Alignment = ReportFunctions.getAlignWF(AlignmentText);

            oWdFieldPage = Word.WdFieldType.wdFieldEmpty;
            oPageNumbers = "PAGE  \\* Arabic ";
            oUseFormat = true;

            oWord.Selection.Fields.Add(oWord.Selection.Range, ref oWdFieldPage, ref oPageNumbers, ref oUseFormat);

            oWord.Selection.TypeText(" / ");

            oPageNumbers = "NUMPAGES  ";
            oWord.Selection.Fields.Add(oWord.Selection.Range, ref oWdFieldPage, ref oPageNumbers, ref oUseFormat);

            // For Text "Report" on page 2 of 5, the header reads "2 / 5", then a tab, then
            // "Report"; the tab moves the text to the header's next tab stop.
            oWord.Selection.TypeText("\t" + Text );

            oWord.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekMainDocument;

            // Return to print layout view.
            if (oWord.ActiveWindow.View.SplitSpecial != Word.WdSpecialPane.wdPaneNone)
                oWord.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
            else
                oWord.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
        }

        public void PageConfig(decimal LeftMargin, decimal RightMargin)
        {
            // Each margin is divided by 0.035 before it is set, and PageSetup takes points, so an
            // input of 2.5 becomes about 71.43. The decimal goes through ToString and float.Parse
            // under the same culture, so the decimal separator matches in both directions.
            LeftMargin = LeftMargin / 0.035m; RightMargin = RightMargin / 0.035m;
            oDoc.PageSetup.LeftMargin = float.Parse(LeftMargin.ToString());
            oDoc.PageSetup.RightMargin = float.Parse(RightMargin.ToString());
        }

        public void PrintDocument()
        {
            // With every PrintOut option omitted, Word prints the whole document once on its
            // active printer.
            oDoc.PrintOut(ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, 
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, 
                ref oMissing, ref oMissing, ref oMissing, ref oMissing);
        }

        public void PrintDocument(int NumCopies)
        {
            //Quantidade de copias
            object NumberOfCopies = NumCopies;

            // NumberOfCopies sits in the eighth position, which is PrintOut's Copies parameter.
            oDoc.PrintOut(ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref NumberOfCopies, 
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, 
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
        }

        /// <summary>
        /// Adds a table of NumRows by NumColumns at the end of the document, and to TableList.
        /// </summary>
        public _TablesDocument AddTable(int NumRows, int NumColumns)
        {
            // The end-of-document range is resolved again on each call, so each new table goes
            // after everything added so far.
            Word.Range wrdRng = oDoc.Bookmarks.get_Item(ref oEndOfDoc).Range;
            _TablesDocument tb = new _TablesDocument();

            tb.TableWord = oDoc.Tables.Add(wrdRng, NumRows, NumColumns, ref oMissing, ref oMissing);
            TableList.Add(tb);
            return tb;
        }

        /// <summary>
        /// Wraps one Word table. TableWord is set only by AddTable, so instances must come from
        /// there.
        /// </summary>
        public class _TablesDocument
        {
            internal Word.Table TableWord;

            /// <summary>
            /// Rows and columns are 1-based, as in Word. An index above the table's row or column
            /// count makes the call return without effect, e.g. row 5 of a 4-row table.
            /// </summary>
            public void setText(string TextValue, int Rows, int Column)
            {
                if (Rows > TableWord.Rows.Count) return;
                if (Column > TableWord.Columns.Count) return;

                TableWord.Cell(Rows, Column).Range.Text = TextValue;
            }

            /// <summary>
            /// Writes the text, then applies font, emphasis, paragraph spacing and alignment to the
            /// same cell range. Word's Bold and Italic take integers, hence 1 or 0; SpaceBefore and
            /// SpaceAfter are in points.
            /// </summary>
            public void setText(string TextValue, string FontName, decimal FontSize, ReportFunctions.Alin TextAlign, bool Bold, bool Italic, bool Underline, int SpaceBefore, int SpaceAfter, int Rows, int Column)
            {
                if (Rows > TableWord.Rows.Count) return;
                if (Column > TableWord.Columns.Count) return;

                TableWord.Cell(Rows, Column).Range.Text = TextValue;
                TableWord.Cell(Rows, Column).Range.Font.Name = FontName;
                // The decimal size reaches Word through its string form, e.g. 10.5 becomes 10.5f.
                TableWord.Cell(Rows, Column).Range.Font.Size = float.Parse(FontSize.ToString());
                TableWord.Cell(Rows, Column).Range.Font.Bold = Bold ? 1 : 0;
                TableWord.Cell(Rows, Column).Range.Font.Italic = Italic ? 1 : 0;
                TableWord.Cell(Rows, Column).Range.Font.Underline = Underline ? Word.WdUnderline.wdUnderlineSingle : Word.WdUnderline.wdUnderlineNone;
                TableWord.Cell(Rows, Column).Range.ParagraphFormat.SpaceAfter = SpaceAfter;
                TableWord.Cell(Rows, Column).Range.ParagraphFormat.SpaceBefore = SpaceBefore;
                TableWord.Cell(Rows, Column).Range.ParagraphFormat.Alignment = ReportFunctions.getAlignWF(TextAlign);
            }

            /// <summary>
            /// Uses the same bounds check as setText. The color goes through getColorWF, so an
            /// undefined value gives black.
            /// </summary>
            public void setBackGround(ReportFunctions.Color BackGround, int Rows, int Column)
            {
                if (Rows > TableWord.Rows.Count) return;
                if (Column > TableWord.Columns.Count) return;

                TableWord.Cell(Rows, Column).Shading.BackgroundPatternColor = ReportFunctions.getColorWF(BackGround);
            }

            public void setSizeCell(decimal CellSize, int Rows, int Column)
            {
                // Unlike setText, the indexes go to Word without a bounds check. The width is in
                // points, and wdAdjustFirstColumn sets how Word adjusts the neighboring cells.
                TableWord.Cell(Rows, Column).SetWidth(float.Parse(CellSize.ToString()), Word.WdRulerStyle.wdAdjustFirstColumn);
            }

            public void setMerge(int startRows, int startColumns, int EndRows, int EndColumns)
            {
                // Merges the block spanned by the two corner cells into one cell. Word renumbers
                // the cells of affected rows afterwards, so later calls must use indexes that
                // account for the merged cell.
                TableWord.Cell(startRows, startColumns).Merge(TableWord.Cell(EndRows, EndColumns));
            }

            public void setAllBorders()
            {
                // Enable set to 1 turns on every border of the table, then inside and outside
                // lines are set to 1.5 pt.
                TableWord.Borders.Enable = 1;
                TableWord.Borders.InsideLineWidth = Word.WdLineWidth.wdLineWidth150pt;
                TableWord.Borders.OutsideLineWidth = Word.WdLineWidth.wdLineWidth150pt;
            }

            public void setColumnWildth(decimal Wildth, int idxColumn)
            {
                // The column index is 1-based and the width is in points, with the same ruler
                // behavior as setSizeCell.
                TableWord.Columns[idxColumn].SetWidth(float.Parse(Wildth.ToString()), Word.WdRulerStyle.wdAdjustFirstColumn);
            }

            public void autoFitColumn(int idxColumn)
            {
                TableWord.Columns[idxColumn].AutoFit();
            }

            public void autoFitContent()
            {
                //Autofit para que a largura da tabela se ajuste ao conteudo
                TableWord.AutoFitBehavior(Word.WdAutoFitBehavior.wdAutoFitContent);
            }

            public void autoFitWindow()
            {
                //Autofit para que a largura da tabela se ajuste a largura da tela
                TableWord.AutoFitBehavior(Word.WdAutoFitBehavior.wdAutoFitWindow);
            }

            public void autoFitFixed()
            {
                // Keeps column widths at their current size. Whichever of the three auto-fit
                // methods runs last decides the table's behavior.
                TableWord.AutoFitBehavior(Word.WdAutoFitBehavior.wdAutoFitFixed);
            }

            public int getNumColumns()
            {
                // Read from Word on each call rather than cached.
                return TableWord.Columns.Count;
            }
        }
    }
}
