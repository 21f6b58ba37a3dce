/*
 * Compares two plug-ins in three ways: by identity, by kind, or both at once. IsEqual combines the
 * other two checks, and every check returns false when the testee is null.
 */
using System;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.OfficeKit.Plugin.HandlingImplementations
{
    /// <summary>
    /// The standard comparison of plug-ins. Instance equality goes by reference; type equality by the
    /// plug-in's type; IsEqual is both.
    /// </summary>
    public static class PluginEqualityHandling
    {
        public static bool IsEqual(IPluginEqualityHandling Client, IPluginEqualityHandling Testee)
        {
            // The type check runs first, and && skips the reference check when the types differ.
            return IsEqualType(Client, Testee) && IsEqualInstance(Client, Testee);
        }

        public static bool IsEqualInstance(IPluginEqualityHandling Client, IPluginEqualityHandling Testee)
        {
            if (Testee == null) return false;
            return object.ReferenceEquals(Client, Testee);
        }

        public static bool IsEqualType(IPluginEqualityHandling Client, IPluginEqualityHandling Testee)
        {
            if (Testee == null) return false;
            IPlugin clientPlugin = Client as IPlugin;
            IPlugin testeePlugin = Testee as IPlugin;
            // Plug-ins of different classes are equal in type when both report the same
            // PluginType, for example two KitService subclasses that both report IServicePlugin.
            if (clientPlugin != null && testeePlugin != null)
            {
                return clientPlugin.PluginType == testeePlugin.PluginType;
            }
            // This fallback is one-sided: a testee whose class derives from the client's class
            // matches, but swapping the two arguments does not.
            return Client.GetType().IsInstanceOfType(Testee);
        }
    }
}
