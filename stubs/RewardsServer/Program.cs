// Plain stand-in for the promo-code ("rewards") web server: it takes the checkcode form on 127.0.0.1 and always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RewardsServer
{
    /// <summary>
    /// Listens on 127.0.0.1:PORT (the first argument, 8787 if none) for the form that the promo
    /// unlock screen posts to /syndication/checkcode.ashx (channel_id, device_id, code, lat, lon)
    /// and answers every code with a refusal: JSON whose "code" is not "0" and whose "message" names
    /// the code it was sent; an empty code has its own message. No code is ever accepted.
    /// </summary>
    public static class Program
    {
        const string CheckCodePath = "/syndication/checkcode.ashx";

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8787;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.Out.WriteLine("rewards stand-in on http://127.0.0.1:" + port + CheckCodePath + " (refuses every code)");
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (IOException e)
                    {
                        Console.Error.WriteLine("request failed: " + e.Message);
                    }
                }
            }
        }

        static void Serve(NetworkStream stream)
        {
            string head = ReadHead(stream);
            if (head == null)
                return;
            string[] lines = head.Split("\r\n");
            string[] request = lines[0].Split(' ');
            if (request.Length < 2)
            {
                Answer(stream, "400 Bad Request", "text/plain", "bad request");
                return;
            }
            string method = request[0];
            string path = request[1];
            int query = path.IndexOf('?');
            if (query >= 0)
                path = path.Substring(0, query);
            int length = 0;
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0 && lines[i].Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(lines[i].Substring(colon + 1).Trim());
            }
            byte[] body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int count = stream.Read(body, read, length - read);
                if (count == 0)
                    break;
                read += count;
            }
            Console.Out.WriteLine(method + " " + path);

            if (path != CheckCodePath)
            {
                Answer(stream, "404 Not Found", "text/plain", "not found");
                return;
            }
            if (method != "POST")
            {
                Answer(stream, "405 Method Not Allowed", "text/plain", "POST the form");
                return;
            }
            Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body, 0, read));
            string code;
            form.TryGetValue("code", out code);
            Answer(stream, "200 OK", "application/json; charset=utf-8", Refusal(code));
        }

        // The refusal for a code: never "0".
        static string Refusal(string code)
        {
            Dictionary<string, string> answer = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(code))
            {
                answer["code"] = "2";
                answer["message"] = "No code was entered. Please enter an unlock code.";
            }
            else
            {
                answer["code"] = "1";
                answer["message"] = "The code '" + code + "' is not a valid unlock code.";
            }
            Console.Out.WriteLine("refused code '" + code + "'");
            return JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
                string value = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
                form[name] = value;
            }
            return form;
        }

        // The request line and headers, up to the blank line; null if the client went away.
        static string ReadHead(NetworkStream stream)
        {
            List<byte> head = new List<byte>();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return null;
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
                    return Encoding.ASCII.GetString(head.ToArray(), 0, n - 4);
            }
        }

        static void Answer(NetworkStream stream, string status, string contentType, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
