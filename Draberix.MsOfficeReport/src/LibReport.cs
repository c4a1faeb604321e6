/*
 * A small fixed-size window with two labeled progress bars is built by frmProgressReports, and
 * ProgressReport wraps one instance of it so callers set captions, maximums and values without
 * touching the controls. A ProgressReport shows its window as soon as it is constructed, is then
 * driven through UpdateProgress calls, and is ended with CloseProgress, which also disposes the
 * window. ReportFunctions holds the enums that the Word report code takes as input, converts them
 * into Word interop values, and provides a month-number-to-name lookup.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Word = Microsoft.Office.Interop.Word;

namespace Draberix.MsOfficeReport
{
    /// <summary>
    /// The control fields are internal so ProgressReport, in the same assembly, can set the labels
    /// and bars directly.
    /// </summary>
    internal class frmProgressReports : System.Windows.Forms.Form
    {

        //Descrição do componente GUI de interface

        #region " Código gerado pelo Windows Form Designer " 

        public frmProgressReports() 
        {
            InitializeComponent();
        }  
        //O Form substitui Dispose para limpar a lista de
        //componentes.

        private void frmProgressReports_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// When called with disposing true, the component container is released before the base
        /// cleanup; when called from the finalizer, only the base cleanup runs.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        //NOTA: O procedimento a seguir é exigido pelo Windows Form Designer
        //Pode ser modificado usando o Windows Form Designer. 
        //Não o modifique usando o editor de códigos.
        
        internal System.Windows.Forms.Label lblTextoPrincipal;
        internal System.Windows.Forms.ProgressBar prbProgress;
        internal System.Windows.Forms.Label lblSubProcesso;
        internal System.Windows.Forms.ProgressBar prbSubProgress;

        /// <summary>
        /// Stays null because InitializeComponent adds no components to a container, which is why
        /// Dispose checks it before use.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Layout is suspended while the four controls are placed and resumed at the end, so the
        /// form is laid out once. The tool-window border keeps the window at its size, and both
        /// bars are 379 pixels wide in a 407-pixel client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTextoPrincipal = new System.Windows.Forms.Label();
            this.prbProgress = new System.Windows.Forms.ProgressBar();
            this.lblSubProcesso = new System.Windows.Forms.Label();
            this.prbSubProgress = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            //
            //lblTextoPrincipal
            //
            this.lblTextoPrincipal.AutoSize = true;
            this.lblTextoPrincipal.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextoPrincipal.Location = new System.Drawing.Point(9, 9);
            this.lblTextoPrincipal.Name = "lblTextoPrincipal";
            this.lblTextoPrincipal.Size = new System.Drawing.Size(71, 16);
            this.lblTextoPrincipal.TabIndex = 0;
            this.lblTextoPrincipal.Text = "Progresso";
            //
            //prbProgress
            //
            this.prbProgress.Location = new System.Drawing.Point(12, 28);
            this.prbProgress.Name = "prbProgress";
            this.prbProgress.Size = new System.Drawing.Size(379, 17);
            this.prbProgress.TabIndex = 1;
            //
            //lblSubProcesso
            //
            this.lblSubProcesso.AutoSize = true;
            this.lblSubProcesso.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSubProcesso.Location = new System.Drawing.Point(12, 48);
            this.lblSubProcesso.Name = "lblSubProcesso";
            this.lblSubProcesso.Size = new System.Drawing.Size(100, 16);
            this.lblSubProcesso.TabIndex = 2;
            this.lblSubProcesso.Text = "Sub Progresso";
            //
            //prbSubProgress
            //
            this.prbSubProgress.Location = new System.Drawing.Point(12, 67);
            this.prbSubProgress.Name = "prbSubProgress";
            this.prbSubProgress.Size = new System.Drawing.Size(379, 17);
            this.prbSubProgress.TabIndex = 3;
            //
            //frmProgressReports
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 97);
            this.Controls.Add(this.prbSubProgress);
            this.Controls.Add(this.lblSubProcesso);
            this.Controls.Add(this.prbProgress);
            this.Controls.Add(this.lblTextoPrincipal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmProgressReports";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmProgressReports";
            this.Load += new System.EventHandler(this.frmProgressReports_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }

    /// <summary>
    /// Each instance owns exactly one form, created with the object, and every method acts on that
    /// form only.
    /// </summary>
    public class ProgressReport
    {
        /// <summary>
        /// Created by the field initializer, so the form exists before any constructor body sets
        /// its texts.
        /// </summary>
        frmProgressReports P = new frmProgressReports();

        /// <summary>
        /// ShowDialog makes the window modal, so this constructor returns only after the window has
        /// been closed; the other two constructors use Show and return at once.
        /// </summary>
        public ProgressReport(string ProgressName)
        {
            P.Text = ProgressName;
            P.ShowDialog();
        }

        /// <summary>
        /// Also sets the sub-process label and maximum, so this constructor pairs with the
        /// six-argument UpdateProgress.
        /// </summary>
        public ProgressReport(string ProgressName, string Process, int MaxProcess, string SubProcess, int MaxSubProcess)
        {
            P.Text = ProgressName;
            P.lblTextoPrincipal.Text = Process;
            P.lblSubProcesso.Text = SubProcess;
            P.prbProgress.Maximum = MaxProcess;
            P.prbSubProgress.Maximum = MaxSubProcess;
            P.Show();
        }

        /// <summary>
        /// Leaves the sub-process label and bar at their designer defaults.
        /// </summary>
        public ProgressReport(string ProgressName, string Process, int MaxProcess)
        {
            P.Text = ProgressName;
            P.lblTextoPrincipal.Text = Process;
            P.prbProgress.Maximum = MaxProcess;
            P.Show();
        }

        public void UpdateProgress(string Process, int MaxProcess, int ProgressValue, string SubProcess, int MaxSubProcess, int SubProgressValue)
        {
            P.lblTextoPrincipal.Text = Process;
            P.lblSubProcesso.Text = SubProcess;
            // Maximums are set before values. With an old maximum of 10, a new maximum of 20 and a
            // value of 15, the value is accepted only because Maximum is already 20. A value above
            // the new maximum, or below zero, makes ProgressBar throw ArgumentOutOfRangeException.
            P.prbProgress.Maximum = MaxProcess;
            P.prbSubProgress.Maximum = MaxSubProcess;
            P.prbProgress.Value = ProgressValue;
            P.prbSubProgress.Value = SubProgressValue;
            // Update paints pending invalid regions and Refresh invalidates and repaints at once,
            // so the new text and bar positions show even while the calling thread keeps working
            // without returning to the message loop.
            P.lblTextoPrincipal.Update(); P.lblTextoPrincipal.Refresh();
            P.lblSubProcesso.Update(); P.lblSubProcesso.Refresh();
            P.prbProgress.Update(); P.prbProgress.Refresh();
            P.prbSubProgress.Update(); P.prbSubProgress.Refresh();
            P.Update(); P.Refresh();
        }

        /// <summary>
        /// Changes only the main label and bar; the sub-process controls keep their values but are
        /// repainted as well.
        /// </summary>
        public void UpdateProgress(string Process, int MaxProcess, int ProgressValue)
        {
            P.lblTextoPrincipal.Text = Process;
            P.prbProgress.Maximum = MaxProcess;
            P.prbProgress.Value = ProgressValue;
            P.lblTextoPrincipal.Update(); P.lblTextoPrincipal.Refresh();
            P.lblSubProcesso.Update(); P.lblSubProcesso.Refresh();
            P.prbProgress.Update(); P.prbProgress.Refresh();
            P.prbSubProgress.Update(); P.prbSubProgress.Refresh();
            P.Update(); P.Refresh();
        }

        /// <summary>
        /// After Dispose the form can no longer be used, so no other method of this object should
        /// be called afterwards.
        /// </summary>
        public void CloseProgress()
        {
            P.Close();
            P.Dispose();
        }

        public void setIcon(System.Drawing.Icon icone)
        {
            P.Icon = icone;
        }
    }

    public static class ReportFunctions
    {
        /// <summary>
        /// Maps the library's Color enum to Word colors one to one, with Gray taken as Word's 50%
        /// gray. An integer cast to Color outside the declared members falls to the default and
        /// yields black.
        /// </summary>
        internal static Word.WdColor getColorWF(Color c)
        {
            switch (c)
            {
                case Draberix.MsOfficeReport.ReportFunctions.Color.Black:
                    return Word.WdColor.wdColorBlack;
                case Draberix.MsOfficeReport.ReportFunctions.Color.Blue:
                    return Word.WdColor.wdColorBlue;
                case Draberix.MsOfficeReport.ReportFunctions.Color.DarkBlue:
                    return Word.WdColor.wdColorDarkBlue;
                case Draberix.MsOfficeReport.ReportFunctions.Color.DarkGreen:
                    return Word.WdColor.wdColorDarkGreen;
                case Draberix.MsOfficeReport.ReportFunctions.Color.DarkRed:
                    return Word.WdColor.wdColorDarkRed;
                case Draberix.MsOfficeReport.ReportFunctions.Color.Gray:
                    return Word.WdColor.wdColorGray50;
                case Draberix.MsOfficeReport.ReportFunctions.Color.Green:
                    return Word.WdColor.wdColorGreen;
                case Draberix.MsOfficeReport.ReportFunctions.Color.Pink:
                    return Word.WdColor.wdColorPink;
                case Draberix.MsOfficeReport.ReportFunctions.Color.Red:
                    return Word.WdColor.wdColorRed;
                case Draberix.MsOfficeReport.ReportFunctions.Color.Yellow:
                    return Word.WdColor.wdColorYellow;
                default:
                    return Word.WdColor.wdColorBlack;
            }
        }

        /// <summary>
        /// Months 1 to 12 give the Portuguese month name, e.g. 3 gives "Março". Any other number,
        /// including 0 and 13, returns an error text instead of throwing, so the result must be
        /// checked by callers that can pass other values.
        /// </summary>
        public static string getMonthStr(int month)
        {
            switch(month)
            {
                case 1:
                    return "Janeiro";
                case 2:
                    return "Fevereiro";
                case 3:
                    return "Março";
                case 4:
                    return "Abril";
                case 5:
                    return "Maio";
                case 6:
                    return "Junho";
                case 7:
                    return "Julho";
                case 8:
                    return "Agosto";
                case 9:
                    return "Setembro";
                case 10:
                    return "Outubro";
                case 11:
                    return "Novembro";
                case 12:
                    return "Dezembro";
                default:
                    return "Erro ao Buscar Mês";
            }
        }

        /// <summary>
        /// Consumed by getAlignWF for both header paragraphs and table cells.
        /// </summary>
        public enum Alin
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// Chooses which of Word's two exclusive script flags the formatted FindReplace turns on
        /// for replaced text.
        /// </summary>
        public enum CaractereChasing
        {
            Superscript,
            Subscript
        }

        public enum Color
        {
            Black,
            Red,
            Blue,
            Green,
            Yellow,
            Pink,
            Gray,
            DarkBlue,
            DarkGreen,
            DarkRed
        }

        /// <summary>
        /// Each declared member has its own Word alignment; an integer cast to Alin outside them
        /// falls back to left alignment.
        /// </summary>
        internal static Word.WdParagraphAlignment getAlignWF(Alin a)
        {
            switch (a)
            {
                case ReportFunctions.Alin.Center:
                    return Word.WdParagraphAlignment.wdAlignParagraphCenter;
                case ReportFunctions.Alin.Left:
                    return Word.WdParagraphAlignment.wdAlignParagraphLeft;
                case ReportFunctions.Alin.Right:
                    return Word.WdParagraphAlignment.wdAlignParagraphRight;
                default:
                    return Word.WdParagraphAlignment.wdAlignParagraphLeft;
            }
        }
    }
}
