using Outlook = Microsoft.Office.Interop.Outlook;

namespace UCBAddIn
{
    public partial class InspectorWrapper
    {
        /// <summary>
        /// The wrapper of an open appointment's (or meeting's) inspector: its ribbon follows the item when the
        /// inspector activates, saving the item updates its conference, and closing the inspector ends it.
        /// </summary>
        public InspectorWrapper(Outlook.Inspector inspector)
            : this(Utils.GetAppointmentItem(inspector.CurrentItem))
        {
            _inspector = inspector;
            ((Outlook.InspectorEvents_10_Event)_inspector).Activate += InspectorWrapper_Activate;
            ((Outlook.InspectorEvents_10_Event)_inspector).Close += InspectorWrapper_Close;
            ((Outlook.ItemEvents_10_Event)_item).Write += Item_Write;
        }

        /// <summary>
        /// Stops following the inspector; unless all the wrappers are being cleared, leaves the add-in's list.
        /// </summary>
        internal void InspectorWrapper_Close(bool bClearingAll)
        {
            if (_timerActivate != null)
            {
                _timerActivate.Stop();
                _timerActivate.Dispose();
                _timerActivate = null;
            }
            if (_inspector == null)
            {
                return;
            }
            ((Outlook.InspectorEvents_10_Event)_inspector).Activate -= InspectorWrapper_Activate;
            ((Outlook.InspectorEvents_10_Event)_inspector).Close -= InspectorWrapper_Close;
            ((Outlook.ItemEvents_10_Event)_item).Write -= Item_Write;
            if (!bClearingAll)
            {
                Globals.ThisAddIn.InspectorWrappers.Remove(_inspector);
            }
            _inspector = null;
        }
    }
}
