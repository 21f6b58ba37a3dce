/*
 * Hands a plugin window to the components that need it. Components are marked through the
 * designer-provided IsConnected property and kept in a list. Whenever a component is connected or
 * Owner is set, Connect uses reflection to write the owner into the component's public "Owner"
 * property and the owner's delegate into its "GetInitInfo" property. Because both setters call
 * Connect, the later of the two does the wiring, whatever order the designer code sets them in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.GUIBase.Helpers
{
    /// <summary>
    /// Gives the components of a plugin window that need their owning plugin
    /// (<see cref="INeedOwnedSearchDefinitionExtender"/>) that plugin: for each connected
    /// component an "Owner" property taking the plugin is set, and a "GetInitInfo" property
    /// gets the plugin's start info delegate.
    /// </summary>
    [ProvideProperty("IsConnected", typeof(INeedOwnedSearchDefinitionExtender))]
    [ToolboxItem(true)]
    public class OwnedSearchDefinitionExtender : Component, IExtenderProvider
    {
        private readonly List<INeedOwnedSearchDefinitionExtender> Connected = new List<INeedOwnedSearchDefinitionExtender>();
        private IProvidePluginInitInfoDelegate _Owner;

        public OwnedSearchDefinitionExtender()
        {
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose this extender together with
        /// the window's other components.
        /// </summary>
        public OwnedSearchDefinitionExtender(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// The plugin window whose components are connected.
        /// </summary>
        [DefaultValue(null)]
        public IProvidePluginInitInfoDelegate Owner
        {
            get { return _Owner; }
            set
            {
                _Owner = value;
                // Every component already in the list is wired again, so components connected
                // before an owner existed get it now.
                foreach (INeedOwnedSearchDefinitionExtender component in Connected)
                    Connect(component);
            }
        }

        public bool CanExtend(object extendee)
        {
            return extendee is INeedOwnedSearchDefinitionExtender;
        }

        [DefaultValue(false)]
        public bool GetIsConnected(INeedOwnedSearchDefinitionExtender Component)
        {
            return Connected.Contains(Component);
        }

        public void SetIsConnected(INeedOwnedSearchDefinitionExtender Component, bool Value)
        {
            if (Component == null)
                return;
            if (!Value)
            {
                Connected.Remove(Component);
                return;
            }
            // The Contains check keeps a component from being listed twice when IsConnected is set
            // to true again.
            if (!Connected.Contains(Component))
                Connected.Add(Component);
            Connect(Component);
        }

        private void Connect(INeedOwnedSearchDefinitionExtender Component)
        {
            // Nothing is wired in design mode or while there is no owner; the Owner setter later
            // catches up on the listed components.
            if (_Owner == null || DesignMode)
                return;
            Type type = Component.GetType();
            PropertyInfo owner = type.GetProperty("Owner", BindingFlags.Instance | BindingFlags.Public);
            // The type check skips a component whose Owner property is typed so that this owner
            // would not fit it, while GetInitInfo below must be exactly of the delegate type.
            if (owner != null && owner.CanWrite && owner.PropertyType.IsInstanceOfType(_Owner))
                owner.SetValue(Component, _Owner, null);
            PropertyInfo initInfo = type.GetProperty("GetInitInfo", BindingFlags.Instance | BindingFlags.Public);
            if (initInfo != null && initInfo.CanWrite && initInfo.PropertyType == typeof(GetInitInfoDelegate))
                initInfo.SetValue(Component, _Owner.GetDelegate(), null);
        }
    }
}
