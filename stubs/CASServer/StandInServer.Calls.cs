// Stand-in for the CAS server's telephony service ("tel") and its bridged call appearances ("bca-mon"), which
// command the phones: it keeps the data's extensions as phones, with their calls, in memory; carries out call
// control between them (a number outside the extensions is answered by the outside world at once); tells each
// change of a call to the sessions of its extension's user and of those who monitor that extension, and to the
// users who monitor a bridged call appearance; and completes each request a moment after answering it, as the
// phone system does. A video call is a call whose caller's leg holds an offer (an SDP), which the called party
// gets as an event; answering or accepting with an SDP connects both with video; a rejection or the end of video
// goes back to audio.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jayrock.Json;

namespace CASServer
{
    /// <summary>
    /// The "calls" section holds the "phones" (extension, user's name, "ccoid", "phone-type", "description",
    /// the device "actions" its user may take, "max-calls"), the "trunkAccessCodes" (the first is the default),
    /// the "bcas" (a bridged call appearance: "bca-id", "label", its extension "ext", "position" and the extensions
    /// that monitor it), the soft phone's parameters ("softPhone") and the video quality of service ("videoQos").
    /// A call is a set of legs: one per phone it is on (a bridged call appearance counts as a phone) and one per
    /// outside number. A request that names a call the user has not is answered at once with an error; any other
    /// request to act on a call or a phone is taken (its answer carries the request's number) and completed a moment
    /// later by a "tel-completion-evt" that carries the error, if any (0). What may be done to a call is what its
    /// "actions" say; what a user may do besides is what the device "actions" of the user's phone allow.
    /// A leg keeps its video SDP and the video device caps its phone set; a leg's call data carry the other party's caps.
    /// </summary>
    public sealed partial class StandInServer
    {
        // The phone system's codes for refused requests (the client's TapiError).
        private const int TelInvalidAddress = unchecked((int)0x80000010);
        private const int TelInvalidCallState = unchecked((int)0x8000001C);
        private const int TelOperationUnavailable = unchecked((int)0xC0000002);

        // How long the phone system takes to complete a request.
        private const int TelCompletionDelayMS = 500;

        /// <summary>
        /// What a leg does in its call.
        /// </summary>
        private enum TelMode { Ringing, Talking, Holding, HoldingForTransfer, HoldingForConference, Parked }

        /// <summary>
        /// The server's call states, call actions, call flags and device actions (CallState, CallAction,
        /// CallFlags, DeviceAction, BCAActions) that the stand-in uses.
        /// </summary>
        private static class Tel
        {
            public const int Offering = 1, Ringback = 5, Connected = 10, OnHold = 12, OnHoldPendXfer = 13, OnHoldPendConf = 14,
                Parked = 15, Conferenced = 16, ConnectedFarHold = 19;

            public const ulong Answer = 0x1, Transfer = 0x2, Conference = 0x10, Park = 0x20, Hold = 0x40, HangUp = 0x80,
                EditNote = 0x100, Props = 0x200, SendDigits = 0x400, AccountCode = 0x8000, Mute = 0x20000, Unmute = 0x40000,
                Record = 0x80000, StopRecord = 0x100000, DropConfParty = 0x1000000, Video = 0x4000;

            public const ulong Muted = 0x40, BCACallProper = 0x200, BeingRecorded = 0x4000, IsRecordable = 0x20000,
                Inbound = 0x100000, Outbound = 0x200000, External = 0x400000, HasBeenTransferred = 0x2000000,
                PickedUnparkedFromBCA = 0x4000000, ExtensionMonitorable = 0x800000000, VideoHandshakeComplete = 0x1000000000;

            public const int Pickup = 0x1, RecordOthers = 0x80, AssignHome = 0x100, AssignLastExternal = 0x200,
                AssignAnyExternal = 0x400, CallNotes = 0x2000, AssignSoftPhone = 0x10000, RecordSelf = 0x40000;

            public const int BCARetrieve = 0x1, BCASetCallNote = 0x2, BCAReadCallNote = 0x4;

            // Phone assignments, phone states and audio paths (PhoneAssignment, EvrotroPhoneState, PhoneAudioPath).
            public const int PrimaryPhone = 1, SoftPhone = 2, ExternalPhone = 3;
            public const int OnHook = 0, Ringing = 1, Established = 7, RingBack = 11;
            public const int Handset = 1;
            public const int SoftPhoneType = 4;
        }

        private sealed class TelCall
        {
            public readonly List<TelLeg> Legs = new List<TelLeg>();
            public string CallerNum = string.Empty, CallerName = string.Empty, CalledNum = string.Empty, CalledName = string.Empty;
            public string Note = string.Empty;
            public string RecordedBy;
            public bool Transferred;
        }

        private sealed class TelLeg
        {
            public string Id;
            public string Ext;              // the phone it is on; null for an outside number
            public string Number;           // the outside number
            public TelCall Call;
            public TelMode Mode;
            public int PartyId;
            public long Connected, Held;
            public bool Inbound, Muted, FromBCA;
            public string From = string.Empty;          // picked up or unparked from
            public TelLeg Consult;          // while the leg waits on hold for this consultation to be transferred or conferenced
            public JsonObject AccountCode;
            public string VideoSdp, VideoCaps;  // the leg's video session and its phone's video device caps
            public bool VideoOffered, Video;    // it offers video to the other party; it talks with video
        }

        /// <summary>
        /// A phone and what the server keeps of it: where it is assigned and the calls it missed.
        /// </summary>
        private sealed class TelPhone
        {
            public JsonObject Data;
            public string Ext;
            public int Assignment = Tel.PrimaryPhone;
            public string Description, Label = string.Empty;
            public int Field;
            public int PhoneType;
            public string LastExternal = string.Empty;
            public int MissedCalls;
            public string SentStatus;
        }

        private readonly Dictionary<string, TelLeg> m_telLegs = new Dictionary<string, TelLeg>();
        private Dictionary<string, TelPhone> m_telPhones;
        private int m_nTelResponse;
        private int m_nTelParty;
        // What a request changed: the calls and the phones whose sessions are to hear of it.
        private readonly HashSet<TelCall> m_telChangedCalls = new HashSet<TelCall>();
        private readonly HashSet<string> m_telChangedPhones = new HashSet<string>();

        partial void AddCallHandlers()
        {
            m_handlers["tel.get-ext-props"] = (session, request) => TelDeviceJson(TelPhoneOf(session));

            m_handlers["tel.get-calls"] = (session, request) =>
            {
                string sExt = Text(request, "ext") == string.Empty ? TelExt(session) : Text(request, "ext");
                return new JsonObject { { "calls", new JsonArray(TelLegsAt(sExt).Select(TelCallJson)) } };
            };

            m_handlers["tel.get-soft-phone-params"] = (session, request) => (JsonObject)TelData["softPhone"];

            m_handlers["tel.get-video-params"] = (session, request) => new JsonObject { { "qos", TelData["videoQos"] } };

            m_handlers["tel.make-call"] = (session, request) => TelTake(session, request, () =>
            {
                TelLeg leg = TelDial(TelExt(session), Text(request, "dest"), Text(request, "name-hint"));
                if (leg == null)
                {
                    return TelInvalidAddress;
                }
                TelHoldOthers(leg);
                return 0;
            });

            m_handlers["tel.make-video-call"] = (session, request) => TelTake(session, request, () =>
            {
                TelLeg leg = TelDial(TelExt(session), Text(request, "dest"), Text(request, "name-hint"));
                if (leg == null)
                {
                    return TelInvalidAddress;
                }
                TelHoldOthers(leg);
                TelOfferVideo(leg, Text(request, "video-sdp"), true);
                return 0;
            });

            m_handlers["tel.answer"] = (session, request) => TelOnLeg(session, request, Tel.Answer, leg =>
            {
                TelHoldOthers(leg);
                leg.Mode = TelMode.Talking;
                leg.Connected = leg.Connected == 0 ? NowMS : leg.Connected;
                leg.Held = 0;
                // A video call answered with an SDP talks with video; answered without, with audio only.
                TelLeg caller = TelOther(leg);
                if (caller != null && caller.VideoOffered)
                {
                    if (Text(request, "video-sdp") == string.Empty)
                    {
                        caller.VideoOffered = false;
                    }
                    else
                    {
                        TelConnectVideo(leg, caller, Text(request, "video-sdp"));
                    }
                }
                return 0;
            });

            m_handlers["tel.request-video"] = (session, request) => TelOnLeg(session, request, Tel.Video, leg =>
            {
                if (TelOther(leg)?.Ext == null)
                {
                    return TelOperationUnavailable;
                }
                TelOfferVideo(leg, Text(request, "video-sdp"), false);
                return 0;
            });

            m_handlers["tel.accept-video"] = (session, request) => TelOnLeg(session, request, Tel.Video, leg =>
            {
                TelLeg other = TelOther(leg);
                if (other == null || !other.VideoOffered)
                {
                    return TelInvalidCallState;
                }
                TelConnectVideo(leg, other, Text(request, "video-sdp"));
                return 0;
            });

            m_handlers["tel.reject-video"] = (session, request) => TelOnLeg(session, request, Tel.Video, leg =>
            {
                TelLeg other = TelOther(leg);
                if (other == null || !other.VideoOffered)
                {
                    return TelInvalidCallState;
                }
                other.VideoOffered = false;
                other.VideoSdp = other.Video ? other.VideoSdp : null;
                TelSendVideo(other, "video-rejected-evt", null, null);
                return 0;
            });

            m_handlers["tel.terminated-video"] = (session, request) => TelOnLeg(session, request, Tel.Video, leg =>
            {
                if (!leg.Video)
                {
                    return TelInvalidCallState;
                }
                TelLeg other = TelOther(leg);
                foreach (TelLeg videoLeg in new[] { leg, other }.Where(l => l != null))
                {
                    videoLeg.Video = videoLeg.VideoOffered = false;
                    videoLeg.VideoSdp = null;
                }
                TelSendVideo(other, "video-terminated-evt", null, null);
                return 0;
            });

            m_handlers["tel.set-video-device-caps"] = (session, request) => TelOnLeg(session, request, Tel.Props, leg =>
            {
                leg.VideoCaps = Text(request, "video-device-caps");
                return 0;
            });

            m_handlers["tel.drop"] = (session, request) => TelOnLeg(session, request, Tel.HangUp, leg =>
            {
                TelEnd(leg);
                return 0;
            });

            m_handlers["tel.hold"] = (session, request) => TelOnLeg(session, request, Tel.Hold, leg =>
            {
                leg.Mode = TelMode.Holding;
                leg.Held = NowMS;
                return 0;
            });

            m_handlers["tel.transfer"] = (session, request) => TelOnLeg(session, request, Tel.Transfer, leg =>
                true.Equals(request["blind"]) ? TelMove(leg, Text(request, "dest"), true) : TelConsult(leg, Text(request, "dest"), TelMode.HoldingForTransfer, Text(request, "video-sdp")));

            m_handlers["tel.conference"] = (session, request) => TelOnLeg(session, request, Tel.Conference, leg =>
                true.Equals(request["blind"]) ? TelMove(leg, Text(request, "dest"), false) : TelConsult(leg, Text(request, "dest"), TelMode.HoldingForConference, string.Empty));

            m_handlers["tel.complete-conf-transfer"] = (session, request) => TelTake(session, request, () =>
            {
                TelLeg leg = m_telLegs.Values.FirstOrDefault(l => l.Ext == TelExt(session) && l.Consult != null);
                return leg == null ? TelInvalidCallState : TelComplete(leg, true.Equals(request["complete"]));
            });

            m_handlers["tel.park"] = (session, request) => TelOnLeg(session, request, Tel.Park, leg =>
            {
                if (!TelPhones.ContainsKey(Text(request, "dest")))
                {
                    return TelInvalidAddress;
                }
                TelLeg parked = TelAddLeg(leg.Call, Text(request, "dest"), null, TelMode.Parked);
                parked.From = leg.Ext;
                parked.Inbound = leg.Inbound;
                parked.Held = NowMS;
                TelEnd(leg);
                return 0;
            });

            m_handlers["tel.unpark"] = (session, request) => TelTake(session, request, () => TelTakeOver(session, Text(request, "dest"), TelMode.Parked));

            m_handlers["tel.pickup"] = (session, request) => TelTake(session, request, () =>
                (TelDeviceActions(TelExt(session)) & Tel.Pickup) == 0 ? TelOperationUnavailable : TelTakeOver(session, Text(request, "dest"), TelMode.Ringing));

            m_handlers["tel.record"] = (session, request) => TelOnLeg(session, request, Tel.Record, leg =>
            {
                int nNeeded = leg.Ext == TelExt(session) ? Tel.RecordSelf : Tel.RecordOthers;
                if ((TelDeviceActions(TelExt(session)) & nNeeded) == 0)
                {
                    return TelOperationUnavailable;
                }
                leg.Call.RecordedBy = TelExt(session);
                return 0;
            });

            m_handlers["tel.stop-record"] = (session, request) => TelOnLeg(session, request, Tel.StopRecord, leg =>
            {
                leg.Call.RecordedBy = null;
                return 0;
            });

            m_handlers["tel.mute-call"] = (session, request) => TelOnLeg(session, request, Tel.Mute, leg =>
            {
                leg.Muted = true;
                return 0;
            });

            m_handlers["tel.unmute-call"] = (session, request) => TelOnLeg(session, request, Tel.Unmute, leg =>
            {
                leg.Muted = false;
                return 0;
            });

            m_handlers["tel.send-digits"] = (session, request) => TelOnLeg(session, request, Tel.SendDigits, leg =>
                Text(request, "digits").All(c => char.IsDigit(c) || c == '*' || c == '#') ? 0 : TelInvalidAddress);

            m_handlers["tel.set-acct-code"] = (session, request) => TelOnLeg(session, request, Tel.AccountCode, leg => TelSetAccountCode(leg, Text(request, "code")));

            m_handlers["tel.set-call-note"] = (session, request) => TelOnLeg(session, request, Tel.EditNote, leg => TelNote(session, leg.Call, Text(request, "note")));

            m_handlers["tel.assign-home"] = (session, request) => TelTake(session, request, () =>
                TelAssign(TelPhoneOf(session), Tel.AssignHome, Tel.PrimaryPhone, (string)TelPhoneOf(session).Data["description"], string.Empty, 0));

            m_handlers["tel.assign-external"] = (session, request) => TelTake(session, request, () =>
            {
                TelPhone phone = TelPhoneOf(session);
                string sNumber = Text(request, "external-number");
                if (!TelIsOutside(sNumber))
                {
                    return TelInvalidAddress;
                }
                int nNeeded = sNumber == phone.LastExternal ? Tel.AssignLastExternal : Tel.AssignAnyExternal;
                return TelAssign(phone, nNeeded, Tel.ExternalPhone, sNumber, Text(request, "field-label"), Int(request["field-label-type"]));
            });

            m_handlers["tel.assign-soft-phone"] = (session, request) => TelTake(session, request, () =>
                TelAssign(TelPhoneOf(session), Tel.AssignSoftPhone, Tel.SoftPhone, Text(request, "soft-phone-id"), string.Empty, 0));

            m_handlers["bca-mon.get-monitored-bcas"] = (session, request) =>
                new JsonObject { { "bca-items", Table(new JsonArray(TelBCAsOf(session).Select(TelBCAJson))) } };

            m_handlers["bca-mon.retrieve-call"] = (session, request) => TelTake(session, request, () =>
            {
                JsonObject bca = TelBCAsOf(session).FirstOrDefault(jo => Int(jo["bca-id"]) == Int(request["bca-id"]));
                return bca == null ? TelOperationUnavailable : TelTakeOver(session, (string)bca["ext"], TelMode.Ringing);
            });

            m_handlers["bca-mon.set-call-note"] = (session, request) => TelOnBCACall(session, request, call => call.Note = Text(request, "note"));
        }

        #region Phones
        private JsonObject TelData => (JsonObject)m_data["calls"];

        private Dictionary<string, TelPhone> TelPhones
        {
            get
            {
                if (m_telPhones == null)
                {
                    m_telPhones = new Dictionary<string, TelPhone>();
                    foreach (JsonObject jo in (JsonArray)TelData["phones"])
                    {
                        m_telPhones[(string)jo["ext"]] = new TelPhone
                        {
                            Data = jo, Ext = (string)jo["ext"], Description = (string)jo["description"], PhoneType = Int(jo["phone-type"]),
                        };
                    }
                }
                return m_telPhones;
            }
        }

        private static string TelExt(Session session) => (string)session.User["user-dn"];

        private TelPhone TelPhoneOf(Session session) => TelPhones[TelExt(session)];

        private int TelDeviceActions(string sExt) => TelPhones.ContainsKey(sExt) ? Int(TelPhones[sExt].Data["actions"]) : 0;

        private IEnumerable<JsonObject> TelBCAs => ((JsonArray)TelData["bcas"]).Cast<JsonObject>();

        private JsonObject TelBCAAt(string sExt) => TelBCAs.FirstOrDefault(jo => (string)jo["ext"] == sExt);

        private IEnumerable<JsonObject> TelBCAsOf(Session session) =>
            TelBCAs.Where(jo => ((JsonArray)jo["monitors"]).Contains(TelExt(session)));

        /// <summary>
        /// The name the phone system gives a number: its phone's user or its bridged call appearance's label.
        /// </summary>
        private string TelName(string sNumber)
        {
            TelPhone phone;
            JsonObject bca = TelBCAAt(sNumber);
            return TelPhones.TryGetValue(sNumber, out phone) ? (string)phone.Data["name"] : bca != null ? (string)bca["label"] : string.Empty;
        }

        private bool TelIsPhone(string sNumber) => TelPhones.ContainsKey(sNumber) || TelBCAAt(sNumber) != null;

        /// <summary>
        /// A number outside the extensions: an international number, or one of at least seven digits.
        /// </summary>
        private static bool TelIsOutside(string sNumber) =>
            sNumber.Length > 0 && sNumber.All(c => char.IsDigit(c) || c == '+' && sNumber.IndexOf(c) == 0) && (sNumber[0] == '+' || sNumber.Length >= 7);

        private int TelAssign(TelPhone phone, int nNeeded, int nAssignment, string sDescription, string sLabel, int nField)
        {
            if ((Int(phone.Data["actions"]) & nNeeded) == 0)
            {
                return TelOperationUnavailable;
            }
            phone.Assignment = nAssignment;
            phone.Description = sDescription;
            phone.Label = sLabel;
            phone.Field = nField;
            phone.PhoneType = nAssignment == Tel.SoftPhone ? Tel.SoftPhoneType : Int(phone.Data["phone-type"]);
            if (nAssignment == Tel.ExternalPhone)
            {
                phone.LastExternal = sDescription;
            }
            JsonObject joEvent = TelDeviceJson(phone);
            joEvent.Put("topic", "tel");
            joEvent.Put("message", "device-change-evt");
            TelSend(phone.Ext, "device", joEvent, null);
            return 0;
        }

        /// <summary>
        /// The phone's properties, with where it is assigned, and its status.
        /// </summary>
        private JsonObject TelDeviceJson(TelPhone phone)
        {
            JsonArray jaCodes = (JsonArray)TelData["trunkAccessCodes"];
            JsonObject joProps = new JsonObject
            {
                { "ccoid", phone.Data["ccoid"] }, { "ext", phone.Ext }, { "online", true }, { "phone-type", phone.PhoneType },
                { "phone-assignment", phone.Assignment }, { "phone-assignment-descr", phone.Description },
                { "phone-assignment-label", phone.Label }, { "phone-assignment-field", phone.Field },
                { "default-audio-path", 0 }, { "handsfree-mode", false },
                { "max-calls", phone.Data["max-calls"] }, { "max-calls-upper-limit", phone.Data["max-calls"] },
                { "actions", phone.Data["actions"] },
                { "default-trunk-access-code", jaCodes[0] }, { "available-trunk-access-codes", jaCodes },
            };
            return new JsonObject { { "ext-props", joProps }, { "ext-status", TelStatusJson(phone) } };
        }

        /// <summary>
        /// The phone's state as its calls make it, and the unheard messages of its user's mailbox.
        /// </summary>
        private JsonObject TelStatusJson(TelPhone phone)
        {
            List<int> states = TelLegsAt(phone.Ext).Select(TelStateOf).ToList();
            bool bTalking = states.Any(n => n == Tel.Connected || n == Tel.Conferenced || n == Tel.ConnectedFarHold);
            int nState = bTalking ? Tel.Established : states.Contains(Tel.Ringback) ? Tel.RingBack : states.Contains(Tel.Offering) ? Tel.Ringing : Tel.OnHook;
            JsonObject mailbox = FindMailbox(phone.Ext);
            int nUnheard = mailbox == null ? 0 : ((JsonArray)mailbox["messages"]).Cast<JsonObject>()
                .Count(jo => (Int(jo["msg-flags"]) & Heard) == 0 && Int(jo["vm-folder"]) != DeletedFolder);
            return new JsonObject
            {
                { "audio-path", bTalking || states.Contains(Tel.Ringback) ? Tel.Handset : 0 }, { "can-place-call", true },
                { "can-send-digits", bTalking }, { "can-mute-phone", false }, { "can-unmute-phone", false }, { "muted", false },
                { "state-detail", nState }, { "missed-calls", phone.MissedCalls }, { "unheard-msgs", nUnheard },
            };
        }
        #endregion

        #region Calls
        private IEnumerable<TelLeg> TelLegsAt(string sExt) => m_telLegs.Values.Where(l => l.Ext == sExt);

        private TelLeg TelAddLeg(TelCall call, string sExt, string sNumber, TelMode eMode)
        {
            TelLeg leg = new TelLeg { Id = Guid.NewGuid().ToString(), Ext = sExt, Number = sNumber, Call = call, Mode = eMode, PartyId = ++m_nTelParty };
            if (eMode == TelMode.Talking)
            {
                leg.Connected = NowMS;
            }
            call.Legs.Add(leg);
            if (sExt != null)
            {
                m_telLegs[leg.Id] = leg;
                JsonObject bca = TelBCAAt(sExt);
                if (eMode == TelMode.Ringing && bca != null)
                {
                    TelSendBCA(bca, new JsonObject { { "topic", "bca-mon" }, { "message", "bca-position-alert-evt" }, { "bca-id", bca["bca-id"] } });
                }
            }
            m_telChangedCalls.Add(call);
            return leg;
        }

        /// <summary>
        /// Calls a number from a phone: a phone or a bridged call appearance rings, an outside number answers.
        /// Returns the caller's leg, or null if the number reaches nothing.
        /// </summary>
        private TelLeg TelDial(string sFrom, string sDest, string sNameHint)
        {
            if (!TelIsPhone(sDest) && !TelIsOutside(sDest))
            {
                return null;
            }
            TelCall call = new TelCall
            {
                CallerNum = sFrom, CallerName = TelName(sFrom), CalledNum = sDest, CalledName = sNameHint == string.Empty ? TelName(sDest) : sNameHint,
            };
            TelLeg leg = TelAddLeg(call, sFrom, null, TelMode.Talking);
            TelLeg callee = TelAddLeg(call, TelIsPhone(sDest) ? sDest : null, TelIsPhone(sDest) ? null : sDest, TelIsPhone(sDest) ? TelMode.Ringing : TelMode.Talking);
            callee.Inbound = true;
            leg.Connected = callee.Connected;
            return leg;
        }

        /// <summary>
        /// Puts on hold the calls a phone is talking on, but the given leg's.
        /// </summary>
        private void TelHoldOthers(TelLeg leg)
        {
            foreach (TelLeg other in TelLegsAt(leg.Ext).Where(l => l != leg && l.Mode == TelMode.Talking && TelStateOf(l) != Tel.Ringback).ToList())
            {
                other.Mode = TelMode.Holding;
                other.Held = NowMS;
                m_telChangedCalls.Add(other.Call);
            }
        }

        /// <summary>
        /// Takes a leg out of its call; the call ends when fewer than two parties are left in it (or only outside
        /// numbers, or only phones that ring). A phone that rang unanswered has missed the call.
        /// </summary>
        private void TelEnd(TelLeg leg)
        {
            TelCall call = leg.Call;
            TelRemove(leg);
            List<TelLeg> present = call.Legs.Where(l => l.Mode != TelMode.Ringing).ToList();
            int nRinging = call.Legs.Count - present.Count;
            if (present.Count == 0 || call.Legs.Count < 2 || nRinging == 0 && present.All(l => l.Ext == null))
            {
                foreach (TelLeg other in call.Legs.ToList())
                {
                    if (other.Mode == TelMode.Ringing && TelPhones.ContainsKey(other.Ext))
                    {
                        TelPhones[other.Ext].MissedCalls++;
                    }
                    TelRemove(other);
                }
            }
        }

        private void TelRemove(TelLeg leg)
        {
            leg.Call.Legs.Remove(leg);
            m_telChangedCalls.Add(leg.Call);
            if (leg.Ext == null)
            {
                return;
            }
            m_telLegs.Remove(leg.Id);
            m_telChangedPhones.Add(leg.Ext);
            TelSend(leg.Ext, "call.control", new JsonObject { { "topic", "tel" }, { "message", "call-end-evt" }, { "ext", leg.Ext }, { "call-id", leg.Id } }, null);
            foreach (TelLeg waiting in m_telLegs.Values.Where(l => l.Consult == leg))
            {
                waiting.Consult = null;
                waiting.Mode = TelMode.Holding;
                m_telChangedCalls.Add(waiting.Call);
            }
        }

        /// <summary>
        /// Moves a leg's place in its call to another number (a blind transfer), or adds the number to the call
        /// (a blind conference).
        /// </summary>
        private int TelMove(TelLeg leg, string sDest, bool bTransfer)
        {
            if (!TelIsPhone(sDest) && !TelIsOutside(sDest))
            {
                return TelInvalidAddress;
            }
            TelLeg added = TelAddLeg(leg.Call, TelIsPhone(sDest) ? sDest : null, TelIsPhone(sDest) ? null : sDest, TelIsPhone(sDest) ? TelMode.Ringing : TelMode.Talking);
            added.Inbound = true;
            if (bTransfer)
            {
                leg.Call.Transferred = true;
                TelEnd(leg);
            }
            return 0;
        }

        /// <summary>
        /// Holds a leg while its phone calls the number to consult before a transfer or conference (a video call,
        /// when an SDP is given).
        /// </summary>
        private int TelConsult(TelLeg leg, string sDest, TelMode eMode, string sVideoSdp)
        {
            TelLeg consult = TelDial(leg.Ext, sDest, string.Empty);
            if (consult == null)
            {
                return TelInvalidAddress;
            }
            if (sVideoSdp != string.Empty)
            {
                TelOfferVideo(consult, sVideoSdp, true);
            }
            leg.Mode = eMode;
            leg.Held = NowMS;
            leg.Consult = consult;
            return 0;
        }

        /// <summary>
        /// Completes the transfer or conference a leg waits for (its consultation's other parties join its call),
        /// or cancels it (the consultation ends, and the leg talks again).
        /// </summary>
        private int TelComplete(TelLeg leg, bool bComplete)
        {
            TelLeg consult = leg.Consult;
            bool bTransfer = leg.Mode == TelMode.HoldingForTransfer;
            leg.Consult = null;
            leg.Mode = TelMode.Talking;
            leg.Held = 0;
            if (bComplete)
            {
                foreach (TelLeg other in consult.Call.Legs.Where(l => l != consult).ToList())
                {
                    consult.Call.Legs.Remove(other);
                    other.Call = leg.Call;
                    leg.Call.Legs.Add(other);
                }
                leg.Call.Transferred |= bTransfer;
                // The parties joined have not set up video with each other: they talk with audio.
                leg.Call.Legs.ForEach(l => l.Video = false);
            }
            TelEnd(consult);
            if (bComplete && bTransfer)
            {
                TelEnd(leg);
            }
            m_telChangedCalls.Add(leg.Call);
            return 0;
        }

        /// <summary>
        /// Takes over to the session's phone the call that rings at (or is parked on) a number: a pickup, an unpark,
        /// a retrieval from a bridged call appearance.
        /// </summary>
        private int TelTakeOver(Session session, string sExt, TelMode eMode)
        {
            TelLeg leg = TelLegsAt(sExt).FirstOrDefault(l => l.Mode == eMode);
            if (leg == null)
            {
                return TelInvalidCallState;
            }
            TelLeg taken = TelAddLeg(leg.Call, TelExt(session), null, TelMode.Talking);
            taken.From = sExt;
            taken.FromBCA = TelBCAAt(sExt) != null;
            taken.Inbound = leg.Inbound;
            TelHoldOthers(taken);
            TelEnd(leg);
            return 0;
        }

        private int TelSetAccountCode(TelLeg leg, string sCode)
        {
            JsonObject code = ((JsonArray)Contacts["accountCodes"]).Cast<JsonObject>().FirstOrDefault(jo => Digits((string)jo["code"]) == Digits(sCode));
            // Account code flags and needs (AccountCodeFlags, AccountCodeNeeded): Valid 1, Invalid 2; RequiresCode 2, CodeSubmitted 4.
            leg.AccountCode = code == null
                ? new JsonObject { { "flags", 2 }, { "need", 2 }, { "code", sCode }, { "name", string.Empty } }
                : new JsonObject { { "flags", 1 }, { "need", 4 }, { "code", code["code"] }, { "name", code["name"] } };
            return 0;
        }

        private int TelNote(Session session, TelCall call, string sNote)
        {
            if ((TelDeviceActions(TelExt(session)) & Tel.CallNotes) == 0)
            {
                return TelOperationUnavailable;
            }
            call.Note = sNote;
            return 0;
        }

        /// <summary>
        /// A leg's call state: a leg in the conversation talks with the parties in it (more than one makes a
        /// conference, one holding makes a far hold) or hears ringback until someone is.
        /// </summary>
        private static int TelStateOf(TelLeg leg)
        {
            switch (leg.Mode)
            {
                case TelMode.Ringing: return Tel.Offering;
                case TelMode.Holding: return Tel.OnHold;
                case TelMode.HoldingForTransfer: return Tel.OnHoldPendXfer;
                case TelMode.HoldingForConference: return Tel.OnHoldPendConf;
                case TelMode.Parked: return Tel.Parked;
            }
            List<TelLeg> others = leg.Call.Legs.Where(l => l != leg && l.Mode != TelMode.Ringing).ToList();
            return others.Count == 0 ? Tel.Ringback : others.Count > 1 ? Tel.Conferenced : others[0].Mode == TelMode.Talking ? Tel.Connected : Tel.ConnectedFarHold;
        }

        private static ulong TelActions(TelLeg leg)
        {
            ulong nRecord = leg.Call.RecordedBy == null ? Tel.Record : Tel.StopRecord;
            ulong nMute = leg.Muted ? Tel.Unmute : Tel.Mute;
            switch (TelStateOf(leg))
            {
                case Tel.Offering: return Tel.Answer | Tel.HangUp | Tel.Transfer | Tel.EditNote | Tel.Props | Tel.Video;
                case Tel.Connected:
                case Tel.ConnectedFarHold:
                    return Tel.HangUp | Tel.Hold | Tel.Transfer | Tel.Conference | Tel.Park | Tel.SendDigits | Tel.EditNote | Tel.Props | Tel.AccountCode | nMute | nRecord | Tel.Video;
                case Tel.Conferenced: return Tel.HangUp | Tel.Hold | Tel.Conference | Tel.SendDigits | Tel.EditNote | Tel.Props | nMute | nRecord | Tel.DropConfParty;
                case Tel.OnHold: return Tel.Answer | Tel.HangUp | Tel.Transfer | Tel.Conference | Tel.Park | Tel.EditNote | Tel.Props;
                default: return Tel.HangUp | Tel.EditNote | Tel.Props;
            }
        }

        private static string TelPartyNum(TelLeg leg) => leg.Ext ?? leg.Number;

        /// <summary>
        /// The one other party of a leg's call; null in a conference.
        /// </summary>
        private static TelLeg TelOther(TelLeg leg)
        {
            List<TelLeg> others = leg.Call.Legs.Where(l => l != leg).ToList();
            return others.Count == 1 ? others[0] : null;
        }

        /// <summary>
        /// A leg offers video to the other party of its call, which gets the SDP as an event (incoming for a new call).
        /// </summary>
        private void TelOfferVideo(TelLeg leg, string sVideoSdp, bool bIncoming)
        {
            leg.VideoSdp = sVideoSdp;
            leg.VideoOffered = true;
            TelLeg other = TelOther(leg);
            if (other?.Ext != null)
            {
                TelSendVideo(other, "video-requested-evt", sVideoSdp, bIncoming);
            }
        }

        /// <summary>
        /// A leg takes the video another offered, with its own SDP: both talk with video, and the offerer gets the SDP.
        /// </summary>
        private void TelConnectVideo(TelLeg leg, TelLeg offerer, string sVideoSdp)
        {
            leg.VideoSdp = sVideoSdp;
            offerer.VideoOffered = false;
            leg.Video = offerer.Video = true;
            m_telChangedCalls.Add(leg.Call);
            TelSendVideo(offerer, "video-accepted-evt", sVideoSdp, null);
        }

        private JsonObject TelCallJson(TelLeg leg)
        {
            TelCall call = leg.Call;
            // The parties it talks with (or, while they ring, those it calls).
            List<TelLeg> others = call.Legs.Where(l => l != leg && l.Mode != TelMode.Ringing).ToList();
            if (others.Count == 0)
            {
                others = call.Legs.Where(l => l != leg).ToList();
            }
            ulong nFlags = Tel.IsRecordable | Tel.ExtensionMonitorable | (leg.Inbound ? Tel.Inbound : Tel.Outbound);
            nFlags |= call.Legs.Any(l => l.Ext == null) ? Tel.External : 0;
            nFlags |= leg.Muted ? Tel.Muted : 0;
            nFlags |= call.RecordedBy != null ? Tel.BeingRecorded : 0;
            nFlags |= call.Transferred ? Tel.HasBeenTransferred : 0;
            nFlags |= leg.FromBCA ? Tel.PickedUnparkedFromBCA : 0;
            nFlags |= TelBCAAt(leg.Ext) != null ? Tel.BCACallProper : 0;
            nFlags |= leg.Video && TelOther(leg)?.Video == true ? Tel.VideoHandshakeComplete : 0;

            JsonObject joState = new JsonObject { { "state", TelStateOf(leg) } };
            if (leg.Connected != 0 && leg.Mode != TelMode.Ringing)
            {
                joState.Put("timestamp-connect", leg.Connected);
            }
            if (leg.Held != 0)
            {
                joState.Put("timestamp-hold", leg.Held);
            }

            JsonObject joInfo = new JsonObject
            {
                { "caller-num", call.CallerNum }, { "caller-name", call.CallerName }, { "called-num", call.CalledNum }, { "called-name", call.CalledName },
                { "note", call.Note }, { "flags", nFlags }, { "recorded-by", call.RecordedBy ?? string.Empty }, { "picked-or-unparked-from", leg.From },
            };
            if (others.Count == 1)
            {
                joInfo.Put("conn-num", TelPartyNum(others[0]));
                joInfo.Put("conn-name", TelName(TelPartyNum(others[0])));
                if (others[0].VideoCaps != null)
                {
                    joInfo.Put("video-number", TelPartyNum(others[0]));
                    joInfo.Put("video-device-caps", others[0].VideoCaps);
                }
            }
            else if (others.Count > 1)
            {
                joInfo.Put("conf", Table(new JsonArray(new[] { leg }.Concat(others).Select(l => new JsonObject
                {
                    { "self", l == leg }, { "num", TelPartyNum(l) }, { "name", TelName(TelPartyNum(l)) }, { "party-id", l.PartyId },
                }))));
            }
            if (leg.AccountCode != null)
            {
                joInfo.Put("acct-code", leg.AccountCode);
            }
            return new JsonObject
            {
                { "call-id", leg.Id }, { "ext", leg.Ext }, { "ccoid", TelPhones.ContainsKey(leg.Ext) ? TelPhones[leg.Ext].Data["ccoid"] : 0 },
                { "actions", TelActions(leg) }, { "state", joState }, { "info", joInfo },
            };
        }
        #endregion

        #region Requests and events
        /// <summary>
        /// Takes a request that names a call of the session's phone (or, for what may be done to another's calls, of
        /// the extension it names) and the call's actions allow: carries it out and completes it.
        /// </summary>
        private JsonObject TelOnLeg(Session session, JsonObject request, ulong nAction, Func<TelLeg, int> work)
        {
            TelLeg leg;
            bool bOthers = nAction == Tel.Record || nAction == Tel.StopRecord || nAction == Tel.EditNote;
            if (!m_telLegs.TryGetValue(Text(request, "call-id"), out leg) || leg.Ext != TelExt(session) && !(bOthers && leg.Ext == Text(request, "ext")))
            {
                return Refusal(TelInvalidCallState);
            }
            return TelTake(session, request, () =>
            {
                if ((TelActions(leg) & nAction) == 0)
                {
                    return TelInvalidCallState;
                }
                m_telChangedCalls.Add(leg.Call);
                return work(leg);
            });
        }

        /// <summary>
        /// Answers a request with its number, carries it out, tells the sessions what changed, and completes it a
        /// moment later with the error the work returned.
        /// </summary>
        private JsonObject TelTake(Session session, JsonObject request, Func<int> work)
        {
            int nResponse = ++m_nTelResponse;
            int nError = work();
            TelFlush();
            JsonObject joCompletion = new JsonObject { { "topic", "tel" }, { "message", "tel-completion-evt" }, { "response", nResponse }, { "error", nError } };
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(TelCompletionDelayMS);
                lock (m_sync)
                {
                    TelSend(TelExt(session), "call.control", joCompletion, session);
                }
            });
            return new JsonObject { { "response", nResponse } };
        }

        /// <summary>
        /// Tells the sessions of the calls and phones that changed how they are now, and the watchers of the phones' presence.
        /// </summary>
        private void TelFlush()
        {
            foreach (TelCall call in m_telChangedCalls)
            {
                foreach (TelLeg leg in call.Legs.Where(l => l.Ext != null))
                {
                    if (leg.Connected == 0 && leg.Mode == TelMode.Talking && TelStateOf(leg) != Tel.Ringback)
                    {
                        leg.Connected = NowMS;
                    }
                    TelSend(leg.Ext, "call.control", new JsonObject { { "topic", "tel" }, { "message", "call-changed-evt" }, { "call", TelCallJson(leg) } }, null);
                    m_telChangedPhones.Add(leg.Ext);
                }
            }
            foreach (string sExt in m_telChangedPhones)
            {
                UpdatePresence(sExt);
                TelPhone phone;
                JsonObject bca = TelBCAAt(sExt);
                if (TelPhones.TryGetValue(sExt, out phone) && TelStatusJson(phone).ToString() != phone.SentStatus)
                {
                    phone.SentStatus = TelStatusJson(phone).ToString();
                    TelSend(sExt, "device", new JsonObject { { "topic", "tel" }, { "message", "device-change-evt" }, { "ext-status", TelStatusJson(phone) } }, null);
                }
                else if (bca != null)
                {
                    JsonObject joEvent = TelBCAJson(bca);
                    joEvent.Put("topic", "bca-mon");
                    joEvent.Put("message", "bca-position-status-evt");
                    TelSendBCA(bca, joEvent);
                }
            }
            m_telChangedCalls.Clear();
            m_telChangedPhones.Clear();
        }

        private JsonObject TelBCAJson(JsonObject bca)
        {
            JsonObject joItem = new JsonObject { { "bca-id", bca["bca-id"] }, { "label", bca["label"] }, { "ext", bca["ext"] }, { "position", bca["position"] } };
            TelLeg leg = TelLegsAt((string)bca["ext"]).FirstOrDefault();
            if (leg != null)
            {
                JsonObject joCall = TelCallJson(leg);
                joCall.Put("actions", Tel.BCARetrieve | Tel.BCASetCallNote | Tel.BCAReadCallNote);
                joItem.Put("call", joCall);
            }
            return joItem;
        }

        private JsonObject TelOnBCACall(Session session, JsonObject request, Action<TelCall> change)
        {
            JsonObject bca = TelBCAsOf(session).FirstOrDefault(jo => Int(jo["bca-id"]) == Int(request["bca-id"]));
            TelLeg leg = bca == null ? null : TelLegsAt((string)bca["ext"]).FirstOrDefault();
            if (leg == null)
            {
                return Refusal(TelInvalidCallState);
            }
            change(leg.Call);
            m_telChangedCalls.Add(leg.Call);
            TelFlush();
            return new JsonObject();
        }

        /// <summary>
        /// Sends an event of a "tel" subtopic about an extension to the sessions of its user subscribed to that
        /// subtopic, and a call's change also to the sessions that monitor the extension; or to one session only.
        /// </summary>
        private void TelSend(string sExt, string sSubTopic, JsonObject joEvent, Session only)
        {
            joEvent.Put("timestamp", NowMS);
            joEvent.Put("sequence-id", ++m_nSequence);
            foreach (Session session in m_sessions.Values.Where(s => only == null || s == only))
            {
                bool bOwn = TelExt(session) == sExt && session.Subscriptions.Exists(ja => Equals(ja[0], "tel") && ja.Count > 1 && Equals(ja[1], sSubTopic));
                bool bMonitor = sSubTopic == "call.control" && session.Subscriptions.Exists(ja =>
                    Equals(ja[0], "tel") && ja.Count > 2 && Equals(ja[1], "monitor") && ja[2] is JsonArray && ((JsonArray)ja[2]).Contains(sExt));
                if (bOwn || bMonitor && only == null)
                {
                    session.Events.Add(joEvent);
                }
            }
            Monitor.PulseAll(m_sync);
        }

        /// <summary>
        /// Tells a leg's phone of a video offer, acceptance, rejection or end on its call, after the calls' changes.
        /// </summary>
        private void TelSendVideo(TelLeg to, string sMessage, string sVideoSdp, bool? bIncoming)
        {
            if (to?.Ext == null)
            {
                return;
            }
            TelFlush();
            JsonObject joEvent = new JsonObject { { "topic", "tel" }, { "message", sMessage }, { "call-id", to.Id }, { "ext", to.Ext } };
            if (sVideoSdp != null)
            {
                joEvent.Put("video-sdp", sVideoSdp);
            }
            if (bIncoming != null)
            {
                joEvent.Put("incoming", bIncoming.Value);
            }
            TelSend(to.Ext, "call.control", joEvent, null);
        }

        private void TelSendBCA(JsonObject bca, JsonObject joEvent)
        {
            joEvent.Put("timestamp", NowMS);
            joEvent.Put("sequence-id", ++m_nSequence);
            foreach (Session session in m_sessions.Values.Where(s => ((JsonArray)bca["monitors"]).Contains(TelExt(s))
                && s.Subscriptions.Exists(ja => Equals(ja[0], "bca-mon"))))
            {
                session.Events.Add(joEvent);
            }
            Monitor.PulseAll(m_sync);
        }
        #endregion
    }
}
