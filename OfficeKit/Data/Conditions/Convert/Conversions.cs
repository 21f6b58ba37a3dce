using System;

namespace IxvoTia.OfficeKit.Data.Conditions.Convert
{
	/// <summary>
	/// The text form of a value: CStr in Access SQL, CONVERT in SQL Server, Convert in expressions.
	/// </summary>
	[Serializable]
	public class TOSTRING<T> : SqlConditionObject<string>
	{
		public readonly SqlConditionObject<T> Operand;

		public TOSTRING(SqlConditionObject<T> Operand)
		{
			this.Operand = Operand;
		}

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.FUNCTION; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Operand; }

		public override void RenderTo(RenderContext ctx)
		{
			if (ctx.Expression)
			{
				ctx.Sb.Append("Convert(");
				Operand.RenderTo(ctx);
				ctx.Sb.Append(", 'System.String')");
			}
			else if (ctx.IsAccess)
			{
				ctx.Sb.Append("CStr(");
				Operand.RenderTo(ctx);
				ctx.Sb.Append(')');
			}
			else
			{
				ctx.Sb.Append("CONVERT(nvarchar(255), ");
				Operand.RenderTo(ctx);
				ctx.Sb.Append(')');
			}
		}
	}
}
