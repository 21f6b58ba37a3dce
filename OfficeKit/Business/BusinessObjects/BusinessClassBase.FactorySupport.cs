using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Security.Permissions;
using PropertyAttributes = System.Reflection.PropertyAttributes;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
    public partial class BusinessClassBase
    {

        #region factory methods

        /// <summary>
        /// Ensures that BaseType is BusinessClassBase or derived from it.
        /// </summary>
        static private void CheckBaseType(Type BaseType)
        {
            Type BaseClass = typeof(BusinessClassBase);
            if (BaseType != BaseClass && !BaseType.IsSubclassOf(BaseClass))
                throw new ArgumentException("Only Types derived from BusinessClaseBase are allowed!");
        }

        /// <summary>
        /// Creates the dynamic assembly and module that hold the generated BusinessClasses.
        /// </summary>
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        static private void InitFactories()
        {
            // The assembly and module are created once. AssemblyBuilderAccess.Run keeps them in
            // memory only, and their types stay loaded for the life of the AppDomain.
            if (isInitialized)
                return;
            if (newBusinessAssembly == null)
            {
                AppDomain Domain = System.Threading.Thread.GetDomain();
                System.Reflection.AssemblyName BusinessAssemblyName = new System.Reflection.AssemblyName(AssemblyName);
                newBusinessAssembly = Domain.DefineDynamicAssembly(BusinessAssemblyName, AssemblyBuilderAccess.Run);
            }
            if (newBusinessModule == null)
                newBusinessModule = newBusinessAssembly.DefineDynamicModule(ModuleName);
        }

        /// <summary>
        /// Given a DataTable this method will wrap any DataRow with this table with various type (BusinessClassBase or its derivate) associated with this table.
        /// </summary>
        /// <param name="table">The DataTable to be wrapped</param>
        /// <param name="BaseType">The Base type that is guaranteed to be available with each created class</param>
        /// <returns>The newly created object with its row preselected from table</returns>
        /// <remarks>See also: BusinessClassTypeFactory to create the underlaying Type only.</remarks>
        static public BusinessClassBase BusinessClassFactoryFirst(DataTable table, Type BaseType)
        {
            return BusinessClassFactoryFirst(table.DataSet, table.TableName, BaseType);
        }
        /// <summary>
        /// Given a DataTable this method will wrap any DataRow with this table with various type (BusinessClassBase or its derivate) associated with this table.
        /// </summary>
        /// <param name="DataSource">The DataSource as supplied by the Visualistion Framework</param>
        /// <param name="DataMember">The data member as supplied by the Visualistion Framework</param>
        /// <param name="BaseType">The Base type that is guaranteed to be available with each created class</param>
        /// <returns>The newly created object with its row preselected from table</returns>
        /// <remarks>See also: BusinessClassTypeFactory to create the underlaying Type only.</remarks>
        static public BusinessClassBase BusinessClassFactoryFirst(DataSet DataSource, string DataMember, Type BaseType)
        {
            // Row 0 of an empty table is past the end, so SetRowIndex refuses it and the stored
            // index stays 0. The DataRow getter then creates a new row, just as
            // BusinessClassFactoryNew does.
            return BusinessClassFactory(DataSource, DataMember, BaseType, 0);
        }
        /// <summary>
        /// See BusinessClassFactoryFirst but returns new row in edit
        /// </summary>
        /// <param name="table">The DataTable to be wrapped</param>
        /// <param name="BaseType">The Base type that is guaranteed to be available with each created class</param>
        /// <returns>The new row in edit</returns>
        static public BusinessClassBase BusinessClassFactoryNew(DataTable table, Type BaseType)
        {
            return BusinessClassFactoryNew(table.DataSet, table.TableName, BaseType);
        }
        /// <summary>
        /// See BusinessClassFactoryFirst but returns new row in edit
        /// </summary>
        /// <param name="DataSource">The DataSource as supplied by the Visualistion Framework</param>
        /// <param name="DataMember">The data member as supplied by the Visualistion Framework</param>
        /// <param name="BaseType">The Base type that is guaranteed to be available with each created class</param>
        /// <returns>The new row in edit</returns>
        static public BusinessClassBase BusinessClassFactoryNew(DataSet DataSource, string DataMember, Type BaseType)
        {
            // -1 makes the DataRow getter create a new row on first access.
            return BusinessClassFactory(DataSource, DataMember, BaseType, -1);
        }
        /// <summary>
        /// See BusinessClassFactoryFirst but allows selection of any suitable RowIndex.
        /// </summary>
        /// <param name="table">The DataTable to be wrapped</param>
        /// <param name="BaseType">The Base type that is guaranteed to be available with each created class</param>
        /// <param name="RowIndex">The number using wich all integer indexed rows in table wil be initializez</param>
        /// <returns>The newly created object with its row preselected from table at RowIndex</returns>
        static public BusinessClassBase BusinessClassFactory(DataTable table, Type BaseType, int RowIndex)
        {
            return BusinessClassFactory(table.DataSet, table.TableName, BaseType, RowIndex);
        }
        /// <summary>
        /// See BusinessClassFactoryFirst but allows selection of any suitable RowIndex
        /// </summary>
        /// <param name="DataSource">The DataSource as supplied by the Visualistion Framework</param>
        /// <param name="DataMember">The data member as supplied by the Visualistion Framework</param>
        /// <param name="BaseType">The Base type that is guaranteed to be available with each created class</param>
        /// <param name="RowIndex">The number using wich all integer indexed rows in table wil be initializez</param>
        /// <returns>The newly created object with its row preselected from table at RowIndex</returns>
        [System.Security.SecurityCritical(System.Security.SecurityCriticalScope.Everything)]
        static public BusinessClassBase BusinessClassFactory(DataSet DataSource, string DataMember, Type BaseType, int RowIndex)
        {
            Type BuBOType = BusinessClassTypeFactory(DataSource, DataMember, BaseType);
            return CreateInstance(BuBOType, DataSource, RowIndex);
        }

        /// <summary>
        /// Returns the Type for the BusinessClass generated out of the column in DataMember of DataSource if not found it is generated
        /// </summary>
        static public Type BusinessClassTypeFactory(DataSet DataSource, string DataMember, Type BaseType)
        {
            CheckBaseType(BaseType);
            InitFactories();

            string TypeName = GetTypeName(DataSource, DataMember, BaseType);
            // Module.GetType is called with ignoreCase true, so table names differing only in case
            // resolve to the same generated type.
            Type TypeToCheck = FindBusinessClassType(TypeName);

            if (TypeToCheck != null)
                return TypeToCheck;

            // Table-level types are not sealed, so they can serve as base types; relation-specific
            // types below are sealed.
            TypeAttributes StandardAttributes = TypeAttributes.Public |
                                                TypeAttributes.AutoClass;
            TypeBuilder tb = newBusinessModule.DefineType(TypeName, StandardAttributes, BaseType);
            return CreateType(tb, DataSource, DataMember,null);
        }

        /// <summary>
        /// Returns the Type for the BusinessClass generated out of the column in DataMember of DataSource if not found it is generated
        /// </summary>
        static public Type BusinessClassTypeFactory(DataRelation Relation, string DataMember, Type BaseType)
        {
            CheckBaseType(BaseType);
            InitFactories();

            DataSet DataSource = Relation.DataSet;
            string TypeName = GetTypeName(Relation, DataSource, DataMember, BaseType);
            Type TypeToCheck = FindBusinessClassType(TypeName);

            if (TypeToCheck != null)
                return TypeToCheck;

            TypeAttributes StandardAttributes = TypeAttributes.Public |
                                                TypeAttributes.Sealed |
                                                TypeAttributes.AutoClass;
            TypeBuilder tb = newBusinessModule.DefineType(TypeName, StandardAttributes, BaseType);
            return CreateType(tb, DataSource, DataMember, Relation);
        }

        /// <summary>
        /// Creates a new BusinessClass and loads it with the given DataRow (from the DataTable in the same DataSet
        /// </summary>
        static public BusinessClassBase CreateInstance(Type BO_Type, DataSet DataSource, int RowIndex)
        {
            // BO_Type needs a (DataSet type, int) constructor. The generated one takes the
            // DataSet's concrete type, so DataSource must be an instance of that type.
            return (BusinessClassBase)Activator.CreateInstance(BO_Type, new object[] { DataSource, RowIndex });
        }
        /// <summary>
        /// Will find the Type of the BusinessClass without generating it.
        /// </summary>
        static public Type FindBusinessClassType(string FullName)
        {
            // Returns null when no type of that name has been generated yet.
            return newBusinessModule.GetType(FullName, false, true);
        }

        /// <summary>
        /// Return default namspace.TypeName constructed from DataSource-DataMember-BaseClass
        /// </summary>
        static public string GetTypeName(DataSet DataSource, string DataMember, Type BaseClass)
        {
            // For base type BusinessClassBase, DataSet "Shop" and table "Orders", this gives the
            // base type's namespace followed by
            // ".BusinessClasses.Shop.Orders.Main.BusinessClassBase".
            StringBuilder Str = new StringBuilder(BaseClass.Namespace);
            Str.Append(NamespaceRoot).Append(DataSource.DataSetName)
                                     .Append('.').Append(DataMember)
                                     .Append('.').Append("Main")
                                     .Append('.').Append(BaseClass.Name);
            return Str.ToString();
        }
        static public string GetTypeName(DataRelation Relation, DataSet DataSource, string DataMember, Type BaseClass)
        {
            // The relation's name replaces the table name, and "Child" or "Parent" replaces
            // "Main". The same table reached through different relations therefore gets separate
            // types.
            StringBuilder Str = new StringBuilder(BaseClass.Namespace);
            Str.Append(NamespaceRoot).Append(DataSource.DataSetName)
                                     .Append('.').Append(Relation.RelationName)
                                     .Append('.').Append(DataMember == Relation.ChildTable.TableName ? "Child" : "Parent")
                                     .Append('.').Append(BaseClass.Name);
            return Str.ToString();
        }

        /// <summary>
        /// Local Function to create not exisitung classes
        /// </summary>
        static private Type CreateType(TypeBuilder BOBuilder, DataSet DataSource, string DataMember, DataRelation Relation)
        {
            DataTable DataTable = DataSource.Tables[DataMember];
            if (DataTable == null)
                throw new ArgumentException("DataMember is not a valid Table in DataSet");

            // The constructor is emitted before the properties, and CreateType then completes the
            // builder, which cannot be changed afterwards.
            CreateCtors(BOBuilder, DataSource.GetType(), DataMember);
            CreateWrappingProperties(BOBuilder, DataSource, DataTable, Relation);
            return BOBuilder.CreateType();
        }

        /// <summary>
        /// Local Function to expose Columns, Details (Children) and Choices (Parents) as Properties via IL
        /// </summary>
        static private void CreateWrappingProperties(TypeBuilder BOBuilder, DataSet DataSource, DataTable dataTable, DataRelation Relation)
        {
            // For each column, collects the child relations in which it is a parent key and the
            // parent relations in which it is a child key. The relation this type was generated
            // for is skipped, and for child relations so is any relation between the same two
            // tables in either direction.
            ILHelper ILH = new ILHelper();
            DataRelationCollection DRC = dataTable.ChildRelations;
            Dictionary<DataColumn, List<DataRelation>> ChildrenMapping = new Dictionary<DataColumn, List<DataRelation>>();
            List<DataColumn> ChildrenMappingKey;
            foreach(DataRelation dr in DRC)
            {
                if (dr != Relation && // don't process if Relation is not part of the DataSource.Relations-Collection (generatinng Child- or Parent-class
                   (Relation == null ||
                    dr.ChildTable != Relation.ChildTable ||
                    dr.ParentTable != Relation.ParentTable) && 
                   (Relation == null ||
                    dr.ChildTable != Relation.ParentTable ||
                    dr.ParentTable != Relation.ChildTable))
                {
                    ChildrenMappingKey = new List<DataColumn>(dr.ParentColumns);
                    foreach (DataColumn dc in ChildrenMappingKey)
                    {
                        if (ChildrenMapping.ContainsKey(dc))
                            ChildrenMapping[dc].Add(dr);
                        else
                            ChildrenMapping.Add(dc, new List<DataRelation>(new DataRelation[] { dr }));
                    }
                }
            }
            DRC = dataTable.ParentRelations;
            Dictionary<DataColumn, List<DataRelation>> ParentsMapping = new Dictionary<DataColumn, List<DataRelation>>();
            List<DataColumn> ParentsMappingKey;
            foreach (DataRelation dr in DRC)
            {
                if (dr != Relation)// don't process if Relation is not part of the DataSource.Relations-Collection (generatinng Child- or Parent-class
                {
                    ParentsMappingKey = new List<DataColumn>(dr.ChildColumns);
                    foreach (DataColumn dc in ParentsMappingKey)
                    {
                        if (ParentsMapping.ContainsKey(dc))
                            ParentsMapping[dc].Add(dr);
                        else
                            ParentsMapping.Add(dc, new List<DataRelation>(new DataRelation[] { dr }));
                    }
                }
            }

			// Every column gets exactly one treatment. A column that is both a parent key and a
			// child key gets only the child-relation handling.
			foreach (DataColumn DC in dataTable.Columns) {
				if (ChildrenMapping.ContainsKey(DC))
                    HandleTablesChildRelations(BOBuilder, DC, ChildrenMapping[DC], ILH);
				else if (ParentsMapping.ContainsKey(DC))
                    HandleTablesParentRelations(BOBuilder, DC, ParentsMapping[DC], ILH);
                else
                    CreateColumnWrapperProperty(BOBuilder, DC, ILH);
            }
        }
        #region HandleTablesParentRelations , HandleTablesChildRelations
        /// <summary>
        /// For each parent relation of the column: if the matching parent column is unique, the
        /// column becomes a ChoiceBusinessObject property under the column's own name. Otherwise it
        /// becomes a plain value property marked as a filter. Columns named PersonID_Fremd or
        /// PersonID_Eigen also get a choice property named with the suffix "Obj".
        /// </summary>
        static private void HandleTablesParentRelations(TypeBuilder BOBuilder, DataColumn ChildKeyColumn, List<DataRelation> DRs, ILHelper ILH)
        {
            foreach (DataRelation dr in DRs)
            {
                List<DataColumn> KeyColumnList = new List<DataColumn>(dr.ChildColumns);
                // The column's position in the relation's child columns picks the parent column at
                // the same position.
                if (dr.ParentColumns[KeyColumnList.IndexOf(ChildKeyColumn)].Unique)
                {// Parent Column Unique ==> ChoiceBusinessObject
                    
                    PropertyBuilder wrappingProperty = CreateChoiceWrapperProperty(BOBuilder, dr, ChildKeyColumn, ILH, false);
                    Type[] CaTyp = new Type[] { typeof(string) };
                    object[] CaAtt = new object[] { dr.RelationName };
                    wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessChoicePropertyAttribute).GetConstructor(CaTyp), CaAtt));
                }
                else
                {//Filter
                    PropertyBuilder wrappingProperty = CreateColumnWrapperProperty(BOBuilder, ChildKeyColumn, ILH);
                    Type[] CaTyp = new Type[] { typeof(string) };
                    object[] CaAtt = new object[] { dr.RelationName };
                    wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessFilterPropertyAttribute).GetConstructor(CaTyp), CaAtt));
					string ClmnName = dr.ChildColumns[0].ColumnName; // nur das erste will erser einmal unterstützen
					if (ClmnName == "PersonID_Fremd" || ClmnName == "PersonID_Eigen")
					{
						wrappingProperty = CreateChoiceWrapperProperty(BOBuilder, dr, ChildKeyColumn, ILH, true);
						CaTyp = new Type[] { typeof(string) };
						CaAtt = new object[] { dr.RelationName };
						wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessChoicePropertyAttribute).GetConstructor(CaTyp), CaAtt));
						
					}
				}
            }
        }
        /// <summary>
        /// The column always keeps its value property. For each child relation, a unique child
        /// column marks that property BusinessPrivateObjectProperty. Otherwise a detail-list
        /// property named after the relation is added and the value property is marked
        /// BusinessDetailsProperty.
        /// </summary>
        static private void HandleTablesChildRelations(TypeBuilder BOBuilder, DataColumn ParentKeyColumn, List<DataRelation> DRs, ILHelper ILH)
        {
            PropertyBuilder wrappingProperty = CreateColumnWrapperProperty(BOBuilder, ParentKeyColumn, ILH);
            List<DataColumn> ChildColumns;
            foreach(DataRelation dr in DRs)
            {
                ChildColumns = new List<DataColumn>(dr.ParentColumns);
                if (dr.ChildColumns[ChildColumns.IndexOf(ParentKeyColumn)].Unique)
                {
                    Type[] CaTyp = new Type[] { typeof(string) };
                    object[] CaAtt = new object[] { dr.RelationName };
                    wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessPrivateObjectPropertyAttribute).GetConstructor(CaTyp), CaAtt));

                }
                else
                {
                    PropertyBuilder DetailsWrap = CreateDetailListProperty(BOBuilder, dr, ParentKeyColumn.Ordinal, ILH);
                    Type[] CaTyp = new Type[] { typeof(string) };
                    object[] CaAtt = new object[] { dr.RelationName };
                    wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessDetailsPropertyAttribute).GetConstructor(CaTyp), CaAtt));

                    // The list content type named here is the table-level type name built with
                    // BusinessClassBase as its base.
                    String typeName = GetTypeName(dr.DataSet, dr.ChildTable.TableName, typeof(BusinessClassBase));
                    CaAtt = new object[] { typeName };
                    DetailsWrap.SetCustomAttribute(new CustomAttributeBuilder(typeof(ListContentTypeAttribute).GetConstructor(CaTyp), CaAtt));
                    
                }
            }
        }
        
        #endregion
        #region CreateChoiceWrapperProperty
        static private PropertyBuilder CreateChoiceWrapperProperty(TypeBuilder BOBuilder, DataRelation DR, DataColumn Column, ILHelper ILH, bool ExtraNaming)
        {
            // FamANDAssem (2) | Family (4) = 6, which is the value of Public, so the accessors are
            // public.
            MethodAttributes AccessAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            PropertyAttributes p_Attributes = PropertyAttributes.HasDefault;
            Type PropertyType = typeof(ChoiceBusinessObject);
            string Name = ExtraNaming ? Column.ColumnName + "Obj" : Column.ColumnName;
            // The index is taken from the child table's ParentRelations, which GetChoice reads as
            // _DataTable.ParentRelations. This index and every ordinal are emitted as IL
            // constants, so the relation and column order must not change once the type exists.
            int Index = DR.ChildTable.ParentRelations.IndexOf(DR); // to get the correct Index into ChoiceBusinessObjectCollection
            PropertyBuilder wrappingProperty =  BOBuilder.DefineProperty(Name, p_Attributes, PropertyType, Type.EmptyTypes);
            MethodBuilder methodBuilderGet = BOBuilder.DefineMethod("get_" + Name, AccessAttributes, PropertyType, Type.EmptyTypes);
            CreateChoicePropertyGet(methodBuilderGet, ILH, Name, Index, PropertyType);
            wrappingProperty.SetGetMethod(methodBuilderGet);

            object[] args = new object[] { };
            Type[] cargs = new Type[] { typeof(int) };
            wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessDataPropertyAttribute).GetConstructor(Type.EmptyTypes), args));
            // Using the column ordinal as the sorting index is what lets GetPropertyName map an
            // ordinal back to this property.
            wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessPropertySortingIndexAttribute).GetConstructor(cargs), new object[] { Column.Ordinal }));
            return wrappingProperty;
        }
        /// <summary>
        /// Emits the equivalent of return (ChoiceBusinessObject)this.GetChoice(name, index);. The
        /// lookup needs an instance, non-public GetChoice(string, int).
        /// </summary>
        static private void CreateChoicePropertyGet(MethodBuilder Method, ILHelper ILH, string PropertyName, int RelationIndex, Type PropertyType)
        {
            ILGenerator PropertyGet = Method.GetILGenerator();

            PropertyGet.Emit(OpCodes.Ldarg_0);                                      //this

            PropertyGet.Emit(OpCodes.Ldstr, PropertyName);                          //PropertyName param

            PropertyGet.Emit(OpCodes.Ldc_I4, RelationIndex);                        //RelationIndex param

            BindingFlags GetMethodInfoFlags = BindingFlags.Instance | BindingFlags.NonPublic;
            Type[] GetMiParamsDef = new Type[] { typeof(string), typeof(int) };
            MethodInfo GetChoice = typeof(BusinessClassBase).GetMethod("GetChoice", GetMethodInfoFlags, null, GetMiParamsDef, null);
            PropertyGet.EmitCall(OpCodes.Callvirt, GetChoice, GetMiParamsDef);

            PropertyGet.Emit(OpCodes.Castclass, PropertyType);                      // Cast

            PropertyGet.Emit(OpCodes.Ret);                                          // Return
        }
        #endregion
        #region CreateColumnWrapperProperty
        /// <summary>
        /// The property takes the column's name and DataType, and gets a setter only for columns
        /// that are not ReadOnly. DataColumn.MaxLength is -1 when unlimited, so MaxLength
        /// validation is added only for set limits.
        /// </summary>
        static private PropertyBuilder CreateColumnWrapperProperty(TypeBuilder BOBuilder, DataColumn DC, ILHelper ILH)
        {
            MethodAttributes AccessAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            PropertyAttributes p_Attributes = PropertyAttributes.HasDefault;
            String PropertyName = DC.ColumnName;
            Type PropertyType = DC.DataType;
            int PropertyIndex = DC.Ordinal;
            PropertyBuilder wrappingProperty = BOBuilder.DefineProperty(PropertyName, p_Attributes, PropertyType, Type.EmptyTypes);

            MethodBuilder methodBuilderGet = BOBuilder.DefineMethod("get_" + PropertyName, AccessAttributes, PropertyType, Type.EmptyTypes);
            CreateWrapperPropertyGet(methodBuilderGet, ILH, PropertyName, PropertyIndex, PropertyType);
            wrappingProperty.SetGetMethod(methodBuilderGet);

            if (!DC.ReadOnly)
            {
                MethodBuilder methodBuilderSet = BOBuilder.DefineMethod("set_" + PropertyName, AccessAttributes, null, new Type[] { PropertyType });
                CreateWrapperPropertySet(methodBuilderSet, ILH, PropertyName, PropertyIndex, PropertyType);
                wrappingProperty.SetSetMethod(methodBuilderSet);
            }

            object[] args = new object[] { };
            Type[] cargs = new Type[] { typeof(int) };
            wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessDataPropertyAttribute).GetConstructor(Type.EmptyTypes), args));
            if (!DC.AllowDBNull)
                wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(Validation.NotNullNotEmptyValidationAttribute).GetConstructor(Type.EmptyTypes), args));
            if (DC.MaxLength >= 0)
                wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(Validation.MaxLengthValidationAttribute).GetConstructor(cargs), new object[] { DC.MaxLength }));
            wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessPropertySortingIndexAttribute).GetConstructor(cargs), new object[] { PropertyIndex }));
            return wrappingProperty;
        }
        #region CreateWrapperPropertyGet, CreateWrapperPropertySet
        /// <summary>
        /// Emits the equivalent of return (T)this.GetProperty(index);. For value types, Unbox
        /// yields an address that is loaded with the matching Ldind opcode, or with Ldobj for types
        /// without one, such as decimal or DateTime.
        /// </summary>
        static private void CreateWrapperPropertyGet(MethodBuilder Method, ILHelper ILH, string PropertyName, int PropertyIndex, Type PropertyType)
        {
            ILGenerator PropertyGet = Method.GetILGenerator();

            PropertyGet.Emit(OpCodes.Ldarg_0);                                      //this

            PropertyGet.Emit(OpCodes.Ldc_I4, PropertyIndex);                        //PropertyIndex param

            BindingFlags GetMethodInfoFlags = BindingFlags.Instance | BindingFlags.NonPublic;
            Type[] GetMiParamsDef = new Type[] { typeof(int) };
            MethodInfo GetProperty = typeof(BusinessClassBase).GetMethod("GetProperty", GetMethodInfoFlags, null, GetMiParamsDef, null);
            PropertyGet.EmitCall(OpCodes.Callvirt, GetProperty, GetMiParamsDef);

            if (PropertyType.IsValueType)
            {
                PropertyGet.Emit(OpCodes.Unbox, PropertyType);                      // UnBox value Types
                // The Hashtable indexer returns null for a missing key instead of throwing.
                if (ILH.mTypeHash[PropertyType] != null)
                    PropertyGet.Emit((OpCode)ILH.mTypeHash[PropertyType]);          // Much faster if possible
                else
                    PropertyGet.Emit(OpCodes.Ldobj, PropertyType);
            }
            else
                PropertyGet.Emit(OpCodes.Castclass, PropertyType);                          // Cast if needed

            PropertyGet.Emit(OpCodes.Ret);                                          // Return
        }
        /// <summary>
        /// Emits the equivalent of this.SetProperty(index, (object)value);. Value types need Box
        /// because SetProperty takes object.
        /// </summary>
        static private void CreateWrapperPropertySet(MethodBuilder Method, ILHelper ILH, string PropertyName, int PropertyIndex, Type PropertyType)
        {
            ILGenerator PropertySet = Method.GetILGenerator();

            PropertySet.Emit(OpCodes.Ldarg_0);                                      //this

            PropertySet.Emit(OpCodes.Ldc_I4, PropertyIndex);                        //ColumnIndex param

            PropertySet.Emit(OpCodes.Ldarg_1);                                      //value param
            if (PropertyType.IsValueType)
                PropertySet.Emit(OpCodes.Box, PropertyType);                        // Boxing is necessary else we have the potential to overwrite our minimal CLR pointer table

            BindingFlags SetMethodInfoFlags = BindingFlags.Instance | BindingFlags.NonPublic;
            Type[] SetMiParamsDef = new Type[] { typeof(int), typeof(object) };
            MethodInfo SetProperty = typeof(BusinessClassBase).GetMethod("SetProperty", SetMethodInfoFlags, null, SetMiParamsDef, null);
            PropertySet.EmitCall(OpCodes.Callvirt, SetProperty, SetMiParamsDef);
                                                                                    // no return value
            PropertySet.Emit(OpCodes.Ret);
        }
        #endregion
        #endregion

        #region CreateDetailClassWrapperProperty
        /// <summary>
        /// The property takes the relation's name. The index comes from the parent table's
        /// ChildRelations, which GetDetails reads as _DataTable.ChildRelations. It shares its
        /// sorting index with the key column's value property.
        /// </summary>
        static private PropertyBuilder CreateDetailListProperty(TypeBuilder BOBuilder, DataRelation DR, int ColIndex, ILHelper ILH)
        {
            MethodAttributes AccessAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            PropertyAttributes p_Attributes = PropertyAttributes.HasDefault;
            Type PropertyType = typeof(BusinessClassCollection);
            string Name = DR.RelationName;
            int RelationIndex = DR.ParentTable.ChildRelations.IndexOf(DR);

            PropertyBuilder wrappingProperty = BOBuilder.DefineProperty(Name, p_Attributes, PropertyType, Type.EmptyTypes);
            MethodBuilder methodBuilderGet = BOBuilder.DefineMethod("get_" + Name, AccessAttributes, PropertyType, Type.EmptyTypes);
            CreateDetailListPropertyGet(methodBuilderGet, ILH, RelationIndex, PropertyType);
            wrappingProperty.SetGetMethod(methodBuilderGet);

            object[] args = new object[] { };
            Type[] cargs = new Type[] { typeof(int) };
            wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessDataPropertyAttribute).GetConstructor(Type.EmptyTypes), args));
            wrappingProperty.SetCustomAttribute(new CustomAttributeBuilder(typeof(BusinessPropertySortingIndexAttribute).GetConstructor(cargs), new object[] { ColIndex }));
            return wrappingProperty;
        }
        static private void CreateDetailListPropertyGet(MethodBuilder Method, ILHelper ILH, int RelationIndex, Type PropertyType)
        {
            ILGenerator PropertyGet = Method.GetILGenerator();

            PropertyGet.Emit(OpCodes.Ldarg_0);                                      //this

            PropertyGet.Emit(OpCodes.Ldc_I4, RelationIndex);                        //RelationIndex param

            BindingFlags GetMethodInfoFlags = BindingFlags.Instance | BindingFlags.NonPublic;
            Type[] GetMiParamsDef = new Type[] { typeof(int) };
            MethodInfo GetDetails = typeof(BusinessClassBase).GetMethod("GetDetails", GetMethodInfoFlags, null, GetMiParamsDef, null);
            PropertyGet.EmitCall(OpCodes.Callvirt, GetDetails, GetMiParamsDef);

            PropertyGet.Emit(OpCodes.Castclass, PropertyType);                          // Cast if needed

            PropertyGet.Emit(OpCodes.Ret);                                          // Return
        }
        #endregion

        #region CreateCtors

        /// <summary>
        /// Emits ctor(TDataSet ds, int rowIndex) : base() { SetDataTable(ds.Tables[DataMember]);
        /// SetRowIndex(rowIndex); }. The parameter is typed as the DataSet's concrete type, and the
        /// base type must have a parameterless constructor.
        /// </summary>
        static private void CreateCtors(TypeBuilder BOBuilder, Type DataSourceType, string DataMember)
        {
            MethodAttributes AccessAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family |
                                                MethodAttributes.SpecialName |
                                                MethodAttributes.RTSpecialName;
            CallingConventions cConventions = CallingConventions.HasThis;
            Type[] paramsTypes = { DataSourceType, typeof(int) };
            ConstructorBuilder ctor = BOBuilder.DefineConstructor(AccessAttributes, cConventions, paramsTypes);
            ILGenerator ctor_IL = ctor.GetILGenerator();

            ctor_IL.Emit(OpCodes.Ldarg_0);
            // The base constructor runs first, so EventArrays exists before SetDataTable and
            // SetRowIndex run.
            ctor_IL.Emit(OpCodes.Call, BOBuilder.BaseType.GetConstructor(Type.EmptyTypes));

            ctor_IL.Emit(OpCodes.Ldarg_0);                                                  // this
            ctor_IL.Emit(OpCodes.Ldarg_1);                                                  // DataSource

            MethodInfo mInfoGetTables = DataSourceType.GetMethod("get_Tables", Type.EmptyTypes);// get table indexer
            ctor_IL.EmitCall(OpCodes.Callvirt, mInfoGetTables, Type.EmptyTypes);            // do the call

            Type[] PropTypes = { typeof(string) };
            MethodInfo mInfoGetItems = typeof(DataTableCollection).GetMethod("get_Item", PropTypes);// get item indexer
            ctor_IL.Emit(OpCodes.Ldstr, DataMember);                                        // table name parameter
            ctor_IL.EmitCall(OpCodes.Callvirt, mInfoGetItems, PropTypes);                   // do the call

            Type[] SetDataTableParams = { typeof(DataTable) };
            MethodInfo SetDataTable = typeof(BusinessClassBase).GetMethod("SetDataTable", BindingFlags.NonPublic | BindingFlags.Instance, null, SetDataTableParams, null);
            ctor_IL.EmitCall(OpCodes.Callvirt, SetDataTable, SetDataTableParams);           // set the value

            ctor_IL.Emit(OpCodes.Ldarg_0);                //this
            ctor_IL.Emit(OpCodes.Ldarg_2);                //RowIndex param

            Type[] SetRowIndexParams = { typeof(int) };
            MethodInfo SetRowIndex = typeof(BusinessClassBase).GetMethod("SetRowIndex", BindingFlags.NonPublic | BindingFlags.Instance, null, SetRowIndexParams, null);
            ctor_IL.EmitCall(OpCodes.Callvirt, SetRowIndex, SetRowIndexParams);

            // Discards SetRowIndex's bool so the stack is empty at Ret, as a void method requires.
            ctor_IL.Emit(OpCodes.Pop);
            ctor_IL.Emit(OpCodes.Ret);
        }
        #endregion
        #endregion
    }
}
