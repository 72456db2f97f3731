namespace EvroTro.CAS.Api.Outlook
{
    public enum CallHandlingMode
    {
        Invalid = 0,
        //positive enum values always come from agents or MS Lync
        Available = 1,
        InAMeeting = 2,
        OutOfOffice = 3,
        Vacation = 4,
        Custom = 5,
        DoNotDisturb = 6,
        //negative enums values are for clients to display, they're never set by clients
        FakeAvailable = -1,
        FakeInAMeeting = -2,
        FakeOutOfOffice = -3,
        FakeVacation = -4,
        FakeVariable = -5,
        FakeDoNotDisturb = -6,
    }
}
