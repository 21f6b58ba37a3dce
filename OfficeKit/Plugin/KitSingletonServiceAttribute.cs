using System;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Marks a plug-in or service class of which only one instance per AppDomain is created and shared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class KitSingletonServiceAttribute : Attribute
    {
    }
}
