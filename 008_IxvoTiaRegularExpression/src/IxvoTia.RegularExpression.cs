namespace IxvoTia.RegularExpression
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Reflection.Emit;

    internal class LL12_RelationFieldParserFactory8 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance(){
            return new LL12_RelationFieldParserRunner8();
        }
    }

    /// <summary>
    /// Custom Regex class which allows C# to compile the specified regular expression into an assembly, 
    /// which can improve performance in some cases.
    /// </summary>
    public class LL12_RelationFieldParser : Regex {
        public LL12_RelationFieldParser() {
            pattern = "^(?<Relation>(?<Parent>(((\\w+)( +\\w+)*)\\.)+((\\w+)( +\\w+)*(\\((\\w+)( +\\w+)*\\))?))@(?<Child>(((\\w+)( +\\w+)*)\\.)+((\\w+)( +\\w+)*(\\((\\w+)( +\\w+)*\\))?))\\:)+(?<Field>((\\w+)( +\\w+)*(\\((\\w+)( +\\w+)*\\))?))$";
            // ExplicitCapture keeps the unnamed groups from capturing, which is why capsize is
            // five.
            roptions = RegexOptions.ExplicitCapture;
            factory = new LL12_RelationFieldParserFactory8();
            capnames = new Hashtable();
            capnames.Add("Relation", 1);
            capnames.Add("Child", 3);
            capnames.Add("Field", 4);
            capnames.Add("0", 0);
            capnames.Add("Parent", 2);
            // Order must match the group numbers in capnames.
            capslist = new String[] {
                "0",
                "Relation",
                "Parent",
                "Child",
                "Field"};
            capsize = 5;
            InitializeReferences();
        }
    }
}
