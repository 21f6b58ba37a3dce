/*
 * Dataless marker that can be applied at most once, and only to an assembly.
 */
using System;

namespace IxvoTia.OfficeKit.Build
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited=false, AllowMultiple = false)] 
    public sealed class UseBuildVersionAssemblyAttribute : System.Attribute
    {
        public UseBuildVersionAssemblyAttribute()
        {

        }
    }
}
