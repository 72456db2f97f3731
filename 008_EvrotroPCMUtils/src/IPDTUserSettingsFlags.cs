using System;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// These flags determine root permissions for PDT
    /// </summary>
    [Flags]
    public enum IPDTUserSettingsFlags
    {
        None = 0,
        /// <summary>
        /// This flags allows users to see minimal amount of buttons on their companion
        /// e.g. quick access buttons
        /// </summary>
        AllowMinimalProgramButtons = (1 << 0),
        /// <summary>
        /// This flags allows users to see full set programmable buttons
        /// </summary>
        AllowFullProgramButtons = (1 << 1),
        AllowBluetoothMarry = (1 << 2),
        /// <summary>
        /// Allows to change agent state
        /// </summary>
        AllowSetAgentState = (1 << 3),
        /// <summary>
        /// Sorts by last user's name
        /// </summary>
        SortByLastName = (1 << 4),
        /// <summary>
        /// Enables telephony presence to be sent
        /// </summary>
        AllowTelephonyPresence = (1 << 5)
    };
}
