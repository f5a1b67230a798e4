// Stands in for the CMS backend server that CMSWindow (DraveRia/src/DraveRia/CMSWindow.xaml.cs) talks to over HTTP:
// it issues a token for an API key, returns the gateway configuration stored for a device and stores one sent for it.
// It listens on 127.0.0.1 at the ports of CmsBackend.ini and keeps the configurations in the file named there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Stubs.Cms
{
    public class CmsBackend
    {
        readonly JavaScriptSerializer m_Json = new JavaScriptSerializer();
        readonly Dictionary<string, string> m_Tokens = new Dictionary<string, string>(); // token -> API key
        readonly Dictionary<string, Dictionary<string, object>> m_Gateways;                // device access token -> configuration
        readonly string m_StorePath;
        readonly List<TcpListener> m_Listeners = new List<TcpListener>();

        public CmsBackend(string settingsPath)
        {
            var settings = File.ReadAllLines(settingsPath).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#' && l.Contains('='))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            m_StorePath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(settingsPath)), settings["Store"]);
            m_Gateways = File.Exists(m_StorePath)
                ? m_Json.Deserialize<Dictionary<string, Dictionary<string, object>>>(File.ReadAllText(m_StorePath))
                : new Dictionary<string, Dictionary<string, object>>();
            foreach (string port in settings["Ports"].Split(','))
                m_Listeners.Add(new TcpListener(IPAddress.Loopback, int.Parse(port.Trim())));
        }

        public void Start()
        {
            foreach (TcpListener listener in m_Listeners)
            {
                listener.Start();
                new Thread(() => Accept(listener)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            foreach (TcpListener listener in m_Listeners) listener.Stop();
        }

        void Accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { } // Stop() closes the listener.
            catch (ObjectDisposedException) { }
        }

        // One request per connection: request line, headers, Content-Length body; the answer closes the connection.
        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string[] request = ReadLine(stream).Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
                if (headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                byte[] body = new byte[headers.TryGetValue("Content-Length", out string length) ? int.Parse(length) : 0];
                for (int read = 0; read < body.Length; )
                {
                    int n = stream.Read(body, read, body.Length - read);
                    if (n == 0) break;
                    read += n;
                }
                headers.TryGetValue("Authorization", out string token);
                int status = Handle(request[0], request.Length > 1 ? request[1] : "", token, Encoding.UTF8.GetString(body), out object answer);
                byte[] content = Encoding.UTF8.GetBytes(m_Json.Serialize(answer));
                Write(stream, "HTTP/1.1 " + status + " " + ((HttpStatusCode)status) + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                    + content.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(content, 0, content.Length);
            }
        }

        // The normal server serves /api/v1/..., the debug server /v1/...; both shapes are taken on every port.
        int Handle(string method, string path, string token, string body, out object answer)
        {
            if (path.StartsWith("/api/")) path = path.Substring(4);
            Dictionary<string, object> json;
            try { json = m_Json.Deserialize<Dictionary<string, object>>(body) ?? new Dictionary<string, object>(); }
            catch (ArgumentException) { answer = Error("body is not a JSON object"); return 400; }
            if (method != "POST") { answer = Error("only POST is served"); return 405; }

            lock (m_Gateways)
            {
                if (path == "/v1/authentication/apikey")
                {
                    string apiKey = json.TryGetValue("apiKey", out object key) ? key as string : null;
                    if (string.IsNullOrEmpty(apiKey)) { answer = Error("apiKey missing"); return 401; }
                    string tokenId = Guid.NewGuid().ToString("N");
                    m_Tokens[tokenId] = apiKey;
                    // tokenId between two other members: the client cuts it out of the comma-split reply.
                    answer = new Dictionary<string, object> { { "apiKey", apiKey }, { "tokenId", tokenId }, { "issuedAt", DateTime.UtcNow.ToString("o") } };
                    return 200;
                }
                if (token == null || !m_Tokens.ContainsKey(token)) { answer = Error("unknown token"); return 401; }
                string device = json.TryGetValue("accessToken", out object dev) ? dev as string : null;
                if (string.IsNullOrEmpty(device)) { answer = Error("accessToken missing"); return 400; }

                if (path == "/v1/AQ/devices/getAndroidGatewayConfigByAccessToken")
                {
                    if (!m_Gateways.TryGetValue(device, out Dictionary<string, object> config)) { answer = Error("no gateway configuration for " + device); return 404; }
                    answer = config;
                    return 200;
                }
                if (path == "/v1/AQ/devices/setByAccessToken")
                {
                    json.Remove("platform");
                    json.Remove("accessToken");
                    m_Gateways[device] = json;
                    File.WriteAllText(m_StorePath, m_Json.Serialize(m_Gateways));
                    answer = json;
                    return 200;
                }
            }
            answer = Error("no such path: " + path);
            return 404;
        }

        static Dictionary<string, object> Error(string message)
        {
            return new Dictionary<string, object> { { "error", message } };
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
                if (b != '\r') line.Append((char)b);
            return line.ToString();
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        static void Main(string[] args)
        {
            string settings = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CmsBackend.ini");
            CmsBackend backend = new CmsBackend(settings);
            backend.Start();
            Console.WriteLine("CMS backend stand-in on 127.0.0.1 ({0}); Enter stops it.", settings);
            Console.ReadLine();
            backend.Stop();
        }
    }
}
