/*
 * Stands in as the mail server during tests. Start, called inside the site domain, points the
 * shop's mail settings at the loopback server and clears the mailbox; on its first call it also
 * starts the listener and a background accept loop. Serve answers each SMTP command with a fixed
 * reply and stores every DATA body as raw lines joined by newlines. Messages hands back decoded
 * copies, and both threads share the list under one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ShopTests
{
    /// <summary>A small SMTP server on 127.0.0.1:2525, the port of the site's mail settings, that keeps the mail it gets.</summary>
    public static class SmtpSink
    {
        /// <summary>
        /// Holds raw messages shared by the Serve thread and readers of Messages; every access goes
        /// through lock(messages).
        /// </summary>
        private static readonly List<string> messages = new List<string>();
        private static TcpListener listener;

        /// <summary>Starts the server in the site's domain with the given mail settings of the shop, and forgets the mail it got.</summary>
        public static void Start(string companyEmail)
        {
            ShopModel.Settings.CompanyEmail = companyEmail;
            ShopModel.Settings.CompanyEmailDisplayName = "Sklep";
            ShopModel.Settings.CompanyMailHost = "127.0.0.1";
            ShopModel.Settings.CompanyMailLogin = "sklep";
            ShopModel.Settings.CompanyMailPassword = "haslo";
            lock (messages) messages.Clear();
            // Later calls only reset the settings and the mailbox; the listener and its thread
            // last as long as the domain.
            if (listener != null) return;
            listener = new TcpListener(IPAddress.Loopback, 2525);
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>The mail got so far, headers and body decoded (UTF-8 base64 and quoted-printable).</summary>
        public static List<string> Messages
        {
            get { lock (messages) return messages.ConvertAll<string>(Decode); }
        }

        private static string Decode(string raw)
        {
            // Encoded words in headers are replaced first. In the Q form an underscore stands for
            // a space, so a_b becomes a b.
            raw = Regex.Replace(raw, @"=\?utf-8\?([BQ])\?([^?]*)\?=", delegate(Match m)
            {
                return Encoding.UTF8.GetString(m.Groups[1].Value == "B" ? Convert.FromBase64String(m.Groups[2].Value) : QuotedPrintable(m.Groups[2].Value.Replace('_', ' ')));
            }, RegexOptions.IgnoreCase);
            // Serve joins lines with single newlines, so the first blank line shows up as the
            // first \n\n. A message without one gives split -1, and Substring throws.
            int split = raw.IndexOf("\n\n");
            string headers = raw.Substring(0, split), body = raw.Substring(split + 2);
            // The check finds base64 anywhere in the headers, not only in a transfer-encoding
            // header. For quoted-printable, each = at a line end is removed along with its newline
            // before decoding.
            if (headers.Contains("base64")) body = Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\n", "")));
            else if (headers.Contains("quoted-printable"))
                body = Encoding.UTF8.GetString(QuotedPrintable(body.Replace("=\n", "")));
            return headers + "\n\n" + body;
        }

        private static byte[] QuotedPrintable(string text)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                // Each =XX becomes one byte, so =C5=BC yields bytes C5 and BC, which UTF-8 reads
                // as one character. An = with fewer than two characters after it is kept as is,
                // and a non-hex pair throws.
                if (text[i] == '=' && i + 2 < text.Length) { bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.Add((byte)text[i]);
            }
            return bytes.ToArray();
        }

        private static void Serve()
        {
            while (true)
            {
                // Clients are served one at a time; the next connection waits until this one sends
                // QUIT or closes.
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
                    writer.AutoFlush = true;
                    writer.Write("220 sink\r\n");
                    StringBuilder message = null;
                    int authSteps = 0;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.ToUpper();
                        if (message != null)
                        {
                            // A lone dot ends the message, and a line starting with two dots loses
                            // its first one.
                            if (line != ".") message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\n");
                            else
                            {
                                lock (messages) messages.Add(message.ToString());
                                message = null;
                                writer.Write("250 ok\r\n");
                            }
                        }
                        else if (authSteps > 0) writer.Write(--authSteps > 0 ? "334 UGFzc3dvcmQ6\r\n" : "235 ok\r\n");
                        else if (command.StartsWith("EHLO")) writer.Write("250-sink\r\n250 AUTH LOGIN PLAIN\r\n");
                        else if (command.StartsWith("AUTH LOGIN"))
                        {
                            // AUTH LOGIN alone gets two 334 prompts before 235, and with an
                            // argument on the same line one prompt remains. Replies to the prompts
                            // are never checked, and any other AUTH form is accepted at once.
                            authSteps = command.Trim() == "AUTH LOGIN" ? 2 : 1;
                            writer.Write(authSteps == 2 ? "334 VXNlcm5hbWU6\r\n" : "334 UGFzc3dvcmQ6\r\n");
                        }
                        else if (command.StartsWith("AUTH")) writer.Write("235 ok\r\n");
                        else if (command.StartsWith("DATA"))
                        {
                            message = new StringBuilder();
                            writer.Write("354 go on\r\n");
                        }
                        else if (command.StartsWith("QUIT"))
                        {
                            writer.Write("221 bye\r\n");
                            break;
                        }
                        else writer.Write("250 ok\r\n");
                    }
                }
            }
        }
    }
}
