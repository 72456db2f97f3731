/*
 * Ticket lifetimes in seconds; CASClient.Login falls back to Default when none is given.
 */
namespace EvroTro.ABCConnect.Utils
{
    [System.Serializable]
    public static class ABCTicketExpiry
    {
        public static readonly int Min = 120; // "2m"
        public static readonly int Default = 1800; // "30m"
        public static readonly int Max = 259200; // "3d"
    }
}
