using System;

namespace IxvoTia.OfficeKit.Config
{
    /// <summary>
    /// Declares a configuration (TConfigAccessString access string, wildcards * and ? allowed)
    /// that the marked assembly or code uses. The config deployment packs the data of these
    /// configs with the assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class UsedConfigAttribute : Attribute
    {
        public UsedConfigAttribute(string AccessString)
        {
            this.AccessString = AccessString;
        }

        public string AccessString { get; private set; }
    }

    /// <summary>
    /// A used configuration that need not exist; the deployment carries it by name only.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class OptionalConfigAttribute : UsedConfigAttribute
    {
        public OptionalConfigAttribute(string AccessString)
            : base(AccessString)
        {
        }
    }
}
