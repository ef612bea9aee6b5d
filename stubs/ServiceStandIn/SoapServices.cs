// Stands in for the two SOAP services (document/literal, wrapped, namespace
// http://schemas.brinotra.com/SPFAWS.xsd): the licence service, which refuses every registration
// and issues no licence, and the web logger, which appends each entry it gets to a file.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ServiceStandIn
{
    public sealed class SoapServices
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Spfaws = "http://schemas.brinotra.com/SPFAWS.xsd";

        private readonly string _logFile;
        private readonly object _logLock = new object();

        public SoapServices(string logFile)
        {
            _logFile = logFile;
        }

        /// <summary>
        /// RegisterUser, RegisterUserVersion and RegisterUserVersionV4 all answer a
        /// RegisterUserResponseType with ResponseCode InvalidUser and no License.
        /// </summary>
        public string Licence(string request, out int status)
        {
            XElement call = Call(request);
            string method = call?.Name.LocalName;
            if (call == null || call.Name.Namespace != Spfaws ||
                (method != "RegisterUser" && method != "RegisterUserVersion" && method != "RegisterUserVersionV4"))
                return Fault("Unknown request", out status);

            status = 200;
            return Envelope(new XElement(Spfaws + (method + "Response"),
                new XElement(Spfaws + "RegisterUserResponse",
                    new XElement(Spfaws + "ResponseCode", "InvalidUser"))));
        }

        /// <summary>
        /// WriteLogEntry(message): one line per entry, line breaks in the message kept as \n.
        /// </summary>
        public string Logger(string request, out int status)
        {
            XElement call = Call(request);
            if (call == null || call.Name != Spfaws + "WriteLogEntry")
                return Fault("Only WriteLogEntry is served", out status);

            string message = (string)call.Element(Spfaws + "message") ?? string.Empty;
            lock (_logLock)
                File.AppendAllText(_logFile, message.Replace("\r", "").Replace("\n", "\\n") + Environment.NewLine);

            status = 200;
            return Envelope(new XElement(Spfaws + "WriteLogEntryResponse"));
        }

        private static XElement Call(string request)
        {
            try
            {
                return XDocument.Parse(request).Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        private static string Envelope(XElement body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting);
        }

        private static string Fault(string text, out int status)
        {
            status = 500;
            return Envelope(new XElement(Soap + "Fault",
                new XElement("faultcode", "soap:Client"),
                new XElement("faultstring", text)));
        }
    }
}
