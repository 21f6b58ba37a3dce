/*
 * Carries a display name, a type, a description and a category for a design-time list of events
 * and properties. Two entries compare equal by name and type alone.
 */
using System;

namespace IxvoTia.Wo5.GUITools.Design
{
    /// <summary>
    /// Base for Event- and PropertyDescription
    /// </summary>
    internal sealed class NameNType
    {
        string _Description;
        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            protected set
            {
                _Description = value;
            }
        }
        string _Category;
        /// <summary>
        /// Sorting-Category
        /// </summary>
        public string Category
        {
            get
            {
                return _Category;
            }
            protected set
            {
                _Category = value;
            }
        }
        string _Name;
        /// <summary>
        /// FriendlyName
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            protected set
            {
                _Name = value;
            }
        }
        Type _Type;
        /// <summary>
        /// System.Type of the underlying Type
        /// </summary>
        public Type Type
        {
            get
            {
                return _Type;
            }
            protected set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Named entries start with an empty category; only the one-argument constructor sets a
        /// category.
        /// </summary>
        public NameNType(string Name, Type Type, string Description)
        {
            this.Description = Description;
            this.Name = Name;
            this.Type = Type;
            Category = string.Empty;
        }
        public NameNType(string Name, Type Type)
        {
            this.Description = string.Empty;
            this.Name = Name;
            this.Type = Type;
            Category = string.Empty;
        }
        /// <summary>
        /// Builds a category-only entry with empty name and no type; ToString then yields an empty
        /// string, and any two such entries are equal whatever their categories.
        /// </summary>
        public NameNType(string Category)
        {
            Description = string.Empty;
            Name = string.Empty;
            Type = null;
            this.Category = Category;
        }
        public override string ToString()
        {
            return _Name;
        }
        /// <summary>
        /// Equality needs the same runtime type and compares only Name and Type, ignoring
        /// Description and Category.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            NameNType TestObject = (NameNType)obj;
            return this.Name == TestObject.Name && this.Type == TestObject.Type;
        }
        public override int GetHashCode()
        {
            // Hashes the same two fields as Equals so equal entries hash alike; a null Type
            // contributes 0.
            return Name.GetHashCode() ^ (Type == null ? 0 : Type.GetHashCode());
        }
    }
}
