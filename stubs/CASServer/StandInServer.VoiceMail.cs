// Stand-in for the CAS server's voicemail service ("vm" requests), which keeps the mailboxes and works the phone
// that plays and records them: it keeps the data's mailboxes in memory, with their messages, greetings and list
// prompts, "plays" and "records" over the phone without a phone (a position that runs with time, and a playing stops at
// its end), and serves the files that clients download and upload on the CAS port (WAV files of silence as long as what
// they hold).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Jayrock.Json;

namespace CASServer
{
    public sealed partial class StandInServer
    {
        // The server's codes for refused voicemail requests (CASVMErrors).
        private const int SendFailed = unchecked((int)0xC1100737);
        private const int MessageNotFound = unchecked((int)0xC1100741);
        private const int PrivateForward = unchecked((int)0xC1100990);
        private const int PrivateDownload = unchecked((int)0xC1100993);
        private const int MissingFile = unchecked((int)0xF000000A);
        private const int UploadError = unchecked((int)0xF000000B);
        private const int InaccessibleMailbox = unchecked((int)0xF0000040);
        private const int InvalidOperation = unchecked((int)0xF0000060);

        // Message flags and folders.
        private const int Heard = 1;
        private const int Private = 32;
        private const int NewFolder = 0;
        private const int DeletedFolder = 3;

        private const string VoiceFilePath = "/cas/vm/file";

        /// <summary>
        /// What a session's phone plays or records: a position in milliseconds that runs with time unless paused.
        /// </summary>
        private sealed class VoiceCall
        {
            public JsonObject Recording;    // while recording
            public int Duration;            // of what plays
            public int Position;            // at Since
            public long Since;
            public bool Paused;

            public int At(long lNow) => Paused ? Position : (int)Math.Min(Position + lNow - Since, Recording != null ? int.MaxValue : Duration);
        }

        private readonly Dictionary<string, VoiceCall> m_vmCalls = new Dictionary<string, VoiceCall>();
        // Recordings by id: {"rec-id", "owner" (session), "dur-msec"}.
        private readonly Dictionary<string, JsonObject> m_vmRecordings = new Dictionary<string, JsonObject>();
        // Files to download or upload, by location (null: a location waiting for its upload).
        private readonly Dictionary<string, byte[]> m_vmFiles = new Dictionary<string, byte[]>();

        partial void AddVoiceMailHandlers()
        {
            m_fileHandlers[VoiceFilePath] = ServeVoiceFile;

            m_handlers["vm.get-online"] = (session, request) => OnMailbox(session, request, mailbox =>
                new JsonObject { { "mbox-id", mailbox["mbox-id"] }, { "online", mailbox["online"] } });

            m_handlers["vm.get-accessible-mailboxes"] = (session, request) =>
                new JsonObject { { "accessible-mailboxes", new JsonArray(UserMailbox(session)["accessible-mailboxes"] as JsonArray) } };

            m_handlers["vm.get-user-actions"] = (session, request) => new JsonObject { { "user-actions", UserMailbox(session)["user-actions"] } };

            m_handlers["vm.get-mbox-status"] = (session, request) => OnMailbox(session, request, mailbox => new JsonObject
            {
                { "mbox-id", mailbox["mbox-id"] },
                { "mbox-full", mailbox["mbox-full"] },
                { "mbox-almost-full", mailbox["mbox-almost-full"] },
                { "mbox-zero-size", mailbox["mbox-zero-size"] },
            });

            m_handlers["vm.get-msgs"] = (session, request) => OnMailbox(session, request, mailbox =>
                new JsonObject { { "mbox-id", mailbox["mbox-id"] }, { "vm-messages", Table((JsonArray)mailbox["messages"]) } });

            m_handlers["vm.set-heard"] = (session, request) => ChangeMessages(session, request, message =>
                message.Put("msg-flags", true.Equals(request["heard"]) ? Int(message["msg-flags"]) | Heard : Int(message["msg-flags"]) & ~Heard));

            m_handlers["vm.move-msgs"] = (session, request) => ChangeMessages(session, request, message => message.Put("vm-folder", request["vm-folder"]));

            m_handlers["vm.set-subject"] = (session, request) => ChangeMessages(session, request, message => message.Put("subject", request["subject"]));

            m_handlers["vm.purge-deleted-msgs"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                JsonArray jaMessages = (JsonArray)mailbox["messages"];
                foreach (JsonObject joMessage in jaMessages.Cast<JsonObject>().Where(jo => Int(jo["vm-folder"]) == DeletedFolder).ToList())
                {
                    jaMessages.Remove(joMessage);
                    QueueEvent(new JsonObject { { "topic", "vm" }, { "message", "msg-deleted-evt" }, { "mbox-id", mailbox["mbox-id"] }, { "msg-id", joMessage["msg-id"] } }, request);
                }
                return new JsonObject();
            });

            m_handlers["vm.play"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                JsonObject joItem = VoiceItem(session, mailbox, request);
                if (joItem == null)
                {
                    return Refusal(Missing(request));
                }
                m_vmCalls[session.Id] = new VoiceCall { Duration = Int(joItem["dur-msec"]), Position = Int(request["pos"]), Since = NowMS };
                StopWhenPlayed(session, m_vmCalls[session.Id]);
                QueueEvent(new JsonObject
                {
                    { "topic", "vm" }, { "message", "play-start-evt" },
                    { "msg-id", "$msg-id" }, { "grtg-type", "$grtg-type" }, { "pdl-num", "$pdl-num" }, { "rec-id", "$rec-id" }, { "pos", "$pos" },
                }, request);
                return new JsonObject();
            });

            m_handlers["vm.pause-play"] = (session, request) => OnPlaying(session, request, false, call =>
            {
                call.Position = call.At(NowMS);
                call.Paused = true;
                return "play-pause-evt";
            });

            m_handlers["vm.resume-play"] = (session, request) => OnPlaying(session, request, true, call =>
            {
                call.Position = Math.Max(0, Math.Min(call.Duration, call.Position + Int(request["rel-pos"])));
                call.Since = NowMS;
                call.Paused = false;
                StopWhenPlayed(session, call);
                return "play-resume-evt";
            });

            m_handlers["vm.rec-start"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                JsonObject joRecording = request["rec-id"] is string ? Recording(session, (string)request["rec-id"]) : NewRecording(session, 0);
                if (joRecording == null)
                {
                    return Refusal(MissingFile);
                }
                m_vmCalls[session.Id] = new VoiceCall { Recording = joRecording, Since = NowMS };
                QueueEvent(new JsonObject { { "topic", "vm" }, { "message", "record-start-evt" }, { "rec-id", joRecording["rec-id"] } }, request);
                return new JsonObject();
            });

            m_handlers["vm.stop"] = (session, request) =>
            {
                VoiceCall call;
                if (!m_vmCalls.TryGetValue(session.Id, out call))
                {
                    return Refusal(InvalidOperation);
                }
                m_vmCalls.Remove(session.Id);
                JsonObject joEvent = new JsonObject { { "topic", "vm" }, { "message", "play-stop-evt" } };
                if (call.Recording != null)
                {
                    call.Recording.Put("dur-msec", call.At(NowMS));
                    joEvent = new JsonObject { { "topic", "vm" }, { "message", "record-stop-evt" }, { "rec-id", call.Recording["rec-id"] }, { "dur-msec", call.Recording["dur-msec"] } };
                }
                QueueEvent(joEvent, request);
                return new JsonObject();
            };

            m_handlers["vm.get-len"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                JsonObject joItem = VoiceItem(session, mailbox, request);
                return joItem == null ? Refusal(MissingFile) : new JsonObject { { "dur-msec", joItem["dur-msec"] } };
            });

            m_handlers["vm.delete-recording"] = (session, request) =>
                Recording(session, request["rec-id"] as string) != null && m_vmRecordings.Remove((string)request["rec-id"]) ? new JsonObject() : Refusal(MissingFile);

            // A greeting or list prompt takes a recording's place; without a recording, the mailbox has it no more.
            m_handlers["vm.set-grtg"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                string sNumber;
                JsonObject joRecorded = Recorded(mailbox, request, out sNumber);
                JsonObject joRecording = Recording(session, request["rec-id"] as string);
                if (request["rec-id"] == null)
                {
                    joRecorded.Remove(sNumber);
                }
                else if (joRecording == null)
                {
                    return Refusal(MissingFile);
                }
                else
                {
                    joRecorded.Put(sNumber, new JsonObject { { "dur-msec", joRecording["dur-msec"] } });
                }
                return new JsonObject();
            });

            m_handlers["vm.send-msg"] = SendMessage;

            m_handlers["vm.prepare-download"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                JsonObject joItem = VoiceItem(session, mailbox, request);
                int nError = joItem == null ? Missing(request) : (Int(joItem["msg-flags"]) & Private) != 0 ? PrivateDownload : 0;
                JsonObject joEvent = new JsonObject
                {
                    { "topic", "vm" }, { "message", nError == 0 ? "download-location-evt" : "error-evt" },
                    { "mbox-id", mailbox["mbox-id"] }, { "msg-id", "$msg-id" }, { "grtg-type", "$grtg-type" }, { "pdl-num", "$pdl-num" },
                };
                if (nError == 0)
                {
                    joEvent.Put("location", NewFile(session, request["msg-id"] ?? "recording", Silence(Int(joItem["dur-msec"]))));
                }
                else
                {
                    joEvent.Put("action", "download");
                    joEvent.Put("error", nError);
                    joEvent.Put("req-sequence-id", "$sequence-id");
                }
                QueueEvent(joEvent, request);
                return new JsonObject();
            });

            m_handlers["vm.get-upload-location"] = (session, request) => new JsonObject { { "location", NewFile(session, "upload", null) } };

            m_handlers["vm.save-uploaded-file"] = (session, request) => OnMailbox(session, request, mailbox =>
            {
                byte[] abFile;
                m_vmFiles.TryGetValue(request["location"] as string ?? string.Empty, out abFile);
                int nDuration = abFile == null ? -1 : WavDuration(abFile);
                QueueEvent(new JsonObject
                {
                    { "topic", "vm" }, { "message", "upload-file-saved-evt" }, { "error", nDuration < 0 ? UploadError : 0 },
                    { "location", "$location" }, { "rec-id", nDuration < 0 ? null : NewRecording(session, nDuration)["rec-id"] },
                }, request);
                return new JsonObject();
            });
        }

        private static long NowMS => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        private static int Int(object oNumber) => oNumber == null ? 0 : (int)decimal.Parse(oNumber.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);

        private static JsonObject Refusal(int nCode) => new JsonObject { { "response", nCode } };

        private static int Missing(JsonObject joRequest) => joRequest["msg-id"] is string ? MessageNotFound : MissingFile;

        #region Mailboxes and what they hold
        private JsonObject FindMailbox(string sMailbox)
        {
            return ((JsonArray)((JsonObject)m_data["voicemail"])["mailboxes"]).Cast<JsonObject>().FirstOrDefault(jo => (string)jo["mbox-id"] == sMailbox);
        }

        private JsonObject UserMailbox(Session session) => FindMailbox((string)session.User["user-dn"]);

        /// <summary>
        /// Answers a request on the mailbox it names (the user's own when it names none), if the session's user may use it.
        /// </summary>
        private JsonObject OnMailbox(Session session, JsonObject joRequest, Func<JsonObject, JsonObject> answer)
        {
            string sMailbox = joRequest["mbox-id"] as string;
            JsonObject joOwn = UserMailbox(session);
            if (string.IsNullOrEmpty(sMailbox))
            {
                sMailbox = (string)joOwn["mbox-id"];
            }
            return ((JsonArray)joOwn["accessible-mailboxes"]).Contains(sMailbox) ? answer(FindMailbox(sMailbox)) : Refusal(InaccessibleMailbox);
        }

        private static JsonObject FindMessage(JsonObject joMailbox, string sMsgId)
        {
            return ((JsonArray)joMailbox["messages"]).Cast<JsonObject>().FirstOrDefault(jo => (string)jo["msg-id"] == sMsgId);
        }

        /// <summary>
        /// Changes the messages a request names ("msg-ids" or "msg-id") and tells the mailbox's listeners.
        /// </summary>
        private JsonObject ChangeMessages(Session session, JsonObject joRequest, Action<JsonObject> change)
        {
            return OnMailbox(session, joRequest, mailbox =>
            {
                JsonArray jaIds = joRequest["msg-ids"] as JsonArray ?? new JsonArray { joRequest["msg-id"] };
                JsonArray jaChanged = new JsonArray(((JsonArray)mailbox["messages"]).Cast<JsonObject>().Where(jo => jaIds.Contains(jo["msg-id"])).ToList());
                if (jaChanged.Count == 0)
                {
                    return Refusal(MessageNotFound);
                }
                foreach (JsonObject joMessage in jaChanged)
                {
                    change(joMessage);
                }
                QueueEvent(new JsonObject { { "topic", "vm" }, { "message", "msg-modified-evt" }, { "vm-messages", Table(jaChanged) } }, joRequest);
                return new JsonObject();
            });
        }

        /// <summary>
        /// A list of records as the wire carries it: a table whose first row names the columns; lists of records in
        /// the records become tables too.
        /// </summary>
        private static JsonArray Table(JsonArray jaRecords)
        {
            List<string> listNames = jaRecords.Cast<JsonObject>().SelectMany(jo => jo.Names).Distinct().ToList();
            JsonArray jaTable = new JsonArray { new JsonArray(listNames) };
            foreach (JsonObject joRecord in jaRecords)
            {
                jaTable.Add(new JsonArray(listNames.Select(s => joRecord[s] is JsonArray ? Table((JsonArray)joRecord[s]) : joRecord[s])));
            }
            return jaTable;
        }

        /// <summary>
        /// The mailbox's greetings or list prompts, whichever the request names ("grtg-type" or "pdl-num"), and the number it names.
        /// </summary>
        private static JsonObject Recorded(JsonObject joMailbox, JsonObject joRequest, out string sNumber)
        {
            object oGreeting = joRequest["grtg-type"];
            sNumber = Convert.ToString(oGreeting ?? joRequest["pdl-num"], CultureInfo.InvariantCulture);
            return (JsonObject)joMailbox[oGreeting != null ? "greetings" : "pdl-prompts"];
        }

        /// <summary>
        /// What a request names in a mailbox, with its "dur-msec": a message, a greeting, a list prompt or one of the
        /// session's recordings; null if there is no such thing.
        /// </summary>
        private JsonObject VoiceItem(Session session, JsonObject joMailbox, JsonObject joRequest)
        {
            if (joRequest["msg-id"] is string)
            {
                return FindMessage(joMailbox, (string)joRequest["msg-id"]);
            }
            if (joRequest["rec-id"] is string)
            {
                return Recording(session, (string)joRequest["rec-id"]);
            }
            string sNumber;
            return Recorded(joMailbox, joRequest, out sNumber)[sNumber] as JsonObject;
        }

        private JsonObject Recording(Session session, string sRecId)
        {
            JsonObject joRecording;
            return m_vmRecordings.TryGetValue(sRecId ?? string.Empty, out joRecording) && (string)joRecording["owner"] == session.Id ? joRecording : null;
        }

        private JsonObject NewRecording(Session session, int nDuration)
        {
            JsonObject joRecording = new JsonObject { { "rec-id", Guid.NewGuid().ToString("N") }, { "owner", session.Id }, { "dur-msec", nDuration } };
            m_vmRecordings[(string)joRecording["rec-id"]] = joRecording;
            return joRecording;
        }
        #endregion

        #region The phone
        /// <summary>
        /// Works the session's playing (paused or not, as given) and tells its listeners the position afterwards.
        /// </summary>
        private JsonObject OnPlaying(Session session, JsonObject joRequest, bool bPaused, Func<VoiceCall, string> work)
        {
            VoiceCall call;
            if (!m_vmCalls.TryGetValue(session.Id, out call) || call.Recording != null || call.Paused != bPaused)
            {
                return Refusal(InvalidOperation);
            }
            string sEvent = work(call);
            QueueEvent(new JsonObject { { "topic", "vm" }, { "message", sEvent }, { "pos", call.Position } }, joRequest);
            return new JsonObject();
        }

        /// <summary>
        /// Stops the phone's playing once what it plays has played through (unless paused or stopped before), and says so.
        /// </summary>
        private void StopWhenPlayed(Session session, VoiceCall call)
        {
            int nLeftMS = call.Duration - call.At(NowMS);
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(Math.Max(0, nLeftMS));
                lock (m_sync)
                {
                    VoiceCall current;
                    if (m_vmCalls.TryGetValue(session.Id, out current) && current == call && call.At(NowMS) >= call.Duration)
                    {
                        m_vmCalls.Remove(session.Id);
                        QueueEvent(new JsonObject { { "topic", "vm" }, { "message", "play-stop-evt" } }, new JsonObject());
                    }
                }
            });
        }
        #endregion

        #region Sending
        /// <summary>
        /// Delivers a new message, of a recording and (forwarding) the message it names, to each address of the list
        /// (an item may hold several, split by ';') that has a mailbox with room.
        /// </summary>
        private JsonObject SendMessage(Session session, JsonObject joRequest)
        {
            return OnMailbox(session, joRequest, sender =>
            {
                JsonObject joOriginal = null;
                if (joRequest["msg-id"] is string)
                {
                    joOriginal = ((JsonArray)UserMailbox(session)["accessible-mailboxes"]).Cast<string>()
                        .Select(s => FindMessage(FindMailbox(s), (string)joRequest["msg-id"])).FirstOrDefault(jo => jo != null);
                    if (joOriginal == null)
                    {
                        return Refusal(MessageNotFound);
                    }
                }
                bool bIncludeOriginal = joOriginal != null && true.Equals(joRequest["inc-orig"]);
                if (bIncludeOriginal && (Int(joOriginal["msg-flags"]) & Private) != 0)
                {
                    return Refusal(PrivateForward);
                }
                JsonObject joRecording = Recording(session, joRequest["rec-id"] as string);
                if (joRecording == null && !bIncludeOriginal)
                {
                    return Refusal(MissingFile);
                }

                JsonArray jaFull = new JsonArray();
                JsonArray jaNoMailbox = new JsonArray();
                List<JsonObject> listMailboxes = new List<JsonObject>();
                foreach (string sAddress in ((JsonArray)joRequest["addr-list"]).Cast<string>().SelectMany(s => s.Split(';')).Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    JsonObject joMailbox = FindMailbox(sAddress);
                    if (joMailbox == null)
                    {
                        jaNoMailbox.Add(sAddress);
                    }
                    else if (true.Equals(joMailbox["mbox-full"]))
                    {
                        jaFull.Add(sAddress);
                    }
                    else
                    {
                        listMailboxes.Add(joMailbox);
                    }
                }

                JsonArray jaSenders = new JsonArray { Party(sender) };
                if (bIncludeOriginal)
                {
                    jaSenders.AddRange((JsonArray)joOriginal["senders-list"]);
                }
                JsonArray jaRecipients = new JsonArray(listMailboxes.Select(Party));
                foreach (JsonObject joMailbox in listMailboxes)
                {
                    JsonObject joMessage = new JsonObject
                    {
                        { "msg-id", Guid.NewGuid().ToString("N") }, { "mbox-id", joMailbox["mbox-id"] }, { "vm-folder", NewFolder },
                        { "msg-flags", Int(joRequest["msg-flags"]) & ~Heard }, { "send-props", joRequest["send-props"] },
                        { "subject", joRequest["subject"] ?? (joOriginal == null ? string.Empty : joOriginal["subject"]) },
                        { "rcvd-timestamp", NowMS },
                        { "dur-msec", (joRecording == null ? 0 : Int(joRecording["dur-msec"])) + (bIncludeOriginal ? Int(joOriginal["dur-msec"]) : 0) },
                        { "call-id", string.Empty },
                        { "sender-name", sender["name"] }, { "sender-number", sender["mbox-id"] }, { "sender-canonical", sender["number-canonical"] },
                        { "sender-has-mbox", true }, { "recipients-list", jaRecipients }, { "senders-list", jaSenders },
                    };
                    ((JsonArray)joMailbox["messages"]).Add(joMessage);
                    QueueEvent(new JsonObject { { "topic", "vm" }, { "message", "msg-added-evt" }, { "vm-messages", Table(new JsonArray { joMessage }) } }, joRequest);
                }
                return new JsonObject { { "response", listMailboxes.Count == 0 ? SendFailed : 0 }, { "full-mbox-list", jaFull }, { "no-mbox-list", jaNoMailbox } };
            });
        }

        private static JsonObject Party(JsonObject joMailbox)
        {
            return new JsonObject { { "name", joMailbox["name"] }, { "number", joMailbox["mbox-id"] }, { "number-canonical", joMailbox["number-canonical"] }, { "has-mbox", true } };
        }
        #endregion

        #region Files
        /// <summary>
        /// Makes a location to download the given file from, or (with none) to upload one to.
        /// </summary>
        private string NewFile(Session session, object oName, byte[] abFile)
        {
            string sLocation = FileLocation(session.Id, oName + "-" + Guid.NewGuid().ToString("N"));
            m_vmFiles[sLocation] = abFile;
            return sLocation;
        }

        private string FileLocation(string sSessionId, string sFileId)
        {
            return string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}{2}?SessionId={3}&id={4}", m_sHost, CASPort, VoiceFilePath, sSessionId, sFileId);
        }

        /// <summary>
        /// Gives a live session the file at a download location (GET), or takes the file for an upload location (POST).
        /// </summary>
        private void ServeVoiceFile(HttpListenerContext context)
        {
            try
            {
                byte[] abBody;
                using (MemoryStream body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    abBody = body.ToArray();
                }
                string sLocation = FileLocation(context.Request.QueryString["SessionId"], context.Request.QueryString["id"]);
                byte[] abReply = null;
                lock (m_sync)
                {
                    if (m_sessions.ContainsKey(context.Request.QueryString["SessionId"] ?? string.Empty) && m_vmFiles.TryGetValue(sLocation, out abReply))
                    {
                        if (context.Request.HttpMethod == "POST")
                        {
                            m_vmFiles[sLocation] = UploadedFile(abBody, context.Request.ContentType);
                            abReply = new byte[0];
                        }
                    }
                }
                context.Response.StatusCode = abReply == null ? 404 : 200;
                context.Response.ContentType = "audio/wav";
                abReply = abReply ?? new byte[0];
                context.Response.ContentLength64 = abReply.Length;
                context.Response.OutputStream.Write(abReply, 0, abReply.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        /// <summary>
        /// The file a request's body carries: the first part of a multipart form (as WebClient.UploadFile sends it), else the body.
        /// </summary>
        private static byte[] UploadedFile(byte[] abBody, string sContentType)
        {
            int nBoundary = (sContentType ?? string.Empty).IndexOf("boundary=", StringComparison.Ordinal);
            if (nBoundary < 0)
            {
                return abBody;
            }
            // Bytes read as Latin-1 keep their places in the text.
            string sBody = Encoding.GetEncoding("iso-8859-1").GetString(abBody);
            int nStart = sBody.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
            int nEnd = sBody.IndexOf("\r\n--" + sContentType.Substring(nBoundary + 9).Trim('"'), nStart, StringComparison.Ordinal);
            byte[] abFile = new byte[(nEnd < 0 ? abBody.Length : nEnd) - nStart];
            Array.Copy(abBody, nStart, abFile, 0, abFile.Length);
            return abFile;
        }

        /// <summary>
        /// A WAV file of silence (8 kHz, 8-bit mono PCM) as long as given.
        /// </summary>
        private static byte[] Silence(int nMS)
        {
            int nLength = nMS * 8;
            MemoryStream wav = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(wav))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + nLength);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                foreach (int n in new[] { 16, 0x00010001, 8000, 8000, 0x00080001 })
                {
                    writer.Write(n);
                }
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(nLength);
                writer.Write(Enumerable.Repeat((byte)0x80, nLength).ToArray());
            }
            return wav.ToArray();
        }

        /// <summary>
        /// How long a WAV file's samples last, in milliseconds; -1 if it is not a WAV file.
        /// </summary>
        private static int WavDuration(byte[] abWav)
        {
            int nBytesPerSecond = 0;
            int nSize = 0;
            for (int i = 12; abWav.Length >= 12 && Encoding.ASCII.GetString(abWav, 0, 4) == "RIFF" && i + 8 <= abWav.Length && nSize >= 0; i += 8 + nSize + (nSize & 1))
            {
                string sChunk = Encoding.ASCII.GetString(abWav, i, 4);
                nSize = BitConverter.ToInt32(abWav, i + 4);
                if (sChunk == "fmt " && i + 20 <= abWav.Length)
                {
                    nBytesPerSecond = BitConverter.ToInt32(abWav, i + 16);
                }
                if (sChunk == "data" && nBytesPerSecond > 0)
                {
                    return (int)(nSize * 1000L / nBytesPerSecond);
                }
            }
            return -1;
        }
        #endregion
    }
}
