// Stand-in for the directory server (see Program.cs): LDAP v3 over TCP on this machine, with simple binds and
// searches (filters: and, or, not, equality, presence) over the entries of its data.
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace LdapServer
{
    /// <summary>
    /// The data is a JSON object whose "entries" each have a "dn" and their attributes, each a string or
    /// an array of strings. A bind is anonymous, or names an entry (its DN or its sAMAccountName, also as
    /// DOMAIN\name or name@domain) with its "userPassword", which no search returns.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public const int DefaultPort = 389;
        private const string msc_sPassword = "userPassword";

        private enum ResultCode
        {
            Success = 0,
            AuthMethodNotSupported = 7,
            InvalidCredentials = 49,
            UnwillingToPerform = 53,
        }

        private enum Scope
        {
            BaseObject = 0,
            SingleLevel = 1,
            WholeSubtree = 2,
        }

        private enum DerefAliases
        {
            Never = 0,
            InSearching = 1,
            FindingBaseObj = 2,
            Always = 3,
        }

        private sealed class Entry
        {
            public string DN;
            public Dictionary<string, List<string>> Attributes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

            public IEnumerable<string> Values(string sName)
            {
                List<string> values;
                return Attributes.TryGetValue(sName, out values) ? values : Enumerable.Empty<string>();
            }
        }

        private readonly List<Entry> m_entries = new List<Entry>();
        private readonly TcpListener m_listener;

        public StandInServer(string sData, int nPort = DefaultPort)
        {
            foreach (JObject joEntry in JObject.Parse(sData)["entries"])
            {
                Entry entry = new Entry { DN = (string)joEntry["dn"] };
                foreach (JProperty attribute in joEntry.Properties().Where(p => p.Name != "dn"))
                {
                    entry.Attributes[attribute.Name] = attribute.Value is JArray ? attribute.Value.Select(v => (string)v).ToList() : new List<string> { (string)attribute.Value };
                }
                m_entries.Add(entry);
            }
            m_listener = new TcpListener(IPAddress.Loopback, nPort);
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte[] message;
                    while ((message = ReadMessage(stream)) != null && Answer(message, stream))
                    {
                    }
                }
                catch (Exception x) when (x is IOException || x is AsnContentException)
                {
                    // The client went, or sent what is no LDAP message.
                }
            }
        }

        /// <summary>
        /// One BER element from the stream; null at its end.
        /// </summary>
        private static byte[] ReadMessage(Stream stream)
        {
            int nTag = stream.ReadByte();
            if (nTag < 0)
            {
                return null;
            }
            List<byte> head = new List<byte> { (byte)nTag, ReadByte(stream) };
            long nLength = head[1];
            if ((head[1] & 0x80) != 0)
            {
                nLength = 0;
                for (int i = 0; i < (head[1] & 0x7F); i++)
                {
                    head.Add(ReadByte(stream));
                    nLength = (nLength << 8) | head[head.Count - 1];
                }
            }
            byte[] message = new byte[head.Count + nLength];
            head.CopyTo(message);
            for (int nRead = head.Count; nRead < message.Length;)
            {
                int n = stream.Read(message, nRead, message.Length - nRead);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                nRead += n;
            }
            return message;
        }

        private static byte ReadByte(Stream stream)
        {
            int n = stream.ReadByte();
            if (n < 0)
            {
                throw new EndOfStreamException();
            }
            return (byte)n;
        }

        private static string Text(AsnReader reader, Asn1Tag? tag = null)
        {
            return Encoding.UTF8.GetString(reader.ReadOctetString(tag));
        }

        private static void Write(AsnWriter writer, string s)
        {
            writer.WriteOctetString(Encoding.UTF8.GetBytes(s));
        }

        /// <summary>
        /// Answers one request; false when the client unbinds.
        /// </summary>
        private bool Answer(byte[] message, Stream stream)
        {
            AsnReader request = new AsnReader(message, AsnEncodingRules.BER).ReadSequence();
            int nId;
            request.TryReadInt32(out nId);
            Asn1Tag op = request.PeekTag();
            List<Action<AsnWriter>> answers = new List<Action<AsnWriter>>();
            switch (op.TagValue)
            {
                case 0:
                    AsnReader bind = request.ReadSequence(op);
                    bind.ReadInteger();
                    string sName = Text(bind);
                    ResultCode bound = ResultCode.AuthMethodNotSupported;
                    if (bind.PeekTag().HasSameClassAndValue(new Asn1Tag(TagClass.ContextSpecific, 0)))
                    {
                        bound = Bind(sName, Text(bind, new Asn1Tag(TagClass.ContextSpecific, 0)));
                    }
                    answers.Add(w => Result(w, 1, bound));
                    break;
                case 2:
                    return false;
                case 3:
                    Search(request.ReadSequence(op), answers);
                    break;
                case 16:
                    // Abandon: every answer is given at once, so there is nothing to abandon.
                    return true;
                default:
                    answers.Add(w => Result(w, op.TagValue + 1, ResultCode.UnwillingToPerform));
                    break;
            }
            // All the answers at once, so that the client has the last one as soon as the first, and a moment later,
            // as over a network: Mono's client ends the program when a bind's answer comes before it waits for it.
            MemoryStream all = new MemoryStream();
            foreach (Action<AsnWriter> answer in answers)
            {
                AsnWriter writer = new AsnWriter(AsnEncodingRules.BER);
                using (writer.PushSequence())
                {
                    writer.WriteInteger(nId);
                    answer(writer);
                }
                byte[] bytes = writer.Encode();
                all.Write(bytes, 0, bytes.Length);
            }
            Thread.Sleep(20);
            stream.Write(all.ToArray(), 0, (int)all.Length);
            return true;
        }

        private static void Result(AsnWriter writer, int nOp, ResultCode code)
        {
            using (writer.PushSequence(new Asn1Tag(TagClass.Application, nOp, true)))
            {
                writer.WriteEnumeratedValue(code);
                Write(writer, string.Empty);
                Write(writer, code == ResultCode.Success ? string.Empty : code.ToString());
            }
        }

        private ResultCode Bind(string sName, string sPassword)
        {
            if (sName.Length == 0 && sPassword.Length == 0)
            {
                return ResultCode.Success;
            }
            string sAccount = sName.Contains("\\") ? sName.Substring(sName.IndexOf('\\') + 1) : sName.Contains("@") ? sName.Substring(0, sName.IndexOf('@')) : sName;
            Entry entry = m_entries.FirstOrDefault(e => SameDN(e.DN, sName) || e.Values("sAMAccountName").Contains(sAccount, StringComparer.OrdinalIgnoreCase));
            return entry != null && entry.Values(msc_sPassword).Contains(sPassword) ? ResultCode.Success : ResultCode.InvalidCredentials;
        }

        private void Search(AsnReader search, List<Action<AsnWriter>> answers)
        {
            string sBase = Text(search);
            Scope scope = search.ReadEnumeratedValue<Scope>();
            search.ReadEnumeratedValue<DerefAliases>();
            search.ReadInteger();
            search.ReadInteger();
            bool bTypesOnly = search.ReadBoolean();
            Func<Entry, bool> filter = ReadFilter(search);
            List<string> names = new List<string>();
            AsnReader attributes = search.ReadSequence();
            while (attributes.HasData)
            {
                names.Add(Text(attributes));
            }
            bool bAll = names.Count == 0 || names.Contains("*");

            foreach (Entry entry in m_entries.Where(e => InScope(e.DN, sBase, scope) && filter(e)))
            {
                answers.Add(w =>
                {
                    using (w.PushSequence(new Asn1Tag(TagClass.Application, 4, true)))
                    {
                        Write(w, entry.DN);
                        using (w.PushSequence())
                        {
                            foreach (KeyValuePair<string, List<string>> attribute in entry.Attributes)
                            {
                                if (attribute.Key.Equals(msc_sPassword, StringComparison.OrdinalIgnoreCase) ||
                                    !bAll && !names.Contains(attribute.Key, StringComparer.OrdinalIgnoreCase))
                                {
                                    continue;
                                }
                                using (w.PushSequence())
                                {
                                    Write(w, attribute.Key);
                                    using (w.PushSetOf())
                                    {
                                        foreach (string sValue in bTypesOnly ? new List<string>() : attribute.Value)
                                        {
                                            Write(w, sValue);
                                        }
                                    }
                                }
                            }
                        }
                    }
                });
            }
            answers.Add(w => Result(w, 5, ResultCode.Success));
        }

        /// <summary>
        /// An and, or, not, equality or presence filter; any other matches nothing.
        /// </summary>
        private static Func<Entry, bool> ReadFilter(AsnReader reader)
        {
            Asn1Tag tag = reader.PeekTag();
            switch (tag.TagValue)
            {
                case 0:
                case 1:
                    AsnReader set = reader.ReadSetOf(tag);
                    List<Func<Entry, bool>> filters = new List<Func<Entry, bool>>();
                    while (set.HasData)
                    {
                        filters.Add(ReadFilter(set));
                    }
                    if (tag.TagValue == 0)
                    {
                        return e => filters.All(f => f(e));
                    }
                    return e => filters.Any(f => f(e));
                case 2:
                    Func<Entry, bool> inner = ReadFilter(reader.ReadSequence(tag));
                    return e => !inner(e);
                case 3:
                    AsnReader assertion = reader.ReadSequence(tag);
                    string sName = Text(assertion);
                    string sValue = Text(assertion);
                    return e => e.Values(sName).Contains(sValue, StringComparer.OrdinalIgnoreCase);
                case 7:
                    string sPresent = Text(reader, tag);
                    return e => e.Values(sPresent).Any();
                default:
                    reader.ReadEncodedValue();
                    return e => false;
            }
        }

        private static string Normal(string sDN)
        {
            return string.Join(",", sDN.Split(',').Select(rdn => rdn.Trim())).ToLowerInvariant();
        }

        private static bool SameDN(string sDN, string sOther)
        {
            return Normal(sDN) == Normal(sOther);
        }

        /// <summary>
        /// An empty base is the whole directory.
        /// </summary>
        private static bool InScope(string sDN, string sBase, Scope scope)
        {
            string sEntry = Normal(sDN);
            string sRoot = Normal(sBase);
            bool bUnder = sRoot.Length == 0 || sEntry.EndsWith("," + sRoot);
            switch (scope)
            {
                case Scope.BaseObject:
                    return sEntry == sRoot;
                case Scope.SingleLevel:
                    return bUnder && (sRoot.Length == 0 ? !sEntry.Contains(",") : sEntry.Substring(0, sEntry.Length - sRoot.Length - 1).IndexOf(',') < 0);
                default:
                    return sEntry == sRoot || bUnder;
            }
        }
    }
}
