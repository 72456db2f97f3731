/*
 * Shows contacts or call-history entries in an owner-drawn tree view, and turns clicks, keys,
 * double clicks and hovering into action, contact-action, selection and voicemail events. Each
 * node's Tag sets its role. A top row holds a ContactItem or a HistoryTag, its children hold
 * contact points, and extension points may have child nodes holding PCMAction values. Every lookup
 * helper walks these tags and their parents to recover the contact, point and action. SetContacts
 * or SetHistory rebuild the tree, and DrawNode paints each row from the tags and presence data.
 * The Update presence methods change that data from any thread, marshal to the UI thread, and
 * batch repaints with BeginUpdate, EndUpdate and a short timer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;

using EvroTro.CAS.Definitions;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;
using EvroTro.UI;

namespace EvroTro.PCM.Controls
{
    public class QuickDialerExplorer : UserControl, IQuickDialerListUIWithRedial
    {
        /// <summary>
        /// Raised when a left click lands inside the rectangle DrawNode recorded for a history
        /// row's underlined call-type text, and the voicemail store finds that message for the
        /// current UserDN.
        /// </summary>
        public event QuickDialerVoiceMailClickEventHandler QuickDialerVoiceMailClick;

        #region static members

        /// <summary>
        /// Each UI thread keeps its own copy of the four expander glyphs. Each is loaded from
        /// resources on first use and reused by every later paint on that thread.
        /// </summary>
        [ThreadStatic()]
        private static Bitmap ms_bmpCollapser;

        private static Bitmap bmpCollapser
        {
            get
            {
                if (ms_bmpCollapser == null)
                {
                    ms_bmpCollapser = Properties.Resources.collapser;
                }

                return ms_bmpCollapser;
            }
        }

        /// <summary>
        /// The hot variants are drawn instead of the plain glyphs while the cursor is over that
        /// node's plus/minus area.
        /// </summary>
        [ThreadStatic()]
        private static Bitmap ms_bmpCollapserHot;
        private static Bitmap bmpCollapserHot
        {
            get
            {
                if (ms_bmpCollapserHot == null)
                {
                    ms_bmpCollapserHot = Properties.Resources.collapser_hot;
                }

                return ms_bmpCollapserHot;
            }
        }

        [ThreadStatic()]
        private static Bitmap ms_bmpExpander;
        private static Bitmap bmpExpander
        {
            get
            {
                if (ms_bmpExpander == null)
                {
                    ms_bmpExpander = Properties.Resources.expander;
                }

                return ms_bmpExpander;
            }
        }

        [ThreadStatic()]
        private static Bitmap ms_bmpExpanderHot;
        private static Bitmap bmpExpanderHot
        {
            get
            {
                if (ms_bmpExpanderHot == null)
                {
                    ms_bmpExpanderHot = Properties.Resources.expander_hot;
                }

                return ms_bmpExpanderHot;
            }
        }

        /// <summary>
        /// Size of every presence and feature icon. Each icon is centred in a 20-pixel slot, so (20
        /// - 16) / 2 puts it 2 pixels in from the slot's left edge.
        /// </summary>
        private static Size ms_sizeImage = new Size(16, 16);
        #endregion


        /// <summary>
        /// Virtual, so a derived control can intercept the event. The null check skips raising it
        /// when no handler is attached.
        /// </summary>
        protected virtual void OnQuickDialerVoiceMailClick(QuickDialerVoiceMailClickEventArgs e)
        {
            if (QuickDialerVoiceMailClick != null)
            {
                QuickDialerVoiceMailClick(this, e);
            }
        }

        /// <summary>
        /// Tag for top-level rows in history mode. It wraps the call's ContactItem and keeps the
        /// area where DrawNode painted the voicemail link, so that MouseClick can hit-test against
        /// it.
        /// </summary>
        private class HistoryTag
        {
            private ContactItem m_moreInfo;
            /// <summary>
            /// Client-area rectangle of the underlined call-type text, rewritten on every paint of
            /// the row. It is Empty when the row has no voicemail or has not been painted yet, so
            /// Contains never matches then.
            /// </summary>
            private Rectangle m_rectVMClickBox = Rectangle.Empty;

            internal HistoryTag(ContactItem moreInfo)
            {
                m_moreInfo = moreInfo;
            }

            internal ContactItem MoreContactInfo
            {
                get { return m_moreInfo; }
            }

            internal Rectangle VMClickBox
            {
                get { return m_rectVMClickBox; }
                set { m_rectVMClickBox = value; }
            }

            /// <summary>
            /// True only when the contact, its ContactLink and a non-empty voicemail id are all
            /// present.
            /// </summary>
            internal bool HasVM
            {
                get
                {
                    if ((m_moreInfo != null) &&
                        (m_moreInfo.ContactLink != null) &&
                        (!string.IsNullOrEmpty(m_moreInfo.ContactLink.VoiceMailID)))
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Returns an empty string rather than null when the contact or its link is missing, so
            /// callers can test the result with IsNullOrEmpty.
            /// </summary>
            internal string VoiceMailID
            {
                get
                {
                    if ((m_moreInfo != null) &&
                        (m_moreInfo.ContactLink != null))
                    {
                        return m_moreInfo.ContactLink.VoiceMailID;
                    }
                    return "";
                }
            }

        }

        /// <summary>
        /// Creates the tree view and both timers and hooks up their events. The tree stays empty
        /// until SetContacts or SetHistory fills it.
        /// </summary>
        public QuickDialerExplorer()
        {
            // This call is required by the Windows Forms designer.
            InitializeComponent();
        }

        /// <summary>
        /// The action event carries only a point and an action. Every caller raises
        /// OnQuickDialerContactActionEvent right after it when the owning contact is known.
        /// </summary>
        protected virtual void OnQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            if (QuickDialerActionEvent != null)
            {
                QuickDialerActionEvent(this, e);
            }
        }

        protected virtual void OnQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            if (QuickDialerContactActionEvent != null)
            {
                QuickDialerContactActionEvent(this, e);
            }
        }

        /// <summary>
        /// Selection events come from AfterSelect, which passes the top-level row count, and from
        /// clicks without hot tracking, which pass only the point.
        /// </summary>
        protected virtual void OnQuickDialerSelectionEvent(QuickDialerSelectionEventArgs e)
        {
            if (QuickDialerSelectionEvent != null)
            {
                QuickDialerSelectionEvent(this, e);
            }
        }

        /// <summary>
        /// Handles Enter and Escape here and returns true, so the keys never reach the form's
        /// default processing while this list has focus.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                // Enter resolves the selected node to a point and an action, the same way a click
                // does. The action event is always raised, with a null point if the node has none.
                // The contact-action event is raised only when a ContactItem is found on the node
                // or its ancestors.
                case Keys.Enter:
                    // Always on return key press, do the action specified by the tree node selected...
                    if (m_wndTreeView.SelectedNode != null)
                    {
                        PCMAction eAction = PCMAction.Call;
                        ContactItem ci = null;
                        IContactPoint cp = GetNodeContactAndPointAndAction(m_wndTreeView.SelectedNode, out eAction, out ci);
                        OnQuickDialerActionEvent(new QuickDialerActionEventArgs(cp, eAction, null));
                        if (ci != null)
                        {
                            OnQuickDialerContactActionEvent(new QuickDialerContactActionEventArgs(ci, cp, eAction, null));
                        }
                    }
                    return true; // Return key press handled!

                case Keys.Escape:
                    // Escape reports a None action with no contact point. A click on a
                    // private-extension history entry sends the same signal.
                    OnQuickDialerActionEvent(new QuickDialerActionEventArgs(null, PCMAction.None, null));
                    return true; // Return key press handled!

                default:
                    return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Builds the list of actions offered under a contact point. Call is always first, so a
        /// list with more than one entry means at least one extra feature was allowed. Each extra
        /// is gated by ContactSearch.IsContactPointFeatureAllowed on qcp. Both callers pass the
        /// same point as qcp and cp.
        /// </summary>
        private List<PCMAction> GetSupportedActions(IContactPoint qcp, IContactPoint cp)
        {
            List<PCMAction> listEnabledActions = new List<PCMAction>();

            // Dial always available, regardless of enablement state...
            listEnabledActions.Add(PCMAction.Call);

            // Phone, IM and other point types keep only Call, so SetContacts and AddHistoryNode
            // add no action children under them.
            if (cp.ContactPointType == ContactPointType.Extension)
            {
                if (ContactSearch.IsContactPointFeatureAllowed(qcp, FlagsFindFeatures.PhoneCallVideo))
                {
                    listEnabledActions.Add(PCMAction.VideoCall);
                }

                if (ContactSearch.IsContactPointFeatureAllowed(qcp, FlagsFindFeatures.PhoneCallAudio))
                {
                    listEnabledActions.Add(PCMAction.SendMail);
                }

                if (ContactSearch.IsContactPointFeatureAllowed(qcp, FlagsFindFeatures.PhoneCallAudio))
                {
                    listEnabledActions.Add(PCMAction.SendSMS);
                }

                if (ContactSearch.IsContactPointFeatureAllowed(qcp, FlagsFindFeatures.PhoneMonitor))
                {
                    listEnabledActions.Add(PCMAction.Monitor);
                }

                if (ContactSearch.IsContactPointFeatureAllowed(qcp, FlagsFindFeatures.PhoneCallRecord))
                {
                    listEnabledActions.Add(PCMAction.Record);
                }

                if (ContactSearch.IsContactPointFeatureAllowed(qcp, FlagsFindFeatures.SendFax))
                {
                    listEnabledActions.Add(PCMAction.SendFax);
                }
            }
            return listEnabledActions;
        }

        /// <summary>
        /// Resolves a node to the point it stands for. A point-tagged node returns its own tag; a
        /// ContactItem also qualifies, as the HistoryTag branch assigns one directly. An action
        /// node returns its parent's point and sets eAction. A history row returns its contact.
        /// eAction stays Call for every non-action node, and null is returned for a null node or an
        /// unknown tag.
        /// </summary>
        private IContactPoint GetNodeContactPointAndAction(TreeNode node, out PCMAction eAction)
        {
            eAction = PCMAction.Call;

            IContactPoint cp = null;
            if (node != null)
            {
                cp = node.Tag as IContactPoint;
                if (cp == null)
                {
                    if (node.Tag is PCMAction)
                    {
                        eAction = (PCMAction)node.Tag;
                        TreeNode nodeCP = node.Parent;
                        if (nodeCP != null)
                        {
                            cp = nodeCP.Tag as IContactPoint;
                        }
                    }
                    else
                    {
                        HistoryTag tag = node.Tag as HistoryTag;
                        if (tag != null)
                        {
                            cp = tag.MoreContactInfo;
                        }
                    }
                }
            }
            return cp;
        }

        /// <summary>
        /// Resolves the point exactly as GetNodeContactPointAndAction does, and also finds the
        /// owning ContactItem on the node, its parent or its grandparent, whichever holds one
        /// first. On a contact row, cp and ci are the same object. On an action node two levels
        /// down, cp comes from the parent and ci from the grandparent. HistoryTag is not unwrapped
        /// when looking for ci, so history rows return only cp here.
        /// </summary>
        private IContactPoint GetNodeContactAndPointAndAction(TreeNode node, out PCMAction eAction, out ContactItem ci)
        {
            eAction = PCMAction.Call;
            IContactPoint cp = null;
            ci = null;
            if (node != null)
            {
                cp = node.Tag as IContactPoint;
                ci = node.Tag as ContactItem;
                if (cp == null)
                {
                    if (node.Tag is PCMAction)
                    {
                        eAction = (PCMAction)node.Tag;
                        TreeNode nodeCP = node.Parent;
                        if (nodeCP != null)
                        {
                            cp = nodeCP.Tag as IContactPoint;
                        }
                    }
                    else
                    {
                        HistoryTag tag = node.Tag as HistoryTag;
                        if (tag != null)
                        {
                            cp = tag.MoreContactInfo;
                        }
                    }
                }

                // Climbs at most two levels, which reaches the deepest node SetContacts builds: an
                // action under a point under a contact.
                if ((ci == null) &&
                    (node.Parent != null))
                {
                    ci = node.Parent.Tag as ContactItem;
                    if ((ci == null) &&
                        (node.Parent.Parent != null))
                    {
                        ci = node.Parent.Parent.Tag as ContactItem;
                    }
                }
            }
            return cp;
        }

        /// <summary>
        /// Returns the ContactItem behind a top-level row in either mode, unwrapping a HistoryTag.
        /// Point and action nodes give null, since their tags are neither type.
        /// </summary>
        private ContactItem GetNodeContact(TreeNode node)
        {
            ContactItem ci = null;
            if (node != null)
            {
                ci = node.Tag as ContactItem;
                if (ci == null)
                {
                    HistoryTag tag = node.Tag as HistoryTag;
                    if (tag != null)
                    {
                        ci = tag.MoreContactInfo;
                    }
                }
            }
            return ci;
        }
        
        /// <summary>
        /// Finds the IM point for a node. It is the node's own point if that is IM, otherwise the
        /// first IM point in a contact row's list. Anything else gives null, including history
        /// rows, whose tag is a HistoryTag.
        /// </summary>
        private IContactPoint GetNodeIMContactPoint(TreeNode node)
        {
            if (node != null)
            {
                IContactPoint cp = node.Tag as IContactPoint;
                if ((cp != null) && (cp.ContactPointType == ContactPointType.IM))
                {
                    return cp;
                }

                ContactItem ci = node.Tag as ContactItem;
                if (ci != null)
                {
                    foreach (IContactPoint cpIM in ci.ContactPoints)
                    {
                        if (cpIM.ContactPointType == ContactPointType.IM)
                        {
                            return cpIM;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetNodeIMContactPoint and also reports the owning contact. That is the node's
        /// own ContactItem, or its parent's when the node is an IM point row. ciOut stays null
        /// whenever null is returned.
        /// </summary>
        private IContactPoint GetNodeIMContactAndPoint(TreeNode node, out ContactItem ciOut)
        {
            ciOut = null;

            if (node != null)
            {
                IContactPoint cp = node.Tag as IContactPoint;
                ContactItem ci = node.Tag as ContactItem;

                if ((cp != null) && (cp.ContactPointType == ContactPointType.IM))
                {
                    ciOut = ci;
                    if (ciOut == null)
                    {
                        if (node.Parent != null)
                        {
                            ciOut = node.Parent.Tag as ContactItem;
                        }
                    }
                    return cp;
                }

                if (ci != null)
                {
                    foreach (IContactPoint cpIM in ci.ContactPoints)
                    {
                        if (cpIM.ContactPointType == ContactPointType.IM)
                        {
                            ciOut = ci;
                            return cpIM;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Extension counterpart of GetNodeIMContactPoint. MouseMove uses it to decide whether the
        /// phone area of a row can light up.
        /// </summary>
        private IContactPoint GetNodeExtensionContactPoint(TreeNode node)
        {
            if (node != null)
            {
                IContactPoint cp = node.Tag as IContactPoint;
                if ((cp != null) && (cp.ContactPointType == ContactPointType.Extension))
                {
                    return cp;
                }

                ContactItem ci = node.Tag as ContactItem;
                if (ci != null)
                {
                    foreach (IContactPoint cpExt in ci.ContactPoints)
                    {
                        if (cpExt.ContactPointType == ContactPointType.Extension)
                        {
                            return cpExt;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Extension counterpart of GetNodeIMContactAndPoint. ciOut is filled from the node or its
        /// parent only when a point is found.
        /// </summary>
        private IContactPoint GetNodeExtensionContactAndPoint(TreeNode node, out ContactItem ciOut)
        {
            ciOut = null;
            if (node != null)
            {
                ContactItem ci = node.Tag as ContactItem;
                IContactPoint cp = node.Tag as IContactPoint;
                if ((cp != null) && (cp.ContactPointType == ContactPointType.Extension))
                {
                    ciOut = ci;
                    if (ciOut == null)
                    {
                        if (node.Parent != null)
                        {
                            ciOut = node.Parent.Tag as ContactItem;
                        }
                    }
                    return cp;
                }

                if (ci != null)
                {
                    foreach (IContactPoint cpExt in ci.ContactPoints)
                    {
                        if (cpExt.ContactPointType == ContactPointType.Extension)
                        {
                            ciOut = ci;
                            return cpExt;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// These wrappers discard the resolved action. They serve the public selection properties
        /// and AdvanceItemSelection.
        /// </summary>
        private IContactPoint GetNodeContactPoint(TreeNode node)
        {
            PCMAction eDummy = PCMAction.Call;
            return GetNodeContactPointAndAction(node, out eDummy);
        }

        private IContactPoint GetNodeContactAndPoint(TreeNode node, out ContactItem ci)
        {
            PCMAction eDummy = PCMAction.Call;
            return GetNodeContactAndPointAndAction(node, out eDummy, out ci);
        }

        /// <summary>
        /// Every selection change raises this, including programmatic ones from SetContacts,
        /// MouseMove and AdvanceItemSelection. It reports the selected point and the current
        /// top-level node count.
        /// </summary>
        private void m_wndTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            PCMAction eDummy = PCMAction.Call;
            IContactPoint cp = GetNodeContactPointAndAction(e.Node, out eDummy);
            OnQuickDialerSelectionEvent(new QuickDialerSelectionEventArgs(cp, m_wndTreeView.Nodes.Count));
        }

        /// <summary>
        /// Handles left clicks only. The hit node is selected first, which raises AfterSelect, and
        /// then the hit location decides what follows. A plus/minus click toggles expansion inside
        /// a drop-down, the image area targets IM, and the label area checks the voicemail link
        /// before acting on the node. With HotTrack on, a click performs the action; with it off,
        /// the click only reports a selection.
        /// </summary>
        private void m_wndTreeView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                TreeViewHitTestInfo tvhti = m_wndTreeView.HitTest(e.Location);
                if (tvhti != null && tvhti.Node != null)
                {
                    m_wndTreeView.SelectedNode = tvhti.Node;

                    bool bIMImgMouse = false;
                    bool bExtMouse = false;
                    bool bShowFeatures = false;
                    switch (tvhti.Location)
                    {
                        case TreeViewHitTestLocations.PlusMinus:
                            // Only when the top-level control is a ToolStripDropDown does a
                            // plus/minus click toggle the node here. Elsewhere no flag is set and
                            // the handler ends without raising an event.
                            if (TopLevelControl is ToolStripDropDown)
                            {
                                // Need to show the expand/collapse logic...
                                bShowFeatures = true;
                            }
                            break;

                        case TreeViewHitTestLocations.Image:
                            bIMImgMouse = true;
                            break;

                        case TreeViewHitTestLocations.Label:
                            bExtMouse = true;
                            break;

                        case TreeViewHitTestLocations.RightOfLabel:
                            bExtMouse = true;
                            break;

                        default:
                            break;
                    }

                    if (bShowFeatures)
                    {
                        if (tvhti.Node.IsExpanded)
                        {
                            tvhti.Node.Collapse();
                        }
                        else
                        {
                            tvhti.Node.Expand();
                        }
                        return; // We're done...
                    }


                    // An IM-image click asks for IMMonitor on the node's IM point when hot
                    // tracking is on, and only reports a selection when it is off. If the node has
                    // no IM point, nothing is raised, because the label branch is an else.
                    if (bIMImgMouse)
                    {
                        // Check if it is an IM monitor at click on the IM image, in that case do a monitor action...
                        ContactItem ci = null;
                        IContactPoint cp = GetNodeIMContactAndPoint(tvhti.Node, out ci);
                        if (cp != null)
                        {
                            if (m_bHotTrack)
                            {
                                OnQuickDialerActionEvent(new QuickDialerActionEventArgs(cp, PCMAction.IMMonitor, null));
                                if (ci != null)
                                {
                                    OnQuickDialerContactActionEvent(new QuickDialerContactActionEventArgs(ci, cp, PCMAction.IMMonitor, null));
                                }
                            }
                            else
                            {
                                OnQuickDialerSelectionEvent(new QuickDialerSelectionEventArgs(cp));
                            }
                            return; // Done here...
                        }
                    }
                    else if (bExtMouse)
                    {
                        // A possibility that this is the click to see the VM..
                        VoiceMessage vmobj = null;
                        // VMClickBox and e.Location are both in tree client coordinates, since
                        // DrawNode built the box from e.Bounds. If the store cannot find the
                        // voicemail id for the current UserDN, the click falls through to the
                        // normal action below.
                        if (tvhti.Node.Tag is HistoryTag)
                        {
                            HistoryTag tag = (HistoryTag)tvhti.Node.Tag;
                            if (tag.VMClickBox.Contains(e.Location))
                            {
                                vmobj = VoiceMailStorage.Instance.FindMessage(UserConfig.Instance.UserDN, tag.VoiceMailID);
                            }
                        }

                        if (vmobj != null)
                        {
                            // Yes, the user clicked on the voice mail image! Bring up the voice player!
                            OnQuickDialerVoiceMailClick(new QuickDialerVoiceMailClickEventArgs(vmobj));
                            return;
                        }

                        // Check if the mouse was near the phone or the IM icon...
                        PCMAction ePCMAction = PCMAction.Call;
                        ContactItem ci = null;
                        IContactPoint cp = GetNodeContactAndPointAndAction(tvhti.Node, out ePCMAction, out ci);
                        // A label click on an ordinary row raises the resolved action when hot
                        // tracking is on. The private-extension placeholder instead reports None
                        // with no point. Without hot tracking, the click only reports a selection.
                        if (cp != null)
                        {
                            if (m_bHotTrack)
                            {
                                if (string.Compare(cp.Address, HistoryRecord.PrivateExtension) != 0)
                                {
                                    OnQuickDialerActionEvent(new QuickDialerActionEventArgs(cp, ePCMAction, null));
                                    if (ci != null)
                                    {
                                        OnQuickDialerContactActionEvent(new QuickDialerContactActionEventArgs(ci, cp, ePCMAction, null));
                                    }
                                }
                                else
                                {
                                    OnQuickDialerActionEvent(new QuickDialerActionEventArgs(null, PCMAction.None, null));
                                }
                            }
                            else
                            {
                                OnQuickDialerSelectionEvent(new QuickDialerSelectionEventArgs(cp));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the node the preceding click already selected, with the same action and
        /// contact-action pairing as Enter. It does so only when ExecuteOnDoubleClick is set.
        /// </summary>
        private void m_wndTreeView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (m_bExecOnDblClick)
            {
                if (m_wndTreeView.SelectedNode != null)
                {
                    PCMAction ePCMAction = PCMAction.Call;
                    ContactItem ci = null;
                    IContactPoint cp = GetNodeContactAndPointAndAction(m_wndTreeView.SelectedNode, out ePCMAction, out ci);
                    OnQuickDialerActionEvent(new QuickDialerActionEventArgs(cp, ePCMAction, null));
                    if (ci != null)
                    {
                        OnQuickDialerContactActionEvent(new QuickDialerContactActionEventArgs(ci, cp, ePCMAction, null));
                    }
                }
            }
        }

        /// <summary>
        /// Draws the telephony presence icon at the left of rect. Then it moves rect 20 pixels
        /// right and narrows it by 20, so the next icon or the text starts after this slot. A null
        /// point, or telephony presence turned off in UserConfig, shows the Null-state image. With
        /// a 20-pixel row at y 40, the icon lands at (Left + 2, 42).
        /// </summary>
        private void DrawExtensionPresenceImage(IExtensionContactPoint ecp, ref Rectangle rect, ref DrawTreeNodeEventArgs e)
        {
            Point ptImg = new Point(rect.Left + (20 - ms_sizeImage.Width) / 2,
                rect.Top + (rect.Height - ms_sizeImage.Height) / 2);

            if (ecp != null)
            {
                if (UserConfig.Instance.AllowTelephonyPresence)
                {
                    e.Graphics.DrawImage(PCMUtilities.GetExtensionPresenceImage(ecp.ExtensionPresenceState), ptImg.X, ptImg.Y, 16, 16);
                }
                else
                {
                    e.Graphics.DrawImage(PCMUtilities.GetExtensionPresenceImage(CASPresence.Null), ptImg.X, ptImg.Y, 16, 16);
                }
            }
            else
            {
                e.Graphics.DrawImage(PCMUtilities.GetExtensionPresenceImage(CASPresence.Null), ptImg.X, ptImg.Y, 16, 16);
            }

            rect.X += 20;
            rect.Width -= 20;
        }

        /// <summary>
        /// IM presence icon in the same kind of 20-pixel slot. A null point shows the Null IM
        /// state.
        /// </summary>
        private void DrawIMPresenceImage(ISipContactPoint scp, ref Rectangle rect, ref DrawTreeNodeEventArgs e)
        {
            Point ptImg = new Point(rect.Left + (20 - ms_sizeImage.Width) / 2,
                rect.Top + (rect.Height - ms_sizeImage.Height) / 2);

            if (scp != null)
            {
                e.Graphics.DrawImage(PCMUtilities.GetIMPresenceImage(scp.IMPresenceState), ptImg.X, ptImg.Y, 16, 16);
            }
            else
            {
                e.Graphics.DrawImage(PCMUtilities.GetIMPresenceImage(IMPresenceState.Null), ptImg.X, ptImg.Y, 16, 16);
            }

            rect.X += 20;
            rect.Width -= 20;
        }

        /// <summary>
        /// Draws one icon blending both states, but only when both points exist. Otherwise the Null
        /// IM image fills the slot.
        /// </summary>
        private void DrawCombinedPresenceImage(IExtensionContactPoint ecp, ISipContactPoint scp, ref Rectangle rect, ref DrawTreeNodeEventArgs e)
        {
            Point ptImg = new Point(rect.Left + (20 - ms_sizeImage.Width) / 2,
                rect.Top + (rect.Height - ms_sizeImage.Height) / 2);

            if (ecp != null && scp != null)
            {
                e.Graphics.DrawImage(PCMUtilities.GetCombinedPresenceImage(ecp.ExtensionPresenceState, scp.IMPresenceState), ptImg.X, ptImg.Y, 16, 16);
            }
            else
            {
                e.Graphics.DrawImage(PCMUtilities.GetIMPresenceImage(IMPresenceState.Null), ptImg.X, ptImg.Y, 16, 16);
            }

            rect.X += 20;
            rect.Width -= 20;
        }

        /// <summary>
        /// Feature icons always consume their 20-pixel slot, even when the point is null and
        /// nothing is drawn. This keeps the text aligned from row to row.
        /// </summary>
        private void DrawIMImage(ISipContactPoint scp, ref Rectangle rect, ref DrawTreeNodeEventArgs e)
        {
            Point ptImg = new Point(rect.Left + (20 - ms_sizeImage.Width) / 2,
                rect.Top + (rect.Height - ms_sizeImage.Height) / 2);
                
            if (scp != null)
            {
                e.Graphics.DrawImage(PCMUtilities.GetCallActionImage(CallAction.StartIM), ptImg.X, ptImg.Y, 16, 16);
            }

            rect.X += 20;
            rect.Width -= 20;
        }

        /// <summary>
        /// Phone feature icon, drawn only for a row with an extension point. Its slot is advanced
        /// either way.
        /// </summary>
        private void DrawPhoneImage(IExtensionContactPoint ecp, ref Rectangle rect, ref DrawTreeNodeEventArgs e)
        {
            Point ptImg = new Point(rect.Left + (20 - ms_sizeImage.Width) / 2,
                rect.Top + (rect.Height - ms_sizeImage.Height) / 2);

            if (ecp != null)
            {
                e.Graphics.DrawImage(PCMUtilities.GetPhoneImage(), ptImg.X, ptImg.Y, 16, 16);
            }

            rect.X += 20;
            rect.Width -= 20;
        }

        /// <summary>
        /// Paints every row itself: background, expander glyph, presence and feature icons, then
        /// the text. Layout runs left to right through rcRem, which each drawing helper advances.
        /// The order of the steps below therefore fixes the x position of everything drawn after
        /// them.
        /// </summary>
        private void m_wndTreeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Point ptImg = Point.Empty;

            Rectangle rcBounds = e.Bounds;
            // Rows with empty bounds are left to the default drawing.
            if (rcBounds.IsEmpty)
            {
                e.DrawDefault = true;
                return;
            }

            // FullRowSelect is on, so the selection gradient covers the full e.Bounds, not just
            // the label.
            bool bSelected = ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected);
            if (bSelected)
            {
                using (Brush br = new System.Drawing.Drawing2D.LinearGradientBrush(
                    e.Bounds, UIUtilities.Selection1, UIUtilities.Selection2,
                    UIUtilities.SelectionGradientMode))
                {
                    e.Graphics.FillRectangle(br, e.Bounds);
                }
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            }


            // The glyph's x is the row's indentation plus half the spare room in one indent step.
            // With Indent 19 at level 1 and a row starting at 0, x = 19 + (19 - 16) / 2 = 20.
            if (e.Node.Nodes.Count > 0)
            {
                Rectangle rcIndent = e.Bounds;
                ptImg = new Point(rcIndent.Left + m_wndTreeView.Indent * e.Node.Level +
                    (m_wndTreeView.Indent - ms_sizeImage.Width) / 2,
                    e.Bounds.Top + (e.Bounds.Height - ms_sizeImage.Height) / 2);

                // The cursor is hit-tested again on every paint, so the hot glyph shows only while
                // the pointer is over this node's plus/minus area. MouseMove invalidates the row
                // when that changes.
                TreeViewHitTestInfo info = m_wndTreeView.HitTest(m_wndTreeView.PointToClient(Cursor.Position));

                if (info != null && info.Node != null && info.Node == e.Node &&
                    info.Location == TreeViewHitTestLocations.PlusMinus)
                {
                    if (e.Node.IsExpanded)
                    {
                        e.Graphics.DrawImageUnscaled(bmpExpanderHot, ptImg);
                    }
                    else
                    {
                        e.Graphics.DrawImageUnscaled(bmpCollapserHot, ptImg);
                    }
                }
                else
                {
                    if (e.Node.IsExpanded)
                    {
                        e.Graphics.DrawImageUnscaled(bmpExpander, ptImg);
                    }
                    else
                    {
                        e.Graphics.DrawImageUnscaled(bmpCollapser, ptImg);
                    }
                }
            }

            // Content starts one indent step past the row's level, beyond the glyph column: Left +
            // Indent for level 0, and Left + 2 × Indent for level 1.
            Rectangle rcRem = e.Bounds;
            rcRem.Width -= m_wndTreeView.Indent * (e.Node.Level + 1);
            rcRem.X += m_wndTreeView.Indent * (e.Node.Level + 1);

            ContactItem ci = GetNodeContact(e.Node);

            // Presence icons need ShowPresence, plus either telephony presence allowed in
            // UserConfig or SIP presence shown.
            if (ShowPresence)
            {
                if (UserConfig.Instance.AllowTelephonyPresence || m_bShowSipPresence)
                {
                    // Top-level rows use the contact's default extension point and default SIP
                    // point. PCMUtilities.GetPresenceToDisplay picks separate, single or combined
                    // icons from the two states and the two switches. A missing point leaves its
                    // state at Null. In the Both case, the IM icon is added only when SIP presence
                    // is shown.
                    if (e.Node.Level == 0)
                    { // Top level node, present a blendig of Ext and IM...
                        IExtensionContactPoint ecp = null;
                        ISipContactPoint scp = null;

                        CASPresence eTelephonyPresence = CASPresence.Null;
                        IMPresenceState eIMPresence = IMPresenceState.Null;

                        if (ci != null)
                        {
                            ecp = ci.DefaultContactPoint as IExtensionContactPoint;
                            scp = ci.DefaultSipContactPoint;
                        }

                        if (ecp != null)
                        {
                            eTelephonyPresence = ecp.ExtensionPresenceState;
                        }

                        if (scp != null)
                        {
                            eIMPresence = scp.IMPresenceState;
                        }

                        // Determine the presence to display...
                        PresenceDisplay ePresenceToDisplay = PresenceDisplay.None;
                        ePresenceToDisplay = PCMUtilities.GetPresenceToDisplay(eIMPresence, eTelephonyPresence, UserConfig.Instance.AllowTelephonyPresence, ShowSipPresence);
                        switch (ePresenceToDisplay)
                        {
                            case PresenceDisplay.Both:
                                DrawExtensionPresenceImage(ecp, ref rcRem, ref e);
                                if (m_bShowSipPresence)
                                {
                                    DrawIMPresenceImage(scp, ref rcRem, ref e);
                                }

                                break;

                            case PresenceDisplay.IM:
                                DrawIMPresenceImage(scp, ref rcRem, ref e);
                                break;

                            case PresenceDisplay.Telephony:
                                DrawExtensionPresenceImage(ecp, ref rcRem, ref e);
                                break;

                            case PresenceDisplay.Combined:
                                DrawCombinedPresenceImage(ecp, scp, ref rcRem, ref e);
                                break;
                        }
                    }
                    else if (e.Node.Level == 1)
                    {
                        // Level one nodes display the presence icon of their contact point...
                        IContactPoint cp = e.Node.Tag as IContactPoint;
                        // Point rows draw their own state. Extension points draw only when
                        // telephony presence is allowed, and SIP points only when SIP presence is
                        // shown. The 20-pixel slot is consumed either way, so the point labels
                        // line up.
                        if (cp != null)
                        {
                            IExtensionContactPoint ecp = cp as IExtensionContactPoint;
                            if (ecp != null)
                            {
                                if (UserConfig.Instance.AllowTelephonyPresence)
                                {
                                    ptImg = new Point(rcRem.Left + (20 - ms_sizeImage.Width) / 2,
                                        rcRem.Top + (rcRem.Height - ms_sizeImage.Height) / 2);
                                    e.Graphics.DrawImage(PCMUtilities.GetExtensionPresenceImage(ecp.ExtensionPresenceState), ptImg.X, ptImg.Y, 16, 16);
                                }
                            }
                            else if (ShowSipPresence)
                            {
                                ISipContactPoint scp = cp as ISipContactPoint;
                                if (scp != null)
                                {
                                    ptImg = new Point(rcRem.Left + (20 - ms_sizeImage.Width) / 2,
                                        rcRem.Top + (rcRem.Height - ms_sizeImage.Height) / 2);
                                    e.Graphics.DrawImage(PCMUtilities.GetIMPresenceImage(scp.IMPresenceState), ptImg.X, ptImg.Y, 16, 16);
                                }
                            }
                        }
                        rcRem.X += 20;
                        rcRem.Width -= 20;
                    }
                    else
                    { // Level two and greater nodes - no icon display...
                        // Deeper rows, which are the action nodes, skip one indent step instead of
                        // an icon slot.
                        rcRem.X += m_wndTreeView.Indent;
                        rcRem.Width -= m_wndTreeView.Indent;
                    }
                }
            }

            // Phone and IM feature icons on top-level rows each take another 20-pixel slot. ci
            // comes from GetNodeContact, so both contact rows and history rows supply it.
            if (m_bShowFeatures && (e.Node.Level == 0))
            {
                DrawPhoneImage(ci.DefaultExtensionContactPoint, ref rcRem, ref e);
                DrawIMImage(ci.DefaultSipContactPoint, ref rcRem, ref e);
            }


            // An expanded contact row shows only the contact's DisplayString, since its points are
            // listed in the child rows below.
            string strText = e.Node.Text;
            if (e.Node.Level == 0 && e.Node.IsExpanded && ci != null)
            {
                strText = ci.DisplayString;
            }

            Size sizeShow = Size.Empty;
            int wndAccumulatedWidth = 0;
            Point ptShowText = Point.Empty;
            bool bNormalText = true;
            // History rows with a voicemail id are drawn in two parts. The call-type text is drawn
            // underlined in the hot-track colour, and its rectangle becomes VMClickBox. The rest
            // of the text is drawn right after it. With call type "Out" and text "Out Desk - 200",
            // "Out" is underlined and " Desk - 200" starts at Left plus the measured width of
            // "Out".
            HistoryTag tag = e.Node.Tag as HistoryTag;
            if (tag != null)
            {
                // Cleared first, so a row whose voicemail has gone keeps no stale click area.
                tag.VMClickBox = Rectangle.Empty;
                if (! string.IsNullOrEmpty(tag.VoiceMailID))
                {
                    // Do not draw the regular history item, we are going to draw it specially in
                    // 2 parts...
                    bNormalText = false;
                    string strRemainingText = strText;

                    // Substring cuts by the call-type length from the start of the text.
                    // AddHistoryNode always puts the call type first, so this removes exactly that
                    // prefix.
                    if (strText.Contains(tag.MoreContactInfo.ContactLink.CallTypeDisplayable))
                    { // When a call direction is indicated in the name string, we don't want
                        // this part to participate in the formatting of our underline text...
                        strRemainingText = strText.Substring(tag.MoreContactInfo.ContactLink.CallTypeDisplayable.Length);
                    }

                    // The underlined font is disposed after drawing. Its measured width is kept to
                    // place the remaining text.
                    using (Font fontAlt = new Font(this.Font, FontStyle.Underline))
                    {
                        sizeShow = UIUtilities.MeasureDisplayStringSize(e.Graphics, tag.MoreContactInfo.ContactLink.CallTypeDisplayable, fontAlt);
                        wndAccumulatedWidth = sizeShow.Width;
                        ptShowText = new Point(rcRem.Left, rcRem.Top + (rcRem.Height - sizeShow.Height) / 2);
                        e.Graphics.DrawString(tag.MoreContactInfo.ContactLink.CallTypeDisplayable, fontAlt, SystemBrushes.HotTrack, ptShowText);

                        tag.VMClickBox = new Rectangle(ptShowText, sizeShow);
                    }

                    sizeShow = UIUtilities.MeasureDisplayStringSize(e.Graphics, strRemainingText, this.Font);
                    ptShowText = new Point(rcRem.Left + wndAccumulatedWidth, rcRem.Top + (rcRem.Height - sizeShow.Height) / 2);
                    wndAccumulatedWidth += sizeShow.Width;
                    e.Graphics.DrawString(strRemainingText, this.Font, SystemBrushes.WindowText, ptShowText);                                      
                }
            }

            // Rows without voicemail get one plain string, vertically centred in whatever width
            // rcRem has left.
            if (bNormalText)
            {
                sizeShow = UIUtilities.MeasureDisplayStringSize(e.Graphics, strText, this.Font);
                wndAccumulatedWidth = sizeShow.Width;
                ptShowText = new Point(rcRem.Left, rcRem.Top + (rcRem.Height - sizeShow.Height) / 2);
                e.Graphics.DrawString(strText, this.Font, SystemBrushes.WindowText, ptShowText);
            }
        }

        /// <summary>
        /// Adds the full-width band of the node to region, and recursively that of every
        /// descendant, collapsed ones included.
        /// </summary>
        private void CollectNodesRegion(TreeNode node, ref Region region)
        {
            Rectangle rcBounds = node.Bounds;
            rcBounds.X = m_wndTreeView.Left;
            rcBounds.Width = m_wndTreeView.Width;
            region.Union(rcBounds);

            if (node.Nodes != null)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    CollectNodesRegion(childNode, ref region);
                }
            }
        }
        
        /// <summary>
        /// Invalidates a node's full-width row, together with its descendants when it has any.
        /// Icons right of the label and the expanded children then repaint together. The Region is
        /// disposed in finally, after Invalidate has used it.
        /// </summary>
        private void InvalidateWholeNode (TreeNode node)
        {
            if (node != null)
            {
                Rectangle rcBounds = node.Bounds;

                rcBounds.X = m_wndTreeView.Left;
                rcBounds.Width = m_wndTreeView.Width;

                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    Region reg = new Region(rcBounds);
                    try
                    {
                        foreach (TreeNode childNode in node.Nodes)
                        {
                            CollectNodesRegion(childNode, ref reg);
                        }
                        m_wndTreeView.Invalidate(reg);
                    }
                    finally
                    {
                        reg.Dispose();
                    }
                }
                else
                {
                    m_wndTreeView.Invalidate(rcBounds);
                }
            }
        }

        /// <summary>
        /// Tracks which top-level row is hot and repaints rows whose hot state changed. With
        /// HotTrack on, it also selects the row under the pointer and arms the hover-expand timer.
        /// </summary>
        private void m_wndTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            TreeNode tnFunctionHover = null;
            TreeNode tnHit = null;
            bool bExtHot = false;
            bool bIMHot = false;

            TreeViewHitTestInfo hit = m_wndTreeView.HitTest(e.Location);
            if (hit != null)
            {
                tnHit = hit.Node;
            }

            // Deal with the "ragged" bottom end of the treeview...
            if ((hit != null) && (tnHit != null))
            {
                if (tnHit.Level == 0)
                {
                    Rectangle rc = tnHit.Bounds;
                    if (rc.Height > 0)
                    {
                        if (((e.Y - rc.Top) * 100 / tnHit.Bounds.Height) < 20)
                        {
                            if (tnHit.PrevNode != null)
                            {
                                tnHit = tnHit.PrevNode;
                            }
                        }
                    }
                }
            }

            // Only top-level rows become hot. IM is hot on the image area when the row has an IM
            // point. The extension area is the part of the label left of Indent + 39, so X below
            // 58 with an Indent of 19, and it is hot when the row has an extension point.
            if ((hit != null) && (tnHit != null))
            {
                if (tnHit.Level == 0)
                {
                    tnFunctionHover = tnHit;
                    if (hit.Location == TreeViewHitTestLocations.Image)
                    {
                        if (GetNodeIMContactPoint(tnHit) != null)
                        {
                            bIMHot = true;
                        }
                    }
                    else if (hit.Location == TreeViewHitTestLocations.Label)
                    {
                        if (e.Location.X < (m_wndTreeView.Indent + 39))
                        {
                            if (GetNodeExtensionContactPoint(tnHit) != null)
                            {
                                bExtHot = true;
                            }
                        }
                    }
                }
            }

            // When the hot row or either hot flag changes, the new row is repainted, and the old
            // one too if it differs, so no stale highlight remains.
            if (m_treeNodeHot != tnFunctionHover ||
                m_bExtImgHot != bExtHot ||
                m_bIMImgHot != bIMHot)
            {
                if (tnFunctionHover != null)
                {
                    InvalidateWholeNode(tnFunctionHover);
                }

                if (m_treeNodeHot != null && m_treeNodeHot != tnFunctionHover)
                {
                    InvalidateWholeNode(m_treeNodeHot);
                }
            }

            m_treeNodeHot = tnFunctionHover;
            m_bIMImgHot = bIMHot;
            m_bExtImgHot = bExtHot;

            // Runs only when the pointer has actually moved, since MouseMove can repeat at the
            // same point. Each move first stops the hover timer, so the 750 ms count restarts. A
            // node therefore expands only after the pointer rests on its expander.
            if (m_bHotTrack && !m_ptTreeHover.Equals(e.Location))
            {
                m_ptTreeHover = e.Location;
                m_timerItemHover.Enabled = false;
                if ((hit != null) && (tnHit != null))
                {
                    m_wndTreeView.SelectedNode = tnHit;

                    // The timer is armed only over the plus/minus area of a collapsed node that
                    // has children and is not the node hover last expanded. Any other spot just
                    // repaints the row under the pointer.
                    if ((tnHit != m_treeNodeExpanded) && (hit.Location == TreeViewHitTestLocations.PlusMinus))
                    {
                        m_treeNodeExpanded = null;
                        // The row is repainted so the hot expander glyph appears while the timer
                        // counts down.
                        if ((tnHit.FirstNode != null) && !tnHit.IsExpanded)
                        {
                            InvalidateWholeNode(tnHit);
                            m_timerItemHover.Enabled = true;
                        }
                    }
                    else
                    {
                        InvalidateWholeNode(tnHit);
                    }
                }
            }
        }

        /// <summary>
        /// Fires once per arming. It hit-tests where the mouse is now and expands that node if it
        /// is collapsed and has children, recording it in m_treeNodeExpanded. The handle check
        /// avoids hit-testing a tree whose window is gone. The timer is switched off in every case.
        /// </summary>
        private void m_timerItemHover_Tick(object sender, EventArgs e)
        {
            if (m_wndTreeView.IsHandleCreated)
            {
                TreeViewHitTestInfo hit = m_wndTreeView.HitTest(m_wndTreeView.PointToClient(Control.MousePosition));
                if (hit != null)
                {
                    if ((hit.Node != null) && (hit.Node.FirstNode != null) && (!hit.Node.IsExpanded))
                    {
                        hit.Node.Expand();
                        m_treeNodeExpanded = hit.Node;
                    }
                }
            }
            m_timerItemHover.Enabled = false;
        }

        #region IQuickDialerList Members

        /// <summary>
        /// Raised for every action with the point and action but no contact.
        /// QuickDialerContactActionEvent follows when a contact is known.
        /// </summary>
        public event QuickDialerActionEventHandler QuickDialerActionEvent;

        public event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;

        public event QuickDialerSelectionEventHandler QuickDialerSelectionEvent;

        public bool KeyNavigating
        {
            get
            {
                return m_bKeyNavigating;
            }
            set
            {
                m_bKeyNavigating = value;
            }
        }

        /// <summary>
        /// Lets callers holding the list interface reach the WinForms control in order to host it.
        /// </summary>
        public Control ThisControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Call, unless the selected node is an action node, in which case it is that node's
        /// PCMAction tag.
        /// </summary>
        public PCMAction SelectedAction
        {
            get
            {
                PCMAction ePCMAction = PCMAction.Call;
                GetNodeContactPointAndAction(m_wndTreeView.SelectedNode, out ePCMAction);
                return ePCMAction;
            }
        }

        /// <summary>
        /// Null when nothing is selected. A contact row yields the contact itself, and a history
        /// row its ContactItem.
        /// </summary>
        public IContactPoint SelectedContactPoint
        {
            get
            {
                return GetNodeContactPoint(m_wndTreeView.SelectedNode);
            }
        }

        /// <summary>
        /// Null for history rows, because GetNodeContactAndPointAndAction does not unwrap their
        /// HistoryTag.
        /// </summary>
        public ContactItem SelectedContact
        {
            get
            {
                ContactItem ci = null;
                GetNodeContactAndPoint(m_wndTreeView.SelectedNode, out ci);
                return ci;
            }
        }

        /// <summary>
        /// Searches only top-level rows, and the first match wins. Phone and extension addresses
        /// are compared through PhoneNumberObject.AreSamePhoneNumber rather than by string
        /// equality. Other point types need an exact, case-sensitive match. Returns null if nothing
        /// matches.
        /// </summary>
        public IContactPoint GetContactPointWithAddress(string sAddress)
        {
            foreach (TreeNode node in m_wndTreeView.Nodes)
            {
                IContactPoint cp = GetNodeContactPoint(node);
                if (cp != null)
                {
                    switch (cp.ContactPointType)
                    {
                        case ContactPointType.Phone:
                        case ContactPointType.Extension:
                            {
                                if (PhoneNumberObject.AreSamePhoneNumber(cp.Address, sAddress))
                                {
                                    return cp;
                                }
                                break;
                            }

                        default:
                            {
                                if (sAddress.Equals(cp.Address))
                                {
                                    return cp;
                                }
                                break;
                            }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// When on, a click acts immediately, and hovering selects rows and expands nodes. When
        /// off, clicks only report a selection.
        /// </summary>
        public bool HotTrack
        {
            get
            {
                return m_bHotTrack;
            }
            set
            {
                m_bHotTrack = value;
            }
        }

        /// <summary>
        /// Read only while SetContacts or AddHistoryNode build nodes. Changing it later does not
        /// rebuild the tree.
        /// </summary>
        public bool ShowFunctionButtons
        {
            get
            {
                return m_bShowFunctionButtons;
            }
            set
            {
                m_bShowFunctionButtons = value;
            }
        }

        /// <summary>
        /// Also passed to PCMUtilities.GetPresenceToDisplay, and gates the SIP icons on point rows.
        /// </summary>
        public bool ShowSipPresence
        {
            get
            {
                return m_bShowSipPresence;
            }
            set
            {
                m_bShowSipPresence = value;
            }
        }

        /// <summary>
        /// Read on every paint, so changing it takes effect at the next repaint.
        /// </summary>
        public bool ShowPresence
        {
            get
            {
                return m_bShowPresence;
            }
            set
            {
                m_bShowPresence = value;
            }
        }

        public bool ExecuteOnDoubleClick
        {
            get
            {
                return m_bExecOnDblClick;
            }
            set
            {
                m_bExecOnDblClick = value;
            }
        }

        /// <summary>
        /// When set, SetContacts selects the first row, and AdvanceItemSelection wraps around
        /// instead of leaving nothing selected.
        /// </summary>
        public bool ForceSelection
        {
            get
            {
                return m_bForceSelection;
            }
            set
            {
                m_bForceSelection = value;
            }
        }

        /// <summary>
        /// Adds phone and IM feature icons to top-level rows in DrawNode.
        /// </summary>
        public bool ShowFeatures
        {
            get
            {
                return m_bShowFeatures;
            }
            set
            {
                m_bShowFeatures = value;
            }
        }

        /// <summary>
        /// Read by SetContacts. When false, contact rows get no point children.
        /// </summary>
        public bool ShowTreeExpander
        {
            get
            {
                return m_bShowTreeExpander;
            }
            set
            {
                m_bShowTreeExpander = value;
            }
        }

        /// <summary>
        /// Defaults to true. Lets SetContacts auto-select a lone contact when the caller marks it
        /// eligible.
        /// </summary>
        public bool SelectSingleContacts
        {
            get
            {
                return m_bSelectSingleContacts;
            }

            set
            {
                m_bSelectSingleContacts = value;
            }
        }

        /// <summary>
        /// Callable from any thread. Off the UI thread it re-queues itself with BeginInvoke and
        /// returns at once. On the UI thread it sets the new IM state on every top-level contact
        /// whose default SIP address equals sipUri exactly, and repaints those rows. The disposal
        /// check comes first, so nothing is queued to a dead control.
        /// </summary>
        public void UpdateSipPresence(string sipUri, IMPresenceState p)
        {
            if (IsDisposed || Disposing ||
                m_wndTreeView.IsDisposed || m_wndTreeView.Disposing)
            {
                return;
            }
            
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new UpdateSipPresenceInvoker(UpdateSipPresence), new object [] {sipUri, p});
                return;
            }

            // Opens a batch, during which the tree stops redrawing until EndUpdate. Only the first
            // update of a batch calls BeginUpdate, so exactly one EndUpdate closes it.
            if (! m_bPendingPresenceUpdate)
            {
                m_wndTreeView.BeginUpdate();
                m_bPendingPresenceUpdate = true;
                m_lTickLastPresenceUpdate = Environment.TickCount;
            }

            try
            {
                foreach (TreeNode tnNode in m_wndTreeView.Nodes)
                {
                    ContactItem ci = GetNodeContact(tnNode);

                    if (ci != null)
                    {
                        if ((ci.DefaultSipContactPoint != null) && ci.DefaultSipContactPoint.Address.Equals(sipUri))
                        {
                            ci.DefaultSipContactPoint.SetIMPresenceState(p);
                            InvalidateWholeNode(tnNode);
                        }
                    }
                }
            }
            finally
            {
                // A batch closes here once it has been open more than 250 ms; otherwise the 50 ms
                // timer is restarted. With updates at 0, 30 and 60 ms, the timer keeps restarting
                // and ends the batch at about 110 ms. A steady stream every 30 ms is closed by the
                // first update after 250 ms. If TickCount wraps, the difference turns negative and
                // the timer closes the batch.
                if (Environment.TickCount - m_lTickLastPresenceUpdate > 250)
                {
                    m_wndTreeView.EndUpdate();
                    m_bPendingPresenceUpdate = false;
                    m_lTickLastPresenceUpdate = Environment.TickCount;
                }
                else
                {
                    m_timerOptimizePresenceDisplay.Stop();
                    m_timerOptimizePresenceDisplay.Start();
                }
            }
        }

        /// <summary>
        /// Telephony counterpart of UpdateSipPresence, with the same threading and batching. It
        /// matches a top-level contact by Id and each extension point by its ContactPoint Id, then
        /// sets both the presence and the feature flags. Only rows that actually changed are
        /// repainted.
        /// </summary>
        public void UpdateContactTelephonyPresence(string nCID, int nCPID, CASPresence tp, FlagsFindFeatures eFeatures)
        {
            if (IsDisposed || Disposing ||
                m_wndTreeView.IsDisposed || m_wndTreeView.Disposing)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new UpdateContactTelephonyPresenceInvoker(UpdateContactTelephonyPresence), new object [] {nCID, nCPID, tp, eFeatures});
                return;
            }

            if (!m_bPendingPresenceUpdate)
            {
                m_wndTreeView.BeginUpdate();
                m_bPendingPresenceUpdate = true;
                m_lTickLastPresenceUpdate = Environment.TickCount;
            }

            try
            {
                foreach (TreeNode tnNode in m_wndTreeView.Nodes)
                {
                    ContactItem ci = GetNodeContact(tnNode);
                    if (ci != null)
                    {
                        ContactItem cin = ci;
                        if (cin != null && cin.Id == nCID)
                        {
                            bool bPresenceModified = false;
                            foreach (IContactPoint cpi in ci.ContactPoints)
                            {
                                IExtensionContactPoint ecp = cpi as IExtensionContactPoint;
                                if (ecp != null)
                                {
                                    if (((ContactPoint)cpi).Id == nCPID)
                                    {
                                        ecp.ExtensionPresenceState = tp;
                                        ecp.SetFeatures(eFeatures);
                                        bPresenceModified = true;
                                    }
                                }
                            }
                            if (bPresenceModified)
                            {
                                InvalidateWholeNode(tnNode);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (Environment.TickCount - m_lTickLastPresenceUpdate > 250)
                {
                    m_wndTreeView.EndUpdate();
                    m_bPendingPresenceUpdate = false;
                    m_lTickLastPresenceUpdate = Environment.TickCount;
                }
                else
                {
                    m_timerOptimizePresenceDisplay.Stop();
                    m_timerOptimizePresenceDisplay.Start();
                }
            }
        }

        /// <summary>
        /// Delegates that BeginInvoke needs to re-enter the update methods with their original
        /// arguments on the UI thread.
        /// </summary>
        private delegate void UpdateSipPresenceInvoker(string sipUri, IMPresenceState p);
        private delegate void UpdateContactTelephonyPresenceInvoker(string nCID, int nCPID, CASPresence tp, FlagsFindFeatures eFeatures);            

        /// <summary>
        /// Text for a contact and a point together: "Desk" and "200" give "Desk : 200". If either
        /// part is null or empty, the other is returned alone. When both are missing, the result is
        /// whatever the point part was, null or empty.
        /// </summary>
        private static string FormatContactAndPoint(ContactItem ci, IContactPoint cp)
        {
            string strContact = null;
            string strContactPoint = null;

            if (ci != null)
            {
                strContact = ci.DisplayString;
            }

            if (cp != null)
            {
                strContactPoint = ContactSearch.FormatContactPoint(cp);
            }

            if (string.IsNullOrEmpty(strContact))
            {
                return strContactPoint;
            }
            else if (string.IsNullOrEmpty(strContactPoint))
            {
                return strContact;
            }

            return strContact + " : " + strContactPoint;
        }

        /// <summary>
        /// Rebuilds the tree in contact mode inside one BeginUpdate/EndUpdate pair. Each contact
        /// becomes a top-level row tagged with its ContactItem. With ShowTreeExpander its points
        /// become children, and with ShowFunctionButtons each point offering more than Call gets
        /// one child per action. A null list leaves the tree empty.
        /// </summary>
        public void SetContacts(List<ContactItem> listItems, bool bSingleSelectEligible)
        {
            m_bHistoryMode = false;
            m_wndTreeView.BeginUpdate();
            try
            {
                bool bSingleSelect = false;
                m_wndTreeView.Nodes.Clear();
                if (listItems != null)
                {
                    foreach (ContactItem ci in listItems)
                    {
                        // Row text is the contact with its default point, such as "Desk : 200".
                        // DrawNode shows only DisplayString once the row is expanded.
                        TreeNode tndCntItem = new TreeNode(FormatContactAndPoint(ci, ci.DefaultContactPoint), 0, 0);

                        tndCntItem.Tag = ci;

                        if (ci.ContactPointCount >= 1 && ShowTreeExpander)
                        {
                            foreach (IContactPoint cp in ci.ContactPoints)
                            {
                                TreeNode tndCntPoint = new TreeNode(ContactSearch.FormatContactPoint(cp), 0, 0);
                                tndCntPoint.Tag = cp;

                                if (m_bShowFunctionButtons)
                                {
                                    List<PCMAction> listEnabledActions = GetSupportedActions(cp, cp);

                                    // Only extension points can pass this test, since
                                    // GetSupportedActions returns just Call for other types.
                                    if (listEnabledActions.Count > 1)
                                    {
                                        foreach (PCMAction pcma in listEnabledActions)
                                        {
                                            TreeNode tndACtion = new TreeNode(EnumFormatter.Format(pcma));

                                            tndACtion.Tag = pcma;
                                            tndCntPoint.Nodes.Add(tndACtion);

                                        }
                                        // A contact with a single point shows that point's actions
                                        // already expanded.
                                        if (ci.ContactPointCount == 1)
                                        {
                                            tndCntPoint.Expand();
                                        }
                                    }
                                }
                                tndCntItem.Nodes.Add(tndCntPoint);
                            }

                            // A list of exactly one contact is expanded, but only inside this
                            // branch, that is, when point children were built. It is selected only
                            // when SelectSingleContacts and bSingleSelectEligible are both true.
                            if (listItems.Count == 1)
                            {
                                if (m_bSelectSingleContacts)
                                {
                                    if (bSingleSelectEligible)
                                    {
                                        bSingleSelect = true;
                                    }
                                }
                                tndCntItem.Expand();
                            }
                        }
                        m_wndTreeView.Nodes.Add(tndCntItem);
                    }
                }

                // Selecting here raises AfterSelect, so listeners get a selection event for the
                // first row.
                if ((m_bForceSelection) || bSingleSelect)
                {
                    if (m_wndTreeView.Nodes.Count > 0)
                    {
                        m_wndTreeView.SelectedNode = m_wndTreeView.Nodes[0];
                    }
                }

            }
            finally
            {
                m_wndTreeView.EndUpdate();
            }
        }

        /// <summary>
        /// True after SetHistory and false after SetContacts.
        /// </summary>
        public bool HistoryMode
        {
            get
            {
                return m_bHistoryMode;
            }
        }

        /// <summary>
        /// Rebuilds the tree in history mode with one row per dictionary value, in the dictionary's
        /// enumeration order; the keys are not shown. bSupportsIM decides whether IM points appear
        /// among each entry's children.
        /// </summary>
        internal void SetHistory(Dictionary<string, ContactItem> listItems, bool bSupportsIM)
        {
            m_bHistoryMode = true;
            m_wndTreeView.BeginUpdate();
            try
            {
                m_wndTreeView.Nodes.Clear();
                foreach (string str in listItems.Keys)
                {
                    AddHistoryNode(listItems[str], false, bSupportsIM);
                }
            }
            finally
            {
                m_wndTreeView.EndUpdate();
            }
        }

        /// <summary>
        /// Returns an empty string when the contact has no ContactLink, so the row text then starts
        /// with the separating space.
        /// </summary>
        private string CallTypeDisplayable(ContactItem ci)
        {
            string strCallType = string.Empty;
            if (ci.ContactLink != null)
            {
                strCallType = ci.ContactLink.CallTypeDisplayable;
            }

            return strCallType;
        }

        /// <summary>
        /// Builds one history row. Its text is the call type, a space, the formatted name followed
        /// by " - " when there is a name, and then the default phone number, such as "Out Desk -
        /// 200". Point children are added only when the contact has more than one point, with
        /// action children as in SetContacts. bFront puts the row at the top instead of the end.
        /// </summary>
        private void AddHistoryNode(ContactItem contItem, bool bFront, bool bSupportsIM)
        {
            TreeNode tndCntItem;
            ContactItem ci = contItem;
            StringBuilder sb = new StringBuilder();

            sb.Append(CallTypeDisplayable(contItem));
            sb.Append(" ");
           
            if (! string.IsNullOrEmpty(contItem.Name))
            {
                 sb.Append(PCMUtilities.GetFormatedDNString(contItem.Name));
                 sb.Append(" - ");
            }
            sb.Append(ContactSearch.FormatContactPoint(contItem.DefaultPhoneNumberContactPoint));

            tndCntItem = new TreeNode(sb.ToString(), 0, 0);
            if ((ci != null) && (ci.ContactPointCount > 1))
            {
                foreach (IContactPoint cp in ci.ContactPoints)
                {
                    // IM points are left out unless the caller says IM is supported. All other
                    // point types are always listed.
                    if ((bSupportsIM) || (cp.ContactPointType != ContactPointType.IM))
                    {
                        TreeNode tnd = new TreeNode(ContactSearch.FormatContactPoint(cp), 0, 0);
                        tnd.Tag = cp;

                        if (m_bShowFunctionButtons)
                        {
                            List<PCMAction> listEnabledActions = GetSupportedActions(cp, cp);

                            if (listEnabledActions.Count > 1)
                            {
                                foreach (PCMAction pcma in listEnabledActions)
                                {
                                    TreeNode tndCPAction = new TreeNode(EnumFormatter.Format(pcma));
                                    tndCPAction.Tag = pcma;
                                    tnd.Nodes.Add(tndCPAction);
                                }

                                if (ci.ContactPointCount == 1)
                                {
                                    tnd.Expand();
                                }
                            }
                        }

                        tndCntItem.Nodes.Add(tnd);
                    }
                }
            }
            // The HistoryTag lets DrawNode find the voicemail id and lets MouseClick find the
            // click box and contact.
            tndCntItem.Tag = new HistoryTag(contItem);
            if (bFront)
            {
                m_wndTreeView.Nodes.Insert(0, tndCntItem);
            }
            else
            {
                m_wndTreeView.Nodes.Add(tndCntItem);
            }
        }

        /// <summary>
        /// Moves the selection one visible row down or up and returns the new row's "contact :
        /// point" text. It returns null when no row with a point is selected. Past either end the
        /// selection is cleared, unless ForceSelection wraps it: forward to the first top-level
        /// row, backward to the last top-level row, not its last visible descendant. With nothing
        /// selected, it starts at the first or last top-level row.
        /// </summary>
        public string AdvanceItemSelection(bool bForward)
        {
            if (bForward)
            {
                if (m_wndTreeView.SelectedNode != null)
                {
                    m_wndTreeView.SelectedNode = m_wndTreeView.SelectedNode.NextVisibleNode;
                    if (m_bForceSelection)
                    {
                        if (m_wndTreeView.SelectedNode == null && m_wndTreeView.Nodes.Count > 0)
                        {
                            m_wndTreeView.SelectedNode = m_wndTreeView.Nodes[0];
                        }
                    }
                }
                else
                {
                    if (m_wndTreeView.Nodes.Count > 0)
                    {
                        m_wndTreeView.SelectedNode = m_wndTreeView.Nodes[0];
                    }
                }
            }
            else
            {
                if (m_wndTreeView.SelectedNode != null)
                {
                    m_wndTreeView.SelectedNode = m_wndTreeView.SelectedNode.PrevVisibleNode;
                    if (m_bForceSelection)
                    {
                        if (m_wndTreeView.SelectedNode == null && m_wndTreeView.Nodes.Count > 0)
                        {
                            m_wndTreeView.SelectedNode = m_wndTreeView.Nodes[m_wndTreeView.Nodes.Count - 1];
                        }
                    }
                }
                else
                {
                    if (m_wndTreeView.Nodes.Count > 0)
                    {
                        m_wndTreeView.SelectedNode = m_wndTreeView.Nodes[m_wndTreeView.Nodes.Count - 1];
                    }
                }
            }

            if (m_wndTreeView.SelectedNode != null)
            {
                ContactItem ci = null;
                IContactPoint cp = GetNodeContactAndPoint(m_wndTreeView.SelectedNode, out ci);
                if (cp != null)
                {
                    return FormatContactAndPoint(ci, cp);
                }
            }
            return null;
        }

        /// <summary>
        /// Forward expands the selected row. Back collapses it if it is expanded, otherwise moves
        /// the selection to its parent, so repeated back steps climb to the top level.
        /// </summary>
        public void AdvanceItemSubSelection(bool bForward)
        {
            if (bForward)
            {
                if (m_wndTreeView.SelectedNode != null)
                {
                    m_wndTreeView.SelectedNode.Expand();
                }
            }
            else
            {
                if (m_wndTreeView.SelectedNode != null)
                {
                    if (m_wndTreeView.SelectedNode.IsExpanded)
                    {
                        m_wndTreeView.SelectedNode.Collapse();
                    }
                    else if (m_wndTreeView.SelectedNode.Parent != null)
                    {
                        m_wndTreeView.SelectedNode = m_wndTreeView.SelectedNode.Parent;
                    }
                }
            }
        }


        public void BestFitContent()
        {

        }

        public void EliminateBorder()
        {

        }

        /// <summary>
        /// Each wheel notch moves exactly one row, as AdvanceItemSelection does.
        /// </summary>
        public void OnMouseWheel(bool bForward)
        {
            AdvanceItemSelection(bForward);
        }

        /// <summary>
        /// Repaints every row and its children so drawing picks up changed state without rebuilding
        /// the nodes.
        /// </summary>
        public void RefreshRedialState()
        {
            foreach (TreeNode tn in m_wndTreeView.Nodes)
            {
                InvalidateWholeNode(tn);
            }
        }

        /// <summary>
        /// Refills listIM with the IM addresses of history rows whose presence should be watched.
        /// Only the first IM point of each contact is considered. It counts when it allows the
        /// IMBuddy feature or BuddyConfig knows a buddy for the contact's ContactLink. Duplicate
        /// addresses are added once.
        /// </summary>
        public void GetRedialIMMonitors(List<string> listIM)
        {
            listIM.Clear();
            foreach (TreeNode tn in m_wndTreeView.Nodes)
            {
                HistoryTag tag = tn.Tag as HistoryTag;
                if (tag != null)
                {
                    ContactItem ci = tag.MoreContactInfo;
                    if (ci != null)
                    {
                        foreach (IContactPoint cp in ci.ContactPoints)
                        {
                            if (cp.ContactPointType == ContactPointType.IM)
                            {
                                bool bReceivesPresence = false;
                                if (ContactSearch.IsContactPointFeatureAllowed(cp, FlagsFindFeatures.IMBuddy))
                                {
                                    bReceivesPresence = true;
                                }
                                else if ((ci.ContactLink != null) &&
                                    (BuddyConfig.Instance.FindBuddyWithContactLink(ci.ContactLink.ContactID) != null))
                                {
                                    bReceivesPresence = true;
                                }

                                if (bReceivesPresence)
                                {
                                    if (listIM.Contains(cp.Address) == false)
                                    {
                                        listIM.Add(cp.Address);
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes an open presence batch once updates have paused for the 50 ms interval, then
        /// stops until the next update restarts it.
        /// </summary>
        private void m_timerOptimizePresenceDisplay_Tick(object sender, EventArgs e)
        {
            if (m_bPendingPresenceUpdate)
            {
                m_wndTreeView.EndUpdate();
                m_bPendingPresenceUpdate = false;
                m_lTickLastPresenceUpdate = Environment.TickCount;
            }
            m_timerOptimizePresenceDisplay.Stop();
        }

        #endregion

        #region instance members
        private bool m_bKeyNavigating;
        private bool m_bHotTrack;
        private bool m_bShowFunctionButtons;
        private bool m_bShowSipPresence;
        private bool m_bExecOnDblClick;
        private bool m_bShowPresence;
        /// <summary>
        /// Node last expanded by the hover timer. MouseMove does not re-arm the timer over that
        /// same node's expander.
        /// </summary>
        private TreeNode m_treeNodeExpanded;
        /// <summary>
        /// Top-level row currently hot under the pointer. Each MouseMove compares against it, so
        /// only rows that changed are repainted.
        /// </summary>
        private TreeNode m_treeNodeHot;
        /// <summary>
        /// Hot flags for the IM image and the extension label area of the hot row. A change in
        /// either triggers a repaint.
        /// </summary>
        private bool m_bIMImgHot;
        private bool m_bExtImgHot;
        private bool m_bHistoryMode;
        private bool m_bForceSelection;
        /// <summary>
        /// Defaults to true, so a lone contact is auto-selected unless a caller turns this off.
        /// </summary>
        private bool m_bSelectSingleContacts = true;
        /// <summary>
        /// Environment.TickCount when the current presence batch began or last closed. The update
        /// methods measure the 250 ms limit from it.
        /// </summary>
        private long m_lTickLastPresenceUpdate;

        /// <summary>
        /// True between the BeginUpdate and EndUpdate of a presence batch. Both update methods and
        /// the timer tick read it to keep those calls paired.
        /// </summary>
        private bool m_bPendingPresenceUpdate;

        /// <summary>
        /// Last pointer position handled by MouseMove. Repeated events at the same spot then do not
        /// reselect rows or restart the hover timer.
        /// </summary>
        private Point m_ptTreeHover = new Point(0, 0);
        private bool m_bShowFeatures;
        /// <summary>
        /// Defaults to true, so contact rows get point children unless a caller turns this off.
        /// </summary>
        private bool m_bShowTreeExpander = true;
        #endregion


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container owns both timers, so disposing it stops and releases them. The tree
            // view is released by base.Dispose through Controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_wndTreeView = new EvroTro.UI.TreeViewDoubleBuffered();
            this.m_timerItemHover = new System.Windows.Forms.Timer(this.components);
            this.m_timerOptimizePresenceDisplay = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // m_wndTreeView
            // 
            this.m_wndTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_wndTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wndTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.m_wndTreeView.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_wndTreeView.FullRowSelect = true;
            this.m_wndTreeView.HideSelection = false;
            this.m_wndTreeView.Location = new System.Drawing.Point(0, 0);
            this.m_wndTreeView.Name = "m_wndTreeView";
            this.m_wndTreeView.ShowLines = false;
            this.m_wndTreeView.Size = new System.Drawing.Size(305, 235);
            this.m_wndTreeView.TabIndex = 0;
            this.m_wndTreeView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_wndTreeView_MouseDoubleClick);
            this.m_wndTreeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_wndTreeView_MouseClick);
            this.m_wndTreeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.m_wndTreeView_DrawNode);
            this.m_wndTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_wndTreeView_AfterSelect);
            this.m_wndTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_wndTreeView_MouseMove);
            // 
            // m_timerItemHover
            // 
            this.m_timerItemHover.Interval = 750;
            this.m_timerItemHover.Tick += new System.EventHandler(this.m_timerItemHover_Tick);
            // 
            // m_timerOptimizePresenceDisplay
            // 
            this.m_timerOptimizePresenceDisplay.Interval = 50;
            this.m_timerOptimizePresenceDisplay.Tick += new System.EventHandler(this.m_timerOptimizePresenceDisplay_Tick);
            // 
            // QuickDialerExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_wndTreeView);
            this.Name = "QuickDialerExplorer";
            this.Size = new System.Drawing.Size(305, 235);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Owner-drawn tree holding every row. All handlers above read and write its nodes.
        /// </summary>
        private TreeViewDoubleBuffered m_wndTreeView;
        /// <summary>
        /// 750 ms one-shot hover-expand timer, armed by MouseMove and switched off by its own Tick.
        /// </summary>
        private System.Windows.Forms.Timer m_timerItemHover;
        /// <summary>
        /// 50 ms timer that closes a presence batch after updates pause.
        /// </summary>
        private System.Windows.Forms.Timer m_timerOptimizePresenceDisplay;

    }
}
