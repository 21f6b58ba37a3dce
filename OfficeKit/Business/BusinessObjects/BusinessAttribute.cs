using System;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
    /// <summary>
    /// Base-Attribute for Business-Property-Attributes
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class BusinessAttribute:Attribute
    {
    }
}
