using System.Collections.Generic;
using System.Linq;
using EvroTro.CAS.Api.ContactUpload;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.ContactUpload;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;
using Xunit;
using static PCMUtilsExample.Program;

namespace EvroTro.Tests
{
    /// <summary>
    /// The contacts jobs of the PCM library's example (ContactSearch, PhoneNumberObject, SpeedDialConfig,
    /// CASUploader) against the CAS stand-in, signed in as alice.
    /// </summary>
    [Collection("CAS")]
    public class ContactsTests
    {
        public ContactsTests()
        {
            Assert.NotNull(PCMSession.Client);
        }

        private static List<string> Names(IEnumerable<ContactItem> contacts)
        {
            return contacts.Select(c => c.Name).ToList();
        }

        #region Jobs
        [Fact]
        public void FindsByNameThroughAFilter()
        {
            Assert.Equal(new[] { "Alice Archer", "Erin Archer", "Dana Archibald" }, Names(FindByName("arc", QuickDialerFilter.Default)));

            List<ContactItem> extensions = FindByName("arc", QuickDialerFilter.Extensions);
            Assert.Equal(new[] { "Alice Archer", "Dana Archibald" }, Names(extensions));
            Assert.Equal("1001", extensions[0].Extension);
            Assert.DoesNotContain(extensions.SelectMany(c => c.ContactPoints), p => p.ContactPointType == ContactPointType.Sip);
        }

        [Fact]
        public void FindsByNumber()
        {
            ContactItem carol = Assert.Single(FindByNumber("(415) 555-0103", string.Empty));
            Assert.Equal("u1003", carol.Id);
            Assert.Equal("Carol Chen", carol.Name);
        }

        [Fact]
        public void FindsByExtensionsInOneBatch()
        {
            List<ContactItem> found = FindByExtension(new[] { "1002", "3000" });

            Assert.Equal(new[] { "Bob Baker", "General Mailbox" }, Names(found));
            Assert.Equal(ContactSource.SystemDirMB, found[1].ContactSource);
            Assert.Equal("Extension - 1002", ContactSearch.FormatContactPoint(found[0].ContactPoints.First()));
        }

        [Fact]
        public void FindsByWholeIMAddress()
        {
            ContactItem carol = Assert.Single(FindByIMAddress(new[] { "carol@im.evrotro.example" }));
            Assert.Equal("carol@im.evrotro.example", carol.DefaultSipUrl);

            Assert.Empty(FindByIMAddress(new[] { "carol@im" }));
        }

        [Fact]
        public void FindsByIdsOnlyWhatTheUserMaySee()
        {
            Assert.Equal(new[] { "Carol Chen", "Frank Foster" }, Names(FindByIds("u1003", "pa2", "pb1")));
        }

        [Fact]
        public void BrowsesTheDirectoryInChunks()
        {
            List<List<ContactItem>> chunks = Browse(3);

            Assert.True(chunks.Count > 2);
            Assert.All(chunks.Take(chunks.Count - 1), chunk => Assert.Equal(3, chunk.Count));
            List<string> ids = chunks.SelectMany(chunk => chunk.Select(c => c.Id)).ToList();
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.Subset(new HashSet<string>(ids), new HashSet<string> { "u1001", "u1002", "u1003", "u1004", "w2000", "m3000", "o1099", "pa1", "pa2" });
            Assert.DoesNotContain("pb1", ids);
            Assert.DoesNotContain("u1009", ids);
        }

        [Fact]
        public void ListsTheRedialsWithTheirContacts()
        {
            List<ContactItem> redials = Redials(false);

            Assert.Equal(new[] { "Bob Baker", "Carol Chen", string.Empty, "Erin Archer" }, Names(redials));
            Assert.Equal(new[] { HistoryRecord.EnumCallType.Outgoing, HistoryRecord.EnumCallType.IncomingMissed, HistoryRecord.EnumCallType.Incoming, HistoryRecord.EnumCallType.Outgoing },
                redials.Select(c => c.ContactLink.HistoryRecordType).ToArray());
            Assert.Equal("+13125550111", redials[2].DefaultPhoneNumber);
            Assert.DoesNotContain(redials.SelectMany(c => c.ContactPoints), p => p.ContactPointType == ContactPointType.Sip);
        }

        [Fact]
        public void LooksUpAccountCodes()
        {
            List<AccountCode> codes = AccountCodes("market", 0);

            Assert.Equal(new[] { "Marketing", "Marketing events" }, codes.Select(c => c.Name));
            Assert.Equal("100200", codes[0].CanonicalForm);
            Assert.Equal("100-200", codes[0].FriendlyForm);
            Assert.Equal("Marketing", Assert.Single(AccountCodes("100", 1)).Name);
        }

        [Fact]
        public void CreatesUpdatesAndDeletesAPersonalContact()
        {
            string sId = CreatePersonalContact(PersonalContact(string.Empty, "Hank", "Hill", "Strickland Propane", "Business=(408) 555-0123", "Email=hank@example.org"));
            Assert.NotNull(sId);
            ContactItem created = Assert.Single(FindByIds(sId));
            Assert.Equal("Hank Hill", created.Name);
            Assert.Equal("Strickland Propane", created.CompanyName);
            Assert.Equal("+14085550123", created.DefaultPhoneNumber);
            Assert.Equal("hank@example.org", created.DefaultEmail);

            Assert.True(UpdatePersonalContact(PersonalContact(sId, "Hank", "Hill", string.Empty, "Mobile=1003")));
            ContactItem updated = Assert.Single(FindByIds(sId));
            Assert.Equal("1003", updated.Extension);
            Assert.Null(updated.DefaultEmail);

            Assert.True(DeletePersonalContact(sId));
            Assert.Empty(FindByIds(sId));
        }

        [Fact]
        public void ParsesAndFormatsPhoneNumbers()
        {
            PhoneNumberObject local = PhoneNumberObject.ParsePhoneNumber("(408) 555-0100");
            Assert.Equal("+14085550100", local.Canonical);
            Assert.Equal("95550100", local.Dialable);
            Assert.Equal("(408) 555-0100", local.Displayable);
            Assert.False(local.IsExtension);

            Assert.Equal("914155550103", PhoneNumberObject.AsDialable("415 555 0103"));
            Assert.Equal("+14155550103", PhoneNumberObject.AsCanonical("9 1 415 555 0103"));
            Assert.Equal("1002", PhoneNumberObject.AsCanonicalOrExtension("1002"));
        }

        [Fact]
        public void GetsAndUpdatesSpeedDials()
        {
            List<LabeledNumberRec> before = SpeedDialConfig.Instance.GetAllSpeedDials();
            Assert.Equal(new[] { "Bob - 1002", "Pizza - (408) 555-0199" }, before.Select(r => r.ToString()));
            try
            {
                List<LabeledNumberRec> after = SetSpeedDials(new List<LabeledNumberRec> { new LabeledNumberRec("Carol", "1003"), new LabeledNumberRec("Home", "+12125550177") });
                Assert.Equal(new[] { "Carol - 1003", "Home - (212) 555-0177" }, after.Select(r => r.ToString()));
            }
            finally
            {
                SetSpeedDials(before);
            }
        }

        [Fact]
        public void UploadsContactsThatSearchesThenFind()
        {
            List<ContactData> contacts = new List<ContactData>
            {
                UploadContact("c1", "Uma", "Upton", "Business=(408) 555-0177", "Email=uma@example.org"),
                UploadContact("c2", "Vic", "Vance", "Mobile=4155550166"),
            };

            Assert.Equal(CASUploader.UploadResult.Success, UploadContacts(CASServerFixture.User("alice", "alice-secret"), "Outlook", contacts));
            ContactItem uma = Assert.Single(FindByName("upton", QuickDialerFilter.Default));
            Assert.Equal(ContactSource.External, uma.ContactSource);
            Assert.Equal("+14085550177", uma.DefaultPhoneNumber);
            Assert.Equal("Vic Vance", Assert.Single(FindByNumber("+1 415 555 0166", string.Empty)).Name);
        }
        #endregion

        #region Rules and error paths
        [Fact]
        public void SpecialFiltersSearchTheirOwnSources()
        {
            Assert.Equal("Lobby Phone", Assert.Single(FindByName("lobby", QuickDialerFilter.ParkableExtensions)).Name);
            Assert.Empty(FindByName("lobby", QuickDialerFilter.PersonalAssistants));
        }

        [Fact]
        public void RedialFilterInTheRegistryNarrowsTheList()
        {
            RedialFilter eOld = RegistryData.RedialFilter;
            try
            {
                RegistryData.RedialFilter = RedialFilter.Outbound;
                Assert.Equal(new[] { "Bob Baker", "Erin Archer" }, Names(Redials(false)));
                RegistryData.RedialFilter = RedialFilter.OutboundAndMissed;
                Assert.Equal(new[] { "Bob Baker", "Carol Chen", "Erin Archer" }, Names(Redials(false)));
            }
            finally
            {
                RegistryData.RedialFilter = eOld;
            }
        }

        [Fact]
        public void PersonalDirectoryRefusesWhatItCannotDo()
        {
            Assert.Null(CreatePersonalContact(PersonalContact(string.Empty, string.Empty, string.Empty, string.Empty, "Business=(408) 555-0123")));
            Assert.False(UpdatePersonalContact(PersonalContact("no-such-id", "Ivy", "Irwin", string.Empty)));
            Assert.False(DeletePersonalContact("pb1"));
            Assert.Single(FindByIds("pa1"));
        }

        [Fact]
        public void NumbersThatDoNotParseGiveNothing()
        {
            Assert.Null(PhoneNumberObject.ParsePhoneNumber("12"));
            Assert.Null(PhoneNumberObject.AsCanonical("12"));
            Assert.Null(PhoneNumberObject.ParsePhoneNumber("1002", true));
            Assert.True(PhoneNumberObject.AreSamePhoneNumber("(408) 555-0100", "+1 408 555 0100"));
        }

        [Fact]
        public void UploadWithAWrongPasswordFailsToLogIn()
        {
            List<ContactData> contacts = new List<ContactData> { UploadContact("c1", "Wes", "Wrong", "Business=4085550111") };

            Assert.Equal(CASUploader.UploadResult.LoginFailure, UploadContacts(CASServerFixture.User("alice", "wrong"), "Wrong", contacts));
        }

        [Fact]
        public void UploadPastTheLimitIsRefused()
        {
            List<ContactData> contacts = Enumerable.Range(1, 101).Select(i => UploadContact("c" + i, "Lim", "Itless" + i, "Business=4085551" + i.ToString("000"))).ToList();

            Assert.Equal(CASUploader.UploadResult.LimitExceeded, UploadContacts(CASServerFixture.User("alice", "alice-secret"), "Limits", contacts));
            Assert.Single(FindByName("itless100", QuickDialerFilter.Default));
            Assert.Empty(FindByName("itless101", QuickDialerFilter.Default));
        }

        [Fact]
        public void UploadLeavesOutBadContactsAndKeepsTheRest()
        {
            List<ContactData> contacts = new List<ContactData>
            {
                UploadContact("c1", string.Empty, string.Empty, "Business=4085550131"),
                UploadContact("c2", "Xena", "Xu", "Business=not a number"),
                UploadContact("c3", "Yuri", "Young", "Business=4085550133"),
            };

            Assert.Equal(CASUploader.UploadResult.Success, UploadContacts(CASServerFixture.User("alice", "alice-secret"), "Partial", contacts));
            Assert.Equal("Yuri Young", Assert.Single(FindByNumber("4085550133", string.Empty)).Name);
            Assert.Empty(FindByNumber("4085550131", string.Empty));
            Assert.Empty(FindByName("xena", QuickDialerFilter.Default));
        }
        #endregion
    }
}
