/*
 * Defines the contract for a quick dialer that drives a match list through ExternalMatchWindow,
 * which is typed as IQuickDialerListUI. It declares four events, each paired with a public Do
 * method that takes that event's argument type.
 */
using System.Windows.Forms;
using EvroTro.PCM.Utils;
using System.Drawing;

namespace EvroTro.PCM.Controls
{
	/// <summary>
	/// Use a QuickDialer to control a QuickDialerMatchWindow, receive selection
	/// events from the MatchWindow, and translate those to actions.
	/// </summary>
    public interface IQuickDialer
    {
        event QuickDialerActionEventHandler QuickDialerActionEvent;
        event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;
        event QuickDialerFilterEventHandler QuickDialerFilterEvent;
        event QuickDialerNavigationEventHandler QuickDialerNavigationEvent;

        /// <summary>
        /// Read-only here, whereas IQuickDialerListUI lets callers set its own KeyNavigating.
        /// </summary>
        bool KeyNavigating { get; }
        bool UseMatchWindow { get; set; }
        int DefaultMatchWindowHeight { get; set; }
        bool SelectSingleContacts { get; set; }

        Control Control { get; }
        QuickDialerFilter QuickDialerFilter { get; set; }
        /// <summary>
        /// Typed as the list UI interface, so any IQuickDialerListUI implementation can be assigned
        /// as the match window.
        /// </summary>
        IQuickDialerListUI ExternalMatchWindow { get; set; }

        Point MatchWndLocation { get; }

        string TagForSkippingOutdatedRequests { get; set; }

        void FakeKeyPress(char c);
        void Execute();
        void BeforeShowMatchWindow();

        void DoQuickDialerActionEvent(QuickDialerActionEventArgs e);
        void DoQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e);
        void DoQuickDialerFilterEvent(QuickDialerFilterEventArgs e);
        void DoQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e);
    }
}
