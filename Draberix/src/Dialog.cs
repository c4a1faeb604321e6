using System.Windows.Forms;

namespace Draberix.Dialog
{
    /// <summary>
    /// Modal boxes with fixed Portuguese captions; each call blocks until the user closes it.
    /// </summary>
    public static class Msg
    {
        public static void Error(string texto)
        {
            MessageBox.Show(texto, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Warning(string texto)
        {
            MessageBox.Show(texto, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void Information(string texto)
        {
            MessageBox.Show(texto, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static bool Question(string texto)
        {
            // Only a Yes answer returns true.
            return MessageBox.Show(texto, "Pergunta", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
