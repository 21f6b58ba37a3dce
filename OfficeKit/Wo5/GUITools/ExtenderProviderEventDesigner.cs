/*
 * Installs a replacement ITypeDescriptorFilterService on the designer host when a component is put
 * into design, and puts the previous one back when the designer is disposed. Initialize calls
 * LoadService, which records the host's existing filter service in oldservice and registers an
 * EventExtenderProviderDesignerFilterService built from the designed component and that old
 * service. Dispose calls RemoveService, which reverses the swap. The serviceloaded flag ties the
 * two together, so the swap is not repeated while it is in place and is undone only after it was
 * made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    public class ExtenderProviderEventDesigner : ComponentDesigner
    {
        #region --- Felder ---------------------------------------------------

        /// <summary>
        /// True from a completed LoadService until the next RemoveService.
        /// </summary>
        private bool serviceloaded;

        private ITypeDescriptorFilterService oldservice;

        #endregion


        #region --- Konstruktor -------------------------------------------------------

        public ExtenderProviderEventDesigner()
        {
        }

        #endregion


        #region --- Implementierung -------------------------------------------------------

        public override void Initialize(IComponent component)
        {
            // Must run first because it sets Component, whose Site is read by LoadService and the
            // loop below; the component must be sited in a container, or these lookups throw.
            base.Initialize(component);

            LoadService();

            List<IComponent> components = new List<IComponent>();
            List<Control> Controls = new List<Control>();

            foreach (IComponent c in this.Component.Site.Container.Components)
            {
                if (c is Control)
                {
                    Controls.Add((Control)c);
                }
                else
                {
                    components.Add(c);
                }
            }
        }


        private void LoadService()
        {
            if (this.serviceloaded)
            {
                return;
            }
            ITypeDescriptorFilterService service = (ITypeDescriptorFilterService)base.Component.Site.GetService(typeof(ITypeDescriptorFilterService));
            if (service != null)
            {
                this.oldservice = service;
            }
            IDesignerHost host = (IDesignerHost)base.Component.Site.GetService(typeof(IDesignerHost));
            if (host == null)
            {
                throw new Exception("Could not obtain IDesignerHost interface.");
            }
            // The current registration is removed first because the host's AddService rejects a
            // second service of the same type.
            host.RemoveService(typeof(ITypeDescriptorFilterService));
            // Component as OKErrorProvider yields null when the designed component is of another
            // type.
            host.AddService(typeof(ITypeDescriptorFilterService), new EventExtenderProviderDesignerFilterService(this.Component as OKErrorProvider, this.oldservice));
            this.serviceloaded = true;
        }

        private void RemoveService()
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host == null)
            {
                throw new Exception("Could not obtain IDesignerHost interface.");
            }
            host.RemoveService(typeof(ITypeDescriptorFilterService));
            // When no earlier service was captured, the type is left unregistered.
            if (this.oldservice != null)
            {
                host.AddService(typeof(ITypeDescriptorFilterService), this.oldservice);
            }
            this.serviceloaded = false;
        }


        #endregion


        #region --- Destruktor -------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            if (this.serviceloaded)
            {
                this.RemoveService();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
