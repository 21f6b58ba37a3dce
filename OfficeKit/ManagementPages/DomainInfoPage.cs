/*
 * Management page that lists each plug-in domain reported by the ComponentManager instance, as a
 * summary line followed by its assembly names indented four spaces; the list is built on
 * construction and rebuilt by both buttons.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Management;

namespace IxvoTia.OfficeKit.ManagementPages
{
    /// <summary>
    /// Shows the plug-in domains of the component manager and lets unused ones be unloaded.
    /// </summary>
    internal sealed class DomainInfoPage : ManagementPageBase
    {
        private TextBox textBox1;
        private Button btnRefresh;
        private Button btnUnloadUnused;

        public DomainInfoPage()
        {
            InitializeComponent();
            ShowInfos();
        }

        private void ShowInfos()
        {
            // Cleared first so a rebuild replaces the listing instead of appending to it.
            textBox1.Text = string.Empty;
            foreach (DomainInfo info in ComponentManager.GetInstance().GetDomainInfos())
            {
                textBox1.AppendText(info.ToString() + Environment.NewLine);
                foreach (RemoteLoader.AssemblyInfo assembly in info.LoadedAssemblies)
                {
                    textBox1.AppendText("    " + assembly.AssemblyName + Environment.NewLine);
                }
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ShowInfos();
        }

        private void btnUnloadUnused_Click(object sender, EventArgs e)
        {
            // Which domains go is up to TryUnloadAllDomains; the listing is rebuilt afterwards to
            // show the ones left.
            ComponentManager.GetInstance().TryUnloadAllDomains();
            ShowInfos();
        }

        private void InitializeComponent()
        {
            this.textBox1 = new TextBox();
            this.btnRefresh = new Button();
            this.btnUnloadUnused = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox1.Location = new System.Drawing.Point(6, 19);
            this.textBox1.Multiline = true;
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(588, 336);
            this.textBox1.WordWrap = false;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRefresh.Location = new System.Drawing.Point(519, 361);
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.Text = "Aktualisieren";
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // btnUnloadUnused
            // 
            this.btnUnloadUnused.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnUnloadUnused.Location = new System.Drawing.Point(368, 361);
            this.btnUnloadUnused.Size = new System.Drawing.Size(145, 23);
            this.btnUnloadUnused.Text = "Unbenutzte entladen";
            this.btnUnloadUnused.Click += new EventHandler(this.btnUnloadUnused_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.btnRefresh);
            this.groupBox1.Controls.Add(this.btnUnloadUnused);
            this.groupBox1.Text = "Plugin-Domänen";
            // 
            // DomainInfoPage
            // 
            this.Name = "DomainInfoPage";
            this.PageName = "Plugin-Domänen";
            this.Size = new System.Drawing.Size(600, 390);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
