// Stand-in for the Microsoft Word application and its interop assembly (Microsoft.Office.Interop.Word),
// used because Word, a host program, cannot run here. Plain classes (no COM) with only what
// Draberix.MsOfficeReport calls. A document keeps its body text, its header text and its tables;
// SaveAs writes them to a text file and PrintOut writes them to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class _Application
    {
        public bool Visible;
        public Documents Documents = new Documents();
        public Window ActiveWindow = new Window();
        public Selection Selection => new Selection { a = this };
    }

    public class Application : _Application { }

    public class Documents : List<_Document>
    {
        // Template names a text file: the new document starts with its text; the file is only read.
        public _Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var d = new _Document { Owner = this };
            if (Template is string t) d.Content.Text = File.ReadAllText(t);
            Add(d);
            return d;
        }
    }

    public class _Document
    {
        internal Documents Owner;
        string path;
        public Range Content = new Range(), Header = new Range();
        public Tables Tables = new Tables();
        public PageSetup PageSetup = new PageSetup();
        public Bookmarks Bookmarks = new Bookmarks();

        // The range of the whole body (Start and End are not read).
        public Range Range(ref object Start, ref object End) => Content;

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            File.WriteAllText(path = (string)FileName, Text());
        }

        // The stand-in printer: the document's text once per copy on standard output.
        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From,
            ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile,
            ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn,
            ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
        {
            for (int i = 0; i < (Copies is int n ? n : 1); i++) Console.Out.Write(Text());
        }

        // SaveChanges true writes again to the file of the last SaveAs, if any.
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (Equals(SaveChanges, true) && path != null) File.WriteAllText(path, Text());
            Owner.Remove(this);
        }

        // Each page (the body split at page breaks, char 12) under its header line with the PAGE and
        // NUMPAGES fields resolved, then each table, a line a row, cells separated by tabs; a merged
        // cell is written once, at its top left position.
        string Text()
        {
            var pages = Content.Text.Split('\f');
            var s = new StringBuilder();
            for (int i = 0; i < pages.Length; i++)
            {
                if (Header.Text != "") s.AppendLine(Header.Text.Replace("\u0013PAGE\u0015", i + 1 + "").Replace("\u0013NUMPAGES\u0015", pages.Length + ""));
                s.AppendLine(pages[i]);
            }
            foreach (var t in Tables)
                for (int r = 0; r < t.Rows.Count; r++)
                {
                    var row = new List<string>();
                    for (int c = 0; c < t.Columns.Count; c++)
                        if ((r == 0 || t.g[r - 1, c] != t.g[r, c]) && (c == 0 || t.g[r, c - 1] != t.g[r, c])) row.Add(t.g[r, c].Range.Text);
                    s.AppendLine(string.Join("\t", row));
                }
            return s.ToString();
        }
    }

    public class Range
    {
        public string Text = "";
        public Font Font = new Font();
        public ParagraphFormat ParagraphFormat = new ParagraphFormat();
        // The texts that Find put in while Replacement.Font asked for superscript or subscript.
        public List<string> Superscript = new List<string>(), Subscript = new List<string>();
        Find find;
        public Find Find => find ?? (find = new Find { r = this });
    }

    public class Font
    {
        public string Name;
        public float Size;
        public int Bold, Italic, Superscript, Subscript;
        public WdUnderline Underline;
    }

    public class ParagraphFormat
    {
        public float SpaceBefore, SpaceAfter;
        public WdParagraphAlignment Alignment;
    }

    public class Find
    {
        internal Range r;
        public Replacement Replacement = new Replacement();

        // Searches text only, so there is no find formatting to clear.
        public void ClearFormatting() { }

        // Finds FindText as literal text (MatchCase and MatchWholeWord honoured) and, when Replace is
        // wdReplaceOne, replaces that one occurrence with ReplaceWith. True when an occurrence was found.
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKanji, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            string s = r.Text, f = (string)FindText;
            var cmp = Equals(MatchCase, true) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int i = s.IndexOf(f, cmp); i >= 0; i = s.IndexOf(f, i + 1, cmp))
            {
                if (Equals(MatchWholeWord, true) && (i > 0 && char.IsLetterOrDigit(s[i - 1])
                    || i + f.Length < s.Length && char.IsLetterOrDigit(s[i + f.Length]))) continue;
                if (ReplaceWith is string w && Equals(Replace, WdReplace.wdReplaceOne))
                {
                    r.Text = s.Remove(i, f.Length).Insert(i, w);
                    if (Replacement.Font.Superscript == 1) r.Superscript.Add(w);
                    if (Replacement.Font.Subscript == 1) r.Subscript.Add(w);
                }
                return true;
            }
            return false;
        }
    }

    public class Replacement
    {
        public Font Font = new Font();
        public void ClearFormatting() { Font = new Font(); }
    }

    public class PageSetup
    {
        public float LeftMargin, RightMargin;
    }

    // The only bookmark kept is "\endofdoc": tables always go after the body.
    public class Bookmarks
    {
        public Bookmark get_Item(ref object Index) => new Bookmark();
    }

    public class Bookmark
    {
        public Range Range = new Range();
    }

    public class Tables : List<Table>
    {
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            var t = new Table(NumRows, NumColumns);
            Add(t);
            return t;
        }
    }

    public class Table
    {
        internal Cell[,] g;
        public Rows Rows;
        public Columns Columns;
        public Borders Borders = new Borders();
        public WdAutoFitBehavior Fit;

        internal Table(int rows, int columns)
        {
            g = new Cell[rows, columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++) g[r, c] = new Cell { t = this };
            Rows = new Rows { Count = rows };
            Columns = new Columns { t = this, Count = columns };
        }

        // 1-based; every position that a merge covered gives the merged cell.
        public Cell Cell(int Row, int Column) => g[Row - 1, Column - 1];

        public void AutoFitBehavior(WdAutoFitBehavior Behavior) { Fit = Behavior; }
    }

    public class Rows
    {
        public int Count;
    }

    public class Columns
    {
        internal Table t;
        public int Count;
        public Column this[int Index] => new Column { t = t, i = Index };
    }

    public class Column
    {
        internal Table t;
        internal int i;

        // Sets the width (points) of each cell of the column; the other columns keep theirs.
        public void SetWidth(float ColumnWidth, WdRulerStyle RulerStyle)
        {
            for (int r = 1; r <= t.Rows.Count; r++) t.Cell(r, i).Width = ColumnWidth;
        }

        // A width of 0 means "fit to the content".
        public void AutoFit() { SetWidth(0, WdRulerStyle.wdAdjustFirstColumn); }
    }

    public class Cell
    {
        internal Table t;
        public Range Range = new Range();
        public Shading Shading = new Shading();
        public float Width;

        public void SetWidth(float ColumnWidth, WdRulerStyle RulerStyle) { Width = ColumnWidth; }

        // The rectangle from this cell to MergeTo becomes this cell, its texts joined by spaces.
        public void Merge(Cell MergeTo)
        {
            int r0 = int.MaxValue, c0 = int.MaxValue, r1 = 0, c1 = 0;
            for (int r = 0; r < t.g.GetLength(0); r++)
                for (int c = 0; c < t.g.GetLength(1); c++)
                    if (t.g[r, c] == this || t.g[r, c] == MergeTo)
                    {
                        r0 = Math.Min(r0, r); c0 = Math.Min(c0, c); r1 = Math.Max(r1, r); c1 = Math.Max(c1, c);
                    }
            for (int r = r0; r <= r1; r++)
                for (int c = c0; c <= c1; c++)
                {
                    var x = t.g[r, c];
                    if (x != this) { Range.Text = (Range.Text + " " + x.Range.Text).Trim(); x.Range.Text = ""; }
                    t.g[r, c] = this;
                }
        }
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor;
    }

    public class Borders
    {
        public int Enable;
        public WdLineWidth InsideLineWidth, OutsideLineWidth;
    }

    public class Window
    {
        public View View = new View();
        public Pane ActivePane => new Pane { View = View };
        public Panes Panes => new Panes { v = View };
    }

    public class Panes
    {
        internal View v;
        public Pane this[int Index] => new Pane { View = v };
    }

    public class Pane
    {
        public View View;
        // Closing a pane of a split window ends the split.
        public void Close() { View.SplitSpecial = WdSpecialPane.wdPaneNone; }
    }

    public class View
    {
        public WdSpecialPane SplitSpecial;
        public WdViewType Type;
        public WdSeekView SeekView;
    }

    // The insertion point is the end of the header while SeekView is the header, else the end of the body.
    public class Selection
    {
        internal _Application a;
        public Fields Fields = new Fields();
        public ParagraphFormat ParagraphFormat => Range.ParagraphFormat;
        public Range Range => a.ActiveWindow.View.SeekView == WdSeekView.wdSeekCurrentPageHeader ? a.Documents.Last().Header : a.Documents.Last().Content;
        public void TypeText(string Text) { Range.Text += Text; }
    }

    public class Fields
    {
        // A field is kept in the text as Word marks it, its kind (the code's first word) between
        // chars 19 and 21; SaveAs writes its result.
        public void Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            Range.Text += "\u0013" + ((string)Text).Trim().Split(' ')[0] + "\u0015";
        }
    }

    public enum WdColor { wdColorBlack, wdColorBlue, wdColorDarkBlue, wdColorDarkGreen, wdColorDarkRed, wdColorGray50, wdColorGreen, wdColorPink, wdColorRed, wdColorYellow }
    public enum WdParagraphAlignment { wdAlignParagraphLeft, wdAlignParagraphCenter, wdAlignParagraphRight }
    public enum WdUnderline { wdUnderlineNone, wdUnderlineSingle }
    public enum WdRulerStyle { wdAdjustFirstColumn }
    public enum WdLineWidth { wdLineWidth150pt }
    public enum WdAutoFitBehavior { wdAutoFitFixed, wdAutoFitContent, wdAutoFitWindow }
    public enum WdFieldType { wdFieldEmpty }
    public enum WdReplace { wdReplaceNone, wdReplaceOne }
    public enum WdSpecialPane { wdPaneNone }
    public enum WdViewType { wdPrintView, wdNormalView, wdOutlineView }
    public enum WdSeekView { wdSeekMainDocument, wdSeekCurrentPageHeader }
}
