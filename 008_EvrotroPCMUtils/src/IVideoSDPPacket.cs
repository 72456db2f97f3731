/*
 * Contract for an SDP session description: Initialize takes the SDP text, and the properties
 * expose the originator, connection, time, media list and other session fields. GetRTP and
 * GetRTPPayload take a format ID and return a bool, with the matching map or payload in the out
 * parameter.
 */
using System;
using System.Collections.Generic;


namespace EvroTro.PCM.Utils
{
    public interface IVideoSDPPacket
    {
        void Initialize(string strSDP);

        string SDP { get; }
        bool GetRTP(int formatID, out IVideoRTPMap param);
        bool GetRTPPayload(int formatID, out IVideoRTPPayload param);
        string ProtocolVersion { get; }

        OriginatorParam Originator { get; }
        string SessionName { get; }
        ConnectionParam Connection { get; }
        TimeParam Time { get; }
        List<MediaParam> MediaList { get; }
        string Uri { get; }
        string Info { get; }
        int TIAS { get; }
    }
}
