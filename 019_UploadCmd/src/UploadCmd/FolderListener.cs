using Outlook = Microsoft.Office.Interop.Outlook;

namespace UploadCmd
{
    public partial class MainForm
    {
        private partial class FolderListener
        {
            /// <summary>
            /// Hooks the folder's events to this listener: additions and changes come from its Items
            /// event source, items leaving the folder from the folder itself.
            /// </summary>
            public void Subscribe()
            {
                m_sink.ItemAdd += new Outlook.ItemsEvents_ItemAddEventHandler(sink_ItemAdd);
                m_sink.ItemChange += new Outlook.ItemsEvents_ItemChangeEventHandler(sink_ItemChange);
                m_folder.BeforeItemMove += new Outlook.MAPIFolderEvents_12_BeforeItemMoveEventHandler(folder_BeforeItemMove);
            }

            public void Unsubscribe()
            {
                m_sink.ItemAdd -= new Outlook.ItemsEvents_ItemAddEventHandler(sink_ItemAdd);
                m_sink.ItemChange -= new Outlook.ItemsEvents_ItemChangeEventHandler(sink_ItemChange);
                m_folder.BeforeItemMove -= new Outlook.MAPIFolderEvents_12_BeforeItemMoveEventHandler(folder_BeforeItemMove);
            }
        }
    }
}
