/*
 * Holds the settings of one configured property as plain settable values: the type name, the read
 * and write flags and the name. The members implemented explicitly for IPropertyAccess are inert.
 * PropertyType returns null there, and SetBusinessLogicSync ignores the lock it is given.
 */
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System;
using System.Threading;
namespace IxvoTia.OfficeKit.Business.Configuration
{
    [Serializable]
    public sealed class ConfigPropertyAccess :IConfigPropertyAccess, IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess, IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IAccess

    {
        private String _PropertyType;
        public String PropertyType 
        {
            get { return _PropertyType; }
            set { _PropertyType = value; }
        }

        private Boolean _hasReadAccess;
        public Boolean hasReadAccess 
        {
            get { return _hasReadAccess; }
            set { _hasReadAccess = value; }
        }

        private Boolean _hasWriteAccess;
        public Boolean hasWriteAccess 
        {
            get { return _hasWriteAccess; }
            set { _hasWriteAccess = value; }
        }

        private String _Name;
        public String Name 
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Through IPropertyAccess the type is null; the string PropertyType above is not turned
        /// into a Type.
        /// </summary>
        System.Type IPropertyAccess.PropertyType
        {
            get { return null; }
        }
        
        /// <summary>
        /// The lock is not stored, so this record takes part in no synchronization.
        /// </summary>
        void IPropertyAccess.SetBusinessLogicSync(ReaderWriterLock readerWriterLock)
        {
            
        }
    }
}
