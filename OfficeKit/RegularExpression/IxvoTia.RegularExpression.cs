namespace IxvoTia.RegularExpression
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Reflection.Emit;

    /// <summary>
    /// Custom Regex class which allows C# to compile the specified regular expression into an assembly, 
    /// which can improve performance in some cases.
    /// </summary>
    public class LL12_RelationFieldParser : Regex {
        public LL12_RelationFieldParser()
            : base("^(?<Relation>(?<Parent>(((\\w+)( +\\w+)*)\\.)+((\\w+)( +\\w+)*(\\((\\w+)( +\\w+)*\\))?))@(?<Child>(((\\w+)( +\\w+)*)\\.)+((\\w+)( +\\w+)*(\\((\\w+)( +\\w+)*\\))?))\\:)+(?<Field>((\\w+)( +\\w+)*(\\((\\w+)( +\\w+)*\\))?))$", RegexOptions.ExplicitCapture)
        {
        }
    }
}
