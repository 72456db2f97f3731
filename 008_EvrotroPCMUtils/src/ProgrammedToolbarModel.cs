/*
 * Holds the current set of programmed toolbars in a dictionary keyed by toolbar id, guarded by one
 * lock that every member takes. The controller fills and changes it through the internal methods:
 * a full replace, an upsert, a delete, a hidden-flag change and a button-status change. Public
 * readers get either a fresh list of the values or the stored object itself. Objects handed out
 * are therefore shared, and changes made to them by a caller bypass the lock. Toolbar id 0 is
 * treated as no toolbar by delete, the hidden update and the status update.
 */
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Class to keep the model of Programmed toolbars.
    /// </summary>
    public class ProgrammedToolbarModel
    {
        /// <summary>
        /// The only lock object; all reads and writes of m_dictToolbars go through it.
        /// </summary>
        private object m_oSync = new object();
        private Dictionary<int, ProgrammedToolbarData> m_dictToolbars = new Dictionary<int, ProgrammedToolbarData>();

        /// <summary>
        /// Return all the ProgrammedToolbar in an enumerable list.
        /// </summary>
        public List<ProgrammedToolbarData> ProgrammedToolbars
        {
            get
            {
                lock (m_oSync)
                {
                    // Copies the values under the lock, so the caller can enumerate without
                    // holding it while later writes proceed.
                    return new List<ProgrammedToolbarData>(m_dictToolbars.Values);
                }
            }
        }

        /// <summary>
        /// Get a specific ProgrammedToolbar.
        /// </summary>
        public ProgrammedToolbarData GetProgrammedToolbar(int nToolbarID)
        {
            lock (m_oSync)
            {
                ProgrammedToolbarData oData = null;
                // Returns null when the id is not present.
                m_dictToolbars.TryGetValue(nToolbarID, out oData);
                return oData;
            }
        }

        /// <summary>
        /// Get a specific ProgrammedToolbarButton.
        /// </summary>
        public ProgrammedToolbarButtonData GetProgrammedToolbarButton(int nToolbarID, int nButtonIndex)
        {
            lock (m_oSync)
            {
                ProgrammedToolbarData oData = null;
                if (m_dictToolbars.TryGetValue(nToolbarID, out oData))
                {
                    // The button lookup is left to the toolbar itself. An unknown toolbar id gives
                    // null.
                    return oData.GetButtonAtIndex(nButtonIndex);
                }
                return null;
            }
        }

        /// <summary>
        /// Clears first, then adds each toolbar. A null list leaves the model empty. Two entries
        /// with the same ToolbarID make Dictionary.Add throw an ArgumentException, leaving only the
        /// entries added before it.
        /// </summary>
        internal void SetProgrammedToolbars(List<ProgrammedToolbarData> listToolbars)
        {
            lock (m_oSync)
            {
                m_dictToolbars.Clear();
                if (listToolbars != null)
                {
                    foreach (ProgrammedToolbarData data in listToolbars)
                    {
                        m_dictToolbars.Add(data.ToolbarID, data);
                    }
                }
            }
        }

        internal void UpdateProgrammedToolbar(ProgrammedToolbarData t)
        {
            if (t != null)
            {
                lock (m_oSync)
                {
                    // Remove followed by Add acts as replace-or-insert, so an id not seen before
                    // is simply added.
                    m_dictToolbars.Remove(t.ToolbarID);
                    m_dictToolbars.Add(t.ToolbarID, t);
                }
            }
        }

        internal void DeleteProgrammedToolbar(int nToolbarID)
        {
            if (nToolbarID != 0)
            {
                lock (m_oSync)
                {
                    m_dictToolbars.Remove(nToolbarID);
                }
            }
        }

        internal void UpdateProgrammedToolbarButtonStatus(int nToolbarID, int nButtonIndex, ProgrammedToolbarButtonData.ButtonStatus oStatus)
        {
            // A zero toolbar id, a zero button index or a null status is ignored. An unknown
            // toolbar or button also leaves the model unchanged.
            if (nToolbarID != 0 && nButtonIndex != 0 && oStatus != null)
            {
                lock (m_oSync)
                {
                    ProgrammedToolbarData oToolbar;

                    if (m_dictToolbars.TryGetValue(nToolbarID, out oToolbar))
                    {
                        ProgrammedToolbarButtonData oButton = oToolbar.GetButtonAtIndex(nButtonIndex);
                        if (oButton != null)
                        {
                            oButton.SetStatus(oStatus);
                        }
                    }
                }
            }
        }

        internal void UpdateProgrammedToolbarHidden(int nToolbarID, bool bHidden)
        {
            if (nToolbarID != 0)
            {
                lock (m_oSync)
                {
                    ProgrammedToolbarData oToolbar;
                    if (m_dictToolbars.TryGetValue(nToolbarID, out oToolbar))
                    {
                        // Changes the stored object in place, so any reference already handed out
                        // sees the new value.
                        oToolbar.Hidden = bHidden;
                    }
                }
            }
        }
    }
}
