// Stand-in for RemObjects.InternetPack.Http (HttpServer, HttpServerRequest, HttpServerResponse, HttpHeaders): an HTTP/1.1 server over TcpListener.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RemObjects.InternetPack.Http
{
    /// <summary>The request line's method or the response's status line, and the header fields (names compared case-insensitively).</summary>
    public class HttpHeaders
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public string RequestType { get; internal set; }

        public string ContentType
        {
            get { return GetHeaderValue("Content-Type"); }
        }

        public string GetHeaderValue(string name)
        {
            foreach (var field in fields)
            {
                if (string.Equals(field.Key, name, StringComparison.OrdinalIgnoreCase))
                    return field.Value;
            }
            return null;
        }

        public void SetHeaderValue(string name, string value)
        {
            fields.RemoveAll(f => string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase));
            fields.Add(new KeyValuePair<string, string>(name, value));
        }

        internal void Add(string name, string value)
        {
            fields.Add(new KeyValuePair<string, string>(name, value));
        }

        internal IEnumerable<KeyValuePair<string, string>> Fields
        {
            get { return fields; }
        }
    }

    public class HttpServerRequest
    {
        private readonly byte[] content;

        internal HttpServerRequest(Connection connection, HttpHeaders header, string path, byte[] content, bool hasContentLength)
        {
            DataConnection = connection;
            Header = header;
            Path = path;
            this.content = content;
            HasContentLength = hasContentLength;
        }

        public Connection DataConnection { get; private set; }

        public HttpHeaders Header { get; private set; }

        /// <summary>The request target as sent, query included.</summary>
        public string Path { get; private set; }

        public bool HasContentLength { get; private set; }

        public int ContentLength
        {
            get { return content.Length; }
        }

        public string ContentString
        {
            get { return Encoding.UTF8.GetString(content); }
        }

        public Stream ContentStream
        {
            get { return new MemoryStream(content, false); }
        }
    }

    public class HttpServerResponse
    {
        private string contentString;
        private Stream contentStream;

        internal HttpServerResponse()
        {
            Header = new HttpHeaders();
            Code = 200;
            ResponseText = "OK";
        }

        public HttpHeaders Header { get; private set; }

        public int Code { get; set; }

        public string ResponseText { get; set; }

        /// <summary>The body as text, sent in UTF-8.</summary>
        public string ContentString
        {
            get { return contentString; }
            set
            {
                contentString = value;
                contentStream = null;
            }
        }

        /// <summary>The body as a stream, sent from its current position.</summary>
        public Stream ContentStream
        {
            get { return contentStream; }
            set
            {
                contentStream = value;
                contentString = null;
            }
        }

        /// <summary>Whether the server disposes ContentStream once it is sent.</summary>
        public bool CloseStream { get; set; }

        public void SendErrorWithCustomBody(int code, string message, string body)
        {
            Code = code;
            ResponseText = message;
            ContentString = body;
        }

        internal void WriteTo(Stream output, bool keepAlive)
        {
            byte[] body;
            if (contentStream != null)
            {
                var buffer = new MemoryStream();
                contentStream.CopyTo(buffer);
                if (CloseStream)
                    contentStream.Dispose();
                body = buffer.ToArray();
            }
            else
            {
                body = Encoding.UTF8.GetBytes(contentString ?? string.Empty);
            }

            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(Code.ToString(CultureInfo.InvariantCulture)).Append(' ').Append(ResponseText).Append("\r\n");
            Header.SetHeaderValue("Content-Length", body.Length.ToString(CultureInfo.InvariantCulture));
            Header.SetHeaderValue("Connection", keepAlive ? "keep-alive" : "close");
            foreach (var field in Header.Fields)
                head.Append(field.Key).Append(": ").Append(field.Value).Append("\r\n");
            head.Append("\r\n");

            var headBytes = Encoding.ASCII.GetBytes(head.ToString());
            output.Write(headBytes, 0, headBytes.Length);
            output.Write(body, 0, body.Length);
            output.Flush();
        }
    }

    /// <summary>Listens on Port (every address of this machine) while Active; each connection is served on its own thread.</summary>
    public class HttpServer : IDisposable
    {
        private readonly List<Connection> connections = new List<Connection>();
        private TcpListener listener;

        public int Port { get; set; }

        /// <summary>Whether a connection stays open for further requests (unless the client asks to close it).</summary>
        public bool KeepAlive { get; set; }

        public bool CloseConnectionsOnShutdown { get; set; }

        public bool TimeoutEnabled { get; set; }

        /// <summary>Seconds; the connection factory applies it.</summary>
        public int Timeout { get; set; }

        public IConnectionFactory ConnectionFactory { get; set; }

        public bool Active
        {
            get { return listener != null; }
            set
            {
                if (value == Active)
                    return;
                if (value)
                    Open();
                else
                    Close();
            }
        }

        /// <summary>Called for each request; the response is sent when it returns.</summary>
        protected virtual void HandleHttpRequest(Connection connection, HttpServerRequest request, HttpServerResponse response)
        {
        }

        public void Dispose()
        {
            Active = false;
        }

        private void Open()
        {
            var tcpListener = new TcpListener(IPAddress.Any, Port);
            tcpListener.Start();
            listener = tcpListener;
            new Thread(() => Accept(tcpListener)) { IsBackground = true, Name = "HttpServer " + Port }.Start();
        }

        private void Close()
        {
            listener.Stop();
            listener = null;
            if (!CloseConnectionsOnShutdown)
                return;
            lock (connections)
            {
                foreach (var connection in connections)
                    connection.Dispose();
                connections.Clear();
            }
        }

        private void Accept(TcpListener tcpListener)
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = tcpListener.AcceptSocket();
                }
                catch (SocketException)
                {
                    return; // stopped
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                var connection = ConnectionFactory != null ? ConnectionFactory.CreateServerConnection(socket) : new Connection(socket);
                lock (connections)
                    connections.Add(connection);
                new Thread(() => Serve(connection)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Connection connection)
        {
            try
            {
                var input = new BufferedStream(connection.Stream);
                bool keepAlive = true;
                while (keepAlive)
                {
                    var request = ReadRequest(connection, input);
                    if (request == null)
                        break;
                    keepAlive = KeepAlive && !string.Equals(request.Header.GetHeaderValue("Connection"), "close", StringComparison.OrdinalIgnoreCase);
                    var response = new HttpServerResponse();
                    HandleHttpRequest(connection, request, response);
                    response.WriteTo(connection.Stream, keepAlive);
                }
            }
            catch (IOException)
            {
                // the client closed the connection or it timed out
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (connections)
                    connections.Remove(connection);
                connection.Dispose();
            }
        }

        private static HttpServerRequest ReadRequest(Connection connection, Stream input)
        {
            var requestLine = ReadLine(input);
            if (string.IsNullOrEmpty(requestLine))
                return null;
            var parts = requestLine.Split(' ');
            if (parts.Length < 2)
                return null;

            var header = new HttpHeaders { RequestType = parts[0] };
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(input)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    header.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }

            var lengthValue = header.GetHeaderValue("Content-Length");
            var content = new byte[lengthValue == null ? 0 : int.Parse(lengthValue, CultureInfo.InvariantCulture)];
            for (int read = 0; read < content.Length;)
            {
                int n = input.Read(content, read, content.Length - read);
                if (n <= 0)
                    throw new IOException("Connection closed inside the request body.");
                read += n;
            }

            return new HttpServerRequest(connection, header, parts[1], content, lengthValue != null);
        }

        /// <summary>A line up to CRLF (or LF) in ISO-8859-1; null at the end of the stream.</summary>
        private static string ReadLine(Stream input)
        {
            var line = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) != -1)
            {
                if (b == '\n')
                    return line.ToString().TrimEnd('\r');
                line.Append((char)b);
            }
            return line.Length == 0 ? null : line.ToString();
        }
    }
}
