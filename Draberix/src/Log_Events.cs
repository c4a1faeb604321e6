using System;
using System.IO;

namespace Draberix.Log_Events
{
    /// <summary>
    /// Grava cada evento numa linha datada do arquivo Log.txt ao lado do programa.
    /// </summary>
    public class LogEvents
    {
        public static string Arquivo
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt"); }
        }

        public void Save(string texto)
        {
            File.AppendAllText(Arquivo, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + texto + Environment.NewLine);
        }

        public void Save(string texto, Exception ex)
        {
            Save(texto + " " + ex);
        }
    }
}
