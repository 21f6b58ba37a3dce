/*
 * Defines the attributes that classify the properties of business objects. Data and logic
 * properties are marked by sealed subclasses of BusinessPropertyAttribute, while relations to
 * other business objects use a separate branch under BusinessRelationPropertyAttribute that
 * carries the relation's name. Every attribute here may only be applied to properties.
 */
using System;
using System.Drawing.Design;

using IxvoTia.Wo5.GUITools;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
	#region Business Classifiers
	//Diese Eigenschaften sollen die Ebene 2 der Typbeschreibungslogik darstellen können, indem jede Eigenschaft dieser 
	//Ebene von einer BusinessPropertyAttribute Klasse abgeleitet wird.
	// Business Attribute definieren nur, wie die entsprechende Eigenschaften verwendet werden dürfen.

	[AttributeUsage(AttributeTargets.Property)]
	public abstract class BusinessPropertyAttribute : BusinessAttribute
	{
	}

	/// <summary>
	/// Marks a property as plain data of the business object, as opposed to the logic properties
	/// marked by the next attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class BusinessDataPropertyAttribute : BusinessPropertyAttribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class BusinessLogicPropertyAttribute : BusinessPropertyAttribute
	{
	}

	/// <summary>
	/// This class does not derive from BusinessPropertyAttribute, so a search for that base type
	/// will not find relation attributes. The relation name is fixed at construction because its
	/// setter is private.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class BusinessRelationPropertyAttribute : BusinessAttribute
	{
		private String _RelationName;
		public BusinessRelationPropertyAttribute(string RelationName)
		{
			this.RelationName = RelationName;
		}

		public string RelationName
		{
			get { return _RelationName; }
			private set { _RelationName = value; }
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class BusinessChoicePropertyAttribute : BusinessRelationPropertyAttribute
	{
		public BusinessChoicePropertyAttribute(string RelationName) : base(RelationName) {}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class BusinessFilterPropertyAttribute : BusinessRelationPropertyAttribute
	{
		public BusinessFilterPropertyAttribute(string RelationName) : base(RelationName) { }
	}

	/// <summary>
	/// Unlike its sibling relation attributes, this class is not sealed, so further detail
	/// attributes can derive from it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class BusinessDetailsPropertyAttribute : BusinessRelationPropertyAttribute
	{
		public BusinessDetailsPropertyAttribute(string RelationName) : base(RelationName) { }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class BusinessPrivateObjectPropertyAttribute : BusinessRelationPropertyAttribute
	{
		public BusinessPrivateObjectPropertyAttribute(string RelationName) : base(RelationName) { }
	}
	#endregion
}
