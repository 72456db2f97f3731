/*
 * A list of position records that updates them in place by item ID and counts as enabled once it
 * holds any record.
 */
using System.Collections.Generic;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    public class BCAMonModel : List<BCAPositionData>
    {
        public BCAMonModel()
        {
        }

        public bool Enabled
        {
            get
            {
                return Count > 0;
            }
        }

        public void UpdateCallAndActions(int nItemID, BCAActions eActions, CallData call)
        {
            foreach (BCAPositionData status in this)
            {
                // Each matching record is updated, not only the first; with no match nothing
                // changes.
                if (status.ItemID == nItemID)
                {
                    status.Call = call;
                    status.Actions = eActions;
                }
            }
        }
    }
}
