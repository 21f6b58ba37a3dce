/*
 * Serves as the abstract base for property accessors, with a name and a Type set at construction.
 * Reading, writing, access flags, copying and the validation manager are left to subclasses.
 * Validation goes through the subclass's ValidationManager, either for the accessor itself or, for
 * a candidate value, through a private read-only wrapper. That wrapper carries the value alongside
 * the owner's name, type and event-array data. A reader/writer lock can be handed in through the
 * explicit SetBusinessLogicSync and is kept in BLSync for subclasses.
 */
using System;
using IxvoTia.OfficeKit.Business.Validation;
using System.Threading;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
    public abstract class PropertyAccess : IPropertyAccess
    {
        /// <summary>
        /// Stays null unless assigned; here only SetBusinessLogicSync sets it, so subclass code
        /// using it must allow for null.
        /// </summary>
        protected ReaderWriterLock BLSync;

        /// <summary>
        /// Leaves Name and PropertyType null; only derived classes in this assembly can use it.
        /// </summary>
        internal PropertyAccess()
        {
        }

        public PropertyAccess(string Name, Type PropertyType)
        {
            this.Name = Name;
            this.PropertyType = PropertyType;
        }

        private string _Name;
        /// <summary>
        /// Name's getter goes through this hook, so a subclass can supply a computed name instead
        /// of the stored one.
        /// </summary>
        protected virtual string GetName()
        {
            return _Name;
        }

        public string Name
        {
            get { return GetName(); }
            protected set
            {
                _Name = value;
            }
        }

        private Type _PropertyType;
        public Type PropertyType
        {
            get
            {
                return _PropertyType;
            }
            protected set
            {
                _PropertyType = value;
            }
        }

        /// <summary>
        /// Passes this accessor itself to the validation manager.
        /// </summary>
        public bool isValid(ValidationResultCollection Results)
        {
            return isValid(Results, this);
        }
        /// <summary>
        /// Validates a candidate value without assigning it: the wrapper exposes ValueToTest
        /// through IPropertyAccessGetValue and reports no write access.
        /// </summary>
        public bool isValid(object ValueToTest, ValidationResultCollection Results)
        {
            return isValid(Results, new ValidationPropertyAccess(ValueToTest, this));
        }
        protected bool isValid(ValidationResultCollection Results, IPropertyAccess PropertyToValidate)
        {
            return this.ValidationManager.isValid(PropertyToValidate, Results);
        }

        public abstract object get();

        public abstract void set(object value);

        public abstract IValidationManager ValidationManager { get; }

        public abstract PropertyAccess CreateCopy();

        public abstract bool hasReadAccess { get; }

        public abstract bool hasWriteAccess { get; }

        void IPropertyAccess.SetBusinessLogicSync(System.Threading.ReaderWriterLock readerWriterLock)
        {
            this.BLSync = readerWriterLock;
        }

        public override string ToString()
        {
            // A readable and writable string property Title on a subclass TextAccess gives
            // "TextAccess(<rw>String Title)". PropertyType must be set, since its Name is read.
            return String.Format("{0}(<{1}{2}>{3} {4})", GetType().Name, hasReadAccess ? "r" : String.Empty, hasWriteAccess ? "w" : String.Empty, PropertyType.Name, Name);
        }

        /// <summary>
        /// Read-only view used for validation. Metadata comes from the owner, hasWriteAccess is
        /// always false, the lock is ignored, and the tested value is held apart from the owner's
        /// own value.
        /// </summary>
        private sealed class ValidationPropertyAccess : IPropertyAccess, IPropertyAccessEventArraySupport, IPropertyAccessGetValue
        {
            private IPropertyAccess owner;
            private object value;

            internal ValidationPropertyAccess(object Value, IPropertyAccess owner)
            {
                this.owner = owner;
                this.value = Value;
            }

            public Type PropertyType
            {
                get { return owner.PropertyType; }
            }
            public bool hasReadAccess
            {
                get { return owner.hasReadAccess; }
            }
            public bool hasWriteAccess
            {
                get { return false; }
            }
           

            public string Name
            {
                get { return owner.Name; }
            }

            public void SetBusinessLogicSync(System.Threading.ReaderWriterLock readerWriterLock)
            {
            }

            /// <summary>
            /// The cast requires the owner to implement IPropertyAccessEventArraySupport; otherwise
            /// reading this throws InvalidCastException.
            /// </summary>
            int IPropertyAccessEventArraySupport.EventArrayIndex
            {
                get { return ((IPropertyAccessEventArraySupport)owner).EventArrayIndex; }
            }

            IBusinessEventArrays IPropertyAccessEventArraySupport.EventArrayManager
            {
                get { return ((IPropertyAccessEventArraySupport)owner).EventArrayManager; }
            }


            #region IPropertyAccessGetValue Members

            object IPropertyAccessGetValue.Value
            {
                get { return this.value; }
            }

            #endregion
        }
    }
}
