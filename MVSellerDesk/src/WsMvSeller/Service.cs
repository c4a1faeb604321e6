/*
 * Client for a remote web service in SOAP 1.1, document/literal wrapped. Each method puts its
 * arguments, in order, into an object array, calls Invoke with its own name, and casts the first
 * element of the reply to its return type. Url is inherited from SoapHttpClientProtocol and has to
 * be set before any call.
 */
namespace MVSellerDesk.WsMvSeller
{
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the MvSeller web service (SOAP 1.1, document/literal), in the shape of a web
    /// reference's generated proxy, with the operations this program calls. Url is set from config.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = Ns)]
    public partial class Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// The server must use this same namespace. It forms each SOAPAction (namespace plus
        /// operation name) and qualifies the wrapper elements.
        /// </summary>
        const string Ns = "http://tempuri.org/";

        /// <summary>
        /// Invoke finds the method by the name string, so that string must equal this method's name
        /// exactly, including case.
        /// </summary>
        [SoapDocumentMethod(Ns + "TestConnection", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool TestConnection()
        {
            // An empty array sends a request that has no parameters.
            return (bool)Invoke("TestConnection", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "getListFiles", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] getListFiles(string path, bool showLength)
        {
            return (string[])Invoke("getListFiles", new object[] { path, showLength })[0];
        }

        [SoapDocumentMethod(Ns + "ReceiveFile", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] ReceiveFile(string path, string name)
        {
            return (byte[])Invoke("ReceiveFile", new object[] { path, name })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteFile", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DeleteFile(string path, string name)
        {
            return (bool)Invoke("DeleteFile", new object[] { path, name })[0];
        }

        [SoapDocumentMethod(Ns + "FileExists", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool FileExists(string path, string name)
        {
            return (bool)Invoke("FileExists", new object[] { path, name })[0];
        }

        [SoapDocumentMethod(Ns + "SendFile", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SendFile(string path, string name, byte[] bytes, int length)
        {
            // The length is sent as its own argument, next to the byte array.
            return (bool)Invoke("SendFile", new object[] { path, name, bytes, length })[0];
        }

        [SoapDocumentMethod(Ns + "validaVersaoWS", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool validaVersaoWS(string version)
        {
            // A false reply from the server comes back as false here; transport or SOAP faults
            // throw instead.
            return (bool)Invoke("validaVersaoWS", new object[] { version })[0];
        }
    }
}
