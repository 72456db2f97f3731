using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Utils;
using Microsoft.Win32;
using Xunit;

namespace EvroTro.Tests
{
    [Collection("CAS")]
    public class PCMUtilsTests
    {
        [Fact]
        public void VideoSdpIsBuiltAndParsedBack()
        {
            Assert.NotNull(PCMSession.Client);
            VideoSDPPacket built = VideoSDPPacket.Create("alice", "1001", "10.1.2.3", 1, 5447);

            VideoSDPPacket parsed = new VideoSDPPacket(built.SDP);

            Assert.Equal("alice", parsed.Originator.UserName);
            Assert.Equal("sip:alice@10.1.2.3", parsed.Uri);
            Assert.Equal(10000, parsed.MediaList[0].Port);
            Assert.Equal(600000, parsed.TIAS);
            IVideoRTPMap map;
            Assert.True(parsed.GetRTP(97, out map));
            Assert.Equal("H264", ((RTPMap)map).EncodingName);
            IVideoRTPPayload payload;
            Assert.True(parsed.GetRTPPayload(97, out payload));
            Assert.StartsWith("a=fmtp:97 profile-level-id=42801f;max-mbps=36000;max-fs=1200;", ((H264Param)payload).SDP);
            // Written again, the packet is the one built, its endpoint information included.
            Assert.Equal(built.SDP, parsed.SDP);
            Assert.Equal("alice", built.PCMDevCapsInfo.UserName);
        }

        [Fact]
        public void AUserWithoutMailboxOrSettingsIsInitializedAllTheSame()
        {
            // Dana (1004) has no mailbox or settings on the server: what the other requests of the sign-in bring still comes.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PCMUtilsExample.exe")
                + "\" localhost dana dana-secret toolbars") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                Assert.StartsWith("2 Team", process.StandardOutput.ReadToEnd());
                process.WaitForExit();
            }
        }

        [Fact]
        public void AnIdleCallIsNotShownBeforeARingingOrConnectedOne()
        {
            Assert.False(TelephonyUtils.HasHigherCallStateDisplayPriority(CallState.CsIdle, CallState.CsConnected));
            Assert.True(TelephonyUtils.HasHigherCallStateDisplayPriority(CallState.CsAlerting, CallState.CsIdle));
        }

        [Fact]
        public void EnumsHaveDisplayNamesUnderEveryName()
        {
            Assert.Equal("Call state on hold", EnumFormatter.Format(CallState.OnHold));
            Assert.Equal("Call state offering", EnumFormatter.Format(CallState.Offering));
            Assert.Equal("Call state connected", EnumFormatter.Format(CallState.CsConnected));
            Assert.Equal("Mobile", EnumFormatter.Format(FieldPriorityEnum.FIELD_MOBILE));
            Assert.Equal("Mobile", ContactSearch.ContactPointLabel(ContactPointType.ExternalPhoneNumber, FieldPriorityEnum.FIELD_MOBILE));
            Assert.Equal("PDL", ContactSearch.ContactPointLabel(ContactPointType.PDLNumber, FieldPriorityEnum.FIELD_MOBILE));
        }

        [Fact]
        public void ContactResultsAreSavedToAFileAndLoadedBack()
        {
            Assert.NotNull(PCMSession.Client);
            ContactSearch search = ContactSearch.Instance;
            string sResult = "{\"topic\":\"contact-search\",\"message\":\"find\",\"request-id\":7,\"evt-token\":3,\"contacts\":["
                + "[\"id\",\"first\",\"last\",\"co\",\"source-type\",\"contact-points\"],"
                + "[\"c1\",\"Ada\",\"Byron\",\"Analytical\"," + (int)ContactSource.PersonalDir + ",[[\"type\",\"field\",\"addr\",\"id\"],["
                + (int)ContactPointType.ExternalPhoneNumber + "," + (int)FieldPriorityEnum.FIELD_MOBILE + ",\"+14085550100\",1]]]]}";
            string sFile = Path.GetTempFileName();
            try
            {
                search.SaveContactInFile(sFile, new List<string> { sResult });
                List<ContactItem> contacts = search.LoadContactFromFile(sFile);

                ContactItem ada = Assert.Single(contacts);
                Assert.Equal("Ada", ada.FirstName);
                Assert.Equal("Byron", ada.LastName);
                Assert.Equal(ContactSource.PersonalDir, ada.ContactSource);
                IContactPoint mobile = Assert.Single(ada.ContactPoints);
                Assert.Equal("+14085550100", mobile.Address);
                Assert.Equal("Mobile", mobile.Label);
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        [Fact]
        public void NumberRulesThatNeedNoServer()
        {
            Assert.Equal("#03", PersonalDLItem.CreatePDLNumber(3));
            Assert.Equal("#12", PersonalDLItem.CreatePDLNumber(12));

            Assert.Equal(ECRRestrict.ValidationCode.Success,
                new ECRNumberType(ECRCriteriaID.CallerIDMatch, ECRNumberType.Type.WildcardExternal, "+1(408)555-").IsValid);
            ECRNumberType letters = new ECRNumberType(ECRCriteriaID.CallerIDMatch, ECRNumberType.Type.WildcardInternal, "40x");
            Assert.Equal(ECRRestrict.ValidationCode.NumericValuesOnly, letters.IsValid);
            Assert.Equal("40x: numeric values only", letters.GetErrorCodeStr(letters.IsValid));
            Assert.Equal(ECRRestrict.ValidationCode.Error,
                new ECRNumberType(ECRCriteriaID.CallerIDMatch, ECRNumberType.Type.External, "").IsValid);
        }

        [Fact]
        public void RegistrySettingsAreWrittenAndReadBack()
        {
            int nChanges = 0;
            EventHandler counter = (sender, e) => nChanges++;
            RegistryData.RegistryDataChanged += counter;
            try
            {
                RegistryData.BeginUpdate();
                RegistryData.PCMNormalModeBounds = new Rectangle(10, 20, 300, 400);
                RegistryData.SetCallCellsGUIMinimized();
                RegistryData.EndUpdate();

                Assert.Equal(1, nChanges);
                Assert.Equal(new Rectangle(10, 20, 300, 400), RegistryData.PCMNormalModeBounds);
                Assert.True(RegistryData.IsCallCellsGUIMinimized());
                RegistryData.SetCallCellsGUIMaximized();
                Assert.True(RegistryData.IsCallCellsGUIMaximized());
            }
            finally
            {
                RegistryData.RegistryDataChanged -= counter;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\EvroTro\Client", true))
                {
                    key.DeleteValue("PCMNormalModeBounds", false);
                    key.DeleteValue("CallCellsGUISize", false);
                }
            }
        }
    }
}
