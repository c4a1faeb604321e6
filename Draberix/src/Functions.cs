using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Draberix.Functions
{
    public static class Utils
    {
        /// <summary>
        /// True quando outra instância deste programa já roda. Sob Mono todo programa é o processo
        /// "mono", então a linha de comando de cada processo em /proc é comparada com o programa atual.
        /// </summary>
        public static bool RunningInstance()
        {
            Process atual = Process.GetCurrentProcess();
            if (!Directory.Exists("/proc"))
                return Process.GetProcessesByName(atual.ProcessName).Length > 1;

            string programa = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid) || pid == atual.Id) continue;
                try
                {
                    foreach (string arg in File.ReadAllText(dir + "/cmdline").Split('\0'))
                        if (Path.GetFileName(arg) == programa) return true;
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
            return false;
        }

        /// <summary>
        /// Espera os segundos pedidos sem deixar de atender as mensagens das janelas.
        /// </summary>
        public static void Sleep(int seconds)
        {
            DateTime fim = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < fim)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
