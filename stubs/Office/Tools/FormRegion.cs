// Stand-in for the VSTO runtime (see AddInBase.cs): Outlook form regions made with the form region designer.
// The add-in's factories (classes marked FormRegionMessageClass) are found in its assembly; for each region
// Outlook shows (FormRegionStartup.BeforeFormRegionShow), the factory of the item's message class makes the
// region's control, which becomes the region's Form, and the control's FormRegionShowing is raised; when the
// inspector closes, FormRegionClosed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ol = Microsoft.Office.Interop.Outlook;

namespace Microsoft.Office.Tools.Outlook
{
    public interface IFormRegion
    {
        Ol.FormRegion OutlookFormRegion { get; }
    }

    public enum FormRegionType
    {
        Adjoining,
        Separate,
        Replacement,
        ReplaceAll
    }

    public class FormRegionManifestIcons
    {
        public Icon Default { get; set; }
    }

    /// <summary>
    /// How a form region describes itself to Outlook.
    /// </summary>
    public class FormRegionManifest
    {
        public string Description { get; set; }

        public string FormRegionName { get; set; }

        public FormRegionType FormRegionType { get; set; }

        public FormRegionManifestIcons Icons { get; } = new FormRegionManifestIcons();

        public string Title { get; set; }
    }

    /// <summary>
    /// The message class of the items whose inspectors show the factory's form region.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FormRegionMessageClassAttribute : Attribute
    {
        public FormRegionMessageClassAttribute(string messageClass)
        {
            MessageClass = messageClass;
        }

        public string MessageClass { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FormRegionNameAttribute : Attribute
    {
        public FormRegionNameAttribute(string formRegionName)
        {
            FormRegionName = formRegionName;
        }

        public string FormRegionName { get; }
    }

    public interface IFormRegionFactory
    {
        FormRegionManifest Manifest { get; }

        IFormRegion CreateFormRegion(Ol.FormRegion formRegion);
    }

    /// <summary>
    /// A form region's control.
    /// </summary>
    public class FormRegionBase : UserControl, IFormRegion
    {
        public FormRegionBase(Factory factory, Ol.FormRegion formRegion)
        {
            OutlookFormRegion = formRegion;
        }

        public event EventHandler FormRegionShowing;
        public event EventHandler FormRegionClosed;

        public Ol.FormRegion OutlookFormRegion { get; }

        public object OutlookItem => OutlookFormRegion.Item;

        internal void OnShowing()
        {
            FormRegionShowing?.Invoke(this, EventArgs.Empty);
        }

        internal void OnClosed()
        {
            FormRegionClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The generated collections of an add-in's form regions (Globals.FormRegions), or of those of one window.
    /// </summary>
    public abstract class FormRegionCollectionBase : IEnumerable<IFormRegion>
    {
        private readonly IList<IFormRegion> m_list;

        protected FormRegionCollectionBase(IList<IFormRegion> list)
        {
            m_list = list;
        }

        public IEnumerator<IFormRegion> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract partial class OutlookAddInBase
    {
        private readonly List<IFormRegion> m_formRegions = new List<IFormRegion>();

        /// <summary>
        /// The form regions open now.
        /// </summary>
        public IList<IFormRegion> GetFormRegions()
        {
            lock (m_formRegions)
            {
                return m_formRegions.ToList();
            }
        }

        /// <summary>
        /// The form regions open in a window, as a collection of the type given (made with that list).
        /// </summary>
        public FormRegionCollectionBase GetFormRegions(object window, Type type)
        {
            List<IFormRegion> list = GetFormRegions().Where(region => region.OutlookFormRegion.Inspector == window).ToList();
            return (FormRegionCollectionBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { list }, null);
        }

        protected override object RequestService(Guid serviceGuid)
        {
            return serviceGuid == typeof(Ol.FormRegionStartup).GUID ? new FormRegionStartup(this) : base.RequestService(serviceGuid);
        }

        private sealed class FormRegionStartup : Ol.FormRegionStartup
        {
            private readonly OutlookAddInBase m_addIn;

            public FormRegionStartup(OutlookAddInBase addIn)
            {
                m_addIn = addIn;
            }

            public void BeforeFormRegionShow(Ol.FormRegion FormRegion)
            {
                string sClass = Convert.ToString(FormRegion.Item.GetType().GetProperty("MessageClass")?.GetValue(FormRegion.Item));
                Type factoryType = m_addIn.GetType().Assembly.GetTypes().FirstOrDefault(type => typeof(IFormRegionFactory).IsAssignableFrom(type)
                    && type.GetCustomAttributes<FormRegionMessageClassAttribute>().Any(attribute => attribute.MessageClass == sClass));
                if (factoryType == null)
                {
                    return;
                }
                IFormRegionFactory factory = (IFormRegionFactory)Activator.CreateInstance(factoryType, true);
                IFormRegion region = factory.CreateFormRegion(FormRegion);
                lock (m_addIn.m_formRegions)
                {
                    m_addIn.m_formRegions.Add(region);
                }
                FormRegion.Form = region;
                ((FormRegionBase)region).OnShowing();
                ((Ol.InspectorEvents_10_Event)FormRegion.Inspector).Close += () =>
                {
                    lock (m_addIn.m_formRegions)
                    {
                        m_addIn.m_formRegions.Remove(region);
                    }
                    ((FormRegionBase)region).OnClosed();
                };
            }
        }
    }
}
