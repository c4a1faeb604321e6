// Stand-in for the maker's MvSeller web service (the SOAP service through which the handheld and
// MVSellerDesk exchange files), which cannot be had here. A small working replacement: it serves
// the operations of MVSellerDesk.WsMvSeller.Service (SOAP 1.1, document/literal) on
// http://127.0.0.1:PORT/ with HttpListener, keeping the files under a root folder; a service path
// such as \SERVERFILES\PEDIDOS\ is a folder under that root.
// Start: mono WsMvSeller.exe PORT ROOT   (Ctrl+C or SIGTERM stops it)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Mono.Unix;
using Mono.Unix.Native;

namespace WsMvSeller
{
    public class Servidor
    {
        /// <summary>The service version that validaVersaoWS accepts (WebService.vrs beside the program).</summary>
        public const string Versao = "1.0.0";
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Ns = "http://tempuri.org/";
        readonly HttpListener listener = new HttpListener();
        readonly string raiz;
        Thread thread;

        public Servidor(int porta, string raiz)
        {
            this.raiz = Directory.CreateDirectory(raiz).FullName;
            listener.Prefixes.Add("http://127.0.0.1:" + porta + "/");
        }

        public void Iniciar()
        {
            listener.Start();
            thread = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch { return; }
                    Atender(c);
                }
            });
            thread.Start();
        }

        /// <summary>Closes the listener and waits for its thread: Mono aborts on exit while a thread is in GetContext.</summary>
        public void Parar()
        {
            listener.Close();
            thread.Join();
        }

        void Atender(HttpListenerContext c)
        {
            XElement corpo;
            try
            {
                XElement op = XDocument.Load(c.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                object r = Executar(op.Name.LocalName, n => (string)op.Element(Ns + n));
                if (r is byte[] b) r = Convert.ToBase64String(b);
                if (r is string[] l) r = l.Select(x => new XElement(Ns + "string", x));
                corpo = new XElement(Ns + (op.Name.LocalName + "Response"),
                    r == null ? null : new XElement(Ns + (op.Name.LocalName + "Result"), r));
                c.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                corpo = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message), new XElement("detail"));
                c.Response.StatusCode = 500;
            }
            try
            {
                byte[] dados = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body", corpo)).ToString(SaveOptions.DisableFormatting));
                c.Response.ContentType = "text/xml; charset=utf-8";
                c.Response.ContentLength64 = dados.Length;
                c.Response.OutputStream.Write(dados, 0, dados.Length);
                c.Response.Close();
            }
            catch { } // the client went away
        }

        object Executar(string op, Func<string, string> arg)
        {
            switch (op)
            {
                case "TestConnection": return true;
                case "validaVersaoWS": return arg("version") == Versao;
                case "getListFiles":
                    bool tamanho = XmlConvert.ToBoolean(arg("showLength"));
                    return new DirectoryInfo(Pasta(arg("path"))).GetFiles()
                        .Select(f => tamanho ? f.Name + "/" + f.Length : f.Name).ToArray();
            }
            string arquivo = Arquivo(arg("path"), arg("name"));
            switch (op)
            {
                case "ReceiveFile": return File.Exists(arquivo) ? File.ReadAllBytes(arquivo) : null;
                case "FileExists": return File.Exists(arquivo);
                case "DeleteFile":
                    if (!File.Exists(arquivo)) return false;
                    File.Delete(arquivo);
                    return true;
                case "SendFile":
                    using (FileStream s = File.Create(arquivo))
                        s.Write(Convert.FromBase64String(arg("bytes") ?? ""), 0, XmlConvert.ToInt32(arg("length")));
                    return true;
            }
            throw new ArgumentException("Operação desconhecida: " + op);
        }

        // The service's path ("\SERVERFILES\PEDIDOS\") as a folder under the root, created when needed.
        string Pasta(string path)
        {
            string[] partes = (path ?? "").Split('\\', '/').Where(p => p != "").ToArray();
            if (partes.Contains("..")) throw new ArgumentException("Caminho inválido: " + path);
            return Directory.CreateDirectory(Path.Combine(new[] { raiz }.Concat(partes).ToArray())).FullName;
        }

        string Arquivo(string path, string name)
        {
            if (string.IsNullOrEmpty(name) || name == ".." || name.IndexOfAny(new[] { '\\', '/' }) >= 0)
                throw new ArgumentException("Nome de arquivo inválido: " + name);
            return Path.Combine(Pasta(path), name);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            Servidor servidor = new Servidor(int.Parse(args[0]), args[1]);
            servidor.Iniciar();
            Console.WriteLine("WsMvSeller " + Servidor.Versao + " em http://127.0.0.1:" + args[0] + "/ sobre " + args[1] + " (Ctrl+C ou SIGTERM encerra)");
            // Waits for a signal rather than for stdin, so it keeps running in the background with no input.
            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            servidor.Parar();
        }
    }
}
