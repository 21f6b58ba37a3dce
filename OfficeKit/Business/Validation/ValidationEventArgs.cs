/*
 * Event data for a validation pass: the property access being checked and the collection its
 * results go into; both can be replaced only from within this assembly.
 */
using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Validation
{
    public sealed class ValidationEventArgs : EventArgs
    {
        private ValidationResultCollection _Results;
        private IPropertyAccess _Property;

        /// <summary>
        /// Both values are stored as given, null included.
        /// </summary>
        public ValidationEventArgs(IPropertyAccess Property, ValidationResultCollection Results)
        {
            this.Property = Property;
            this.Results = Results;
        }

        public ValidationResultCollection Results
        {
            get { return _Results; }
            internal set { _Results = value; }
        }

        public IPropertyAccess Property
        {
            get { return _Property; }
            internal set { _Property = value; }
        }
    }
}
