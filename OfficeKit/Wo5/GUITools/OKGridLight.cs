/*
 * OKGridLight is an OKGridBase whose only member of its own is a component container, created in
 * InitializeComponent and disposed with the control when disposing is true.
 */
namespace IxvoTia.Wo5.GUITools
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;

    public sealed class OKGridLight : OKGridBase
    {
        private System.ComponentModel.IContainer components;
		public OKGridLight(){InitializeComponent();}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
        }

		#endregion
    }
}
