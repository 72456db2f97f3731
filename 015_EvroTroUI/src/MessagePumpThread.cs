/*
 * Serves as the ApplicationContext of a UI thread and lets other threads wake it or stop it by
 * posting WM_APP to it. The filter runs OnPostedEvent for each wake-up, or ends the message loop
 * once ShutDown has set the exit flag.
 */
using System;
using System.Windows.Forms;

namespace EvroTro.UI
{
	public class MessagePumpThread : ApplicationContext, IMessageFilter
	{
		// Signals to the message pump thread to exit;
		bool m_bExit;
		bool m_bMsgFilterAdded;

		// Thread ID of the message pump thread
		// Uses WinAPI GetCurrentThreadID
		uint m_uThreadID = Win32.CurrentThreadID;

		/// <summary>
		/// This must be constructed on the thread that runs the loop, because the thread ID field
		/// and the message filter both belong to the creating thread.
		/// </summary>
		public MessagePumpThread()
		{
			// Filter the messages posted to this thread
			Application.AddMessageFilter(this);
			m_bMsgFilterAdded = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (m_bMsgFilterAdded)
			{
				Application.RemoveMessageFilter(this);
				m_bMsgFilterAdded = false;
			}

			base.Dispose(disposing);
		}


		// Signal the background thread to exit - callable from main thread
		public void ShutDown()
		{
			m_bExit = true;
			// Send a message to the worker thread so we can shut it down promptly
			PostEvent();
		}

		// WinApi PostThreadMessage 
		protected void PostEvent()
		{
			Win32.PostThreadMessage(
				m_uThreadID,
				Win32.WindowsMessages.WM_APP,
				IntPtr.Zero,
				IntPtr.Zero );
		}

		protected virtual void OnPostedEvent()
		{
		}

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == (int)Win32.WindowsMessages.WM_APP)
			{
				if (m_bExit)
				{
					ExitThread();
				}
                else
                {
                    OnPostedEvent();
                }
			}

			// Returning false lets every message, including WM_APP, go on to normal dispatch.
			return false;
		}
	}

}
