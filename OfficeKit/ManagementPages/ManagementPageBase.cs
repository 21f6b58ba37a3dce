using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ManagementPages
{
    /// <summary>
    /// A page of the framework management window: a named panel with one group box that the page fills.
    /// </summary>
    internal class ManagementPageBase : UserControl
    {
        protected GroupBox groupBox1;
        private string _PageName = string.Empty;

        public ManagementPageBase()
        {
            InitializeComponent();
        }

        /// <summary>Title of the page's tab.</summary>
        public string PageName
        {
            get { return _PageName; }
            set { _PageName = value ?? string.Empty; }
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // ManagementPageBase
            // 
            this.Controls.Add(this.groupBox1);
            this.Name = "ManagementPageBase";
            this.ResumeLayout(false);
        }
    }
}
