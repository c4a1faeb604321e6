/*
 * xUnit builds a new instance for each test, so every test gets its own random temp folder and
 * free port. Dispose closes the client, stops the server and deletes that folder. The tests cover
 * a full file round trip, the version check, and the refusal of paths that leave the server's
 * root.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;
using MVSellerDesk.WsMvSeller;
using WsMvSeller;
using Xunit;

namespace MVSellerDesk.Tests
{
    /// <summary>The program's web service client against the stand-in server, hosted here over a temp folder.</summary>
    public class WsMvSellerTests : IDisposable
    {
        /// <summary>
        /// A backslash-separated server path, which the server maps under the temp folder as
        /// SERVERFILES/PEDIDOS.
        /// </summary>
        const string Pedidos = @"\SERVERFILES\PEDIDOS\";
        readonly string pasta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly Servidor servidor;
        readonly Service ws = new Service();

        public WsMvSellerTests()
        {
            int porta = Banco.PortaLivre();
            servidor = new Servidor(porta, pasta);
            servidor.Iniciar();
            ws.Url = "http://127.0.0.1:" + porta + "/Service.asmx";
        }

        public void Dispose()
        {
            ws.Dispose();
            servidor.Parar();
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void ArquivosIdaEVolta()
        {
            Assert.True(ws.TestConnection());
            // The last argument limits what is written: four bytes are sent with 3, so only the
            // first three reach disk and the file is listed as p1.xml/3.
            Assert.True(ws.SendFile(Pedidos, "p1.xml", new byte[] { 1, 2, 3, 4 }, 3));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(pasta, "SERVERFILES", "PEDIDOS", "p1.xml")));
            Assert.Equal(new[] { "p1.xml/3" }, ws.getListFiles(Pedidos, true));
            Assert.True(ws.FileExists(Pedidos, "p1.xml"));
            Assert.Equal(new byte[] { 1, 2, 3 }, ws.ReceiveFile(Pedidos, "p1.xml"));
            Assert.True(ws.DeleteFile(Pedidos, "p1.xml"));
            Assert.False(ws.FileExists(Pedidos, "p1.xml"));
            // Deleting a file a second time returns false, and reading a missing file gives null
            // rather than a fault.
            Assert.False(ws.DeleteFile(Pedidos, "p1.xml"));
            Assert.Null(ws.ReceiveFile(Pedidos, "p1.xml"));
            Assert.Empty(ws.getListFiles(Pedidos, true));
        }

        [Fact]
        public void VersaoAceitaOuRecusada()
        {
            Assert.True(ws.validaVersaoWS(Servidor.Versao));
            Assert.False(ws.validaVersaoWS("0.0.1"));
        }

        [Fact]
        public void ForaDaRaizRecusado()
        {
            Assert.Throws<SoapException>(() => ws.SendFile(@"\SERVERFILES\..\..\", "fora.xml", new byte[] { 1 }, 1));
            Assert.Throws<SoapException>(() => ws.SendFile(Pedidos, @"..\..\fora.xml", new byte[] { 1 }, 1));
            // Both traversal attempts must fail with a SOAP fault and leave no file in the folder
            // above the temp root.
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(pasta), "fora.xml")));
        }
    }
}
