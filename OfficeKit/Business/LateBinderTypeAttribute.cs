namespace IxvoTia.OfficeKit.Business
{
	using System;

	/// <summary>Specifies the <see cref="Type"/> the <see cref="Control"/> that this property represents ist bound to.
	/// This <see cref="Type"/> is used to generate the columns for the <see cref="DataTable"/> the <see cref="Control"/>'s <see cref="OKBindingSource"/> is bound to.</summary>	
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	/******************************************/
    public sealed class LateBinderTypeAttribute : Attribute
	/******************************************/
	{
		/***************************************************************/
        public LateBinderTypeAttribute(Type PropertyType)
		/***************************************************************/
        {
			// The type is stored as given; a null argument is not rejected.
			this._PropertyType = PropertyType;
		}

		private readonly Type _PropertyType;
		/// <summary>
        /// The <see cref="Type"/> of the bound Value.
		/// </summary>
		/*************************************/
        public Type PropertyType
		/*************************************/
        {
            // Read-only after construction, so the type tied to a property cannot change once the
            // attribute exists.
            get { return this._PropertyType; }
        }

    }
}
