/*
 * Shows the registered print managers and details of the standard print manager in a read-only
 * text box, and lets the user switch debug printing and send cleanup commands to the standard
 * manager. The constructor creates the controls and then fills them through InitPage. The refresh
 * button runs InitPage again, rebuilding the text from scratch. The checkbox mirrors the standard
 * manager's DebugPrinting flag in both directions. Each cleanup button asks for confirmation, then
 * sends one command string through KitService and reports success or failure in a message box.
 */
#region Using directives

using System.Data;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Plugin;
using System;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.Wo5.GUIBase;

#endregion

namespace IxvoTia.OfficeKit.ManagementPages {
    sealed class PrintManagerInfoPage : ManagementPageBase {
        private CheckBox checkBox1;
        private OKButton BtnStdPrtMgrCleanup;
        private OKButton BtnStdPrtMgrCacheCleanup;
        private OKButton btnRefresh;
        private TextBox textBox1;


        /// <summary>
        /// InitializeComponent must run first, because InitPage writes to textBox1 and checkBox1,
        /// which are null until created there.
        /// </summary>
        public PrintManagerInfoPage() {
            InitializeComponent();
            InitPage();
        }

        /// <summary>
        /// Initialisiert die Seite
        /// </summary>
        private void InitPage() {
            // Clearing first keeps a refresh from appending a second copy of the report below the
            // old one.
            textBox1.Text = "";
            textBox1.AppendText("Verfügbare Manager:" + Environment.NewLine + Environment.NewLine);
            // Each manager gives a "name:" line, its description and a blank line; for example,
            // name "A" and description "B" yield "A:", "B", "".
            foreach (KitPrintServiceInfos infos in PrintManager.PrintManagerInfos)
                textBox1.AppendText(
                    String.Format(
                        "{1}:{0}{2}{0}{0}"
                        , Environment.NewLine
                        , infos.FriendlyName
                        , infos.Description
                        )
                    );

            textBox1.AppendText("Standard: " + PrintManager.StandardManagerName);

            // Changing Checked here raises CheckedChanged, whose handler writes the same value
            // back to DebugPrinting, so the flag is left unchanged.
            checkBox1.Checked = PrintManager.StandardManager.DebugPrinting;
            {
                // A null result leaves only the manager list and the standard name in the box.
                ParamContainer container = KitService.GetManagementInfo(PrintManager.StandardManager);
                if (container != null) {
                    object[] container2 = (object[]) container;
                    foreach (object cont2 in container2) {
                        // DataSet entries are skipped. Attribute arrays add only the UniqueId of
                        // their PluginAttribute items, one per line. Every other entry is written
                        // with ToString.
                        if (!(cont2 is DataSet)) {
							if (cont2 is Attribute[]) {
							    foreach (Attribute attrib in (Attribute[]) cont2) {
							        if (attrib is PluginAttribute) {
							            PluginAttribute plugAttrib = (PluginAttribute) attrib;
							            textBox1.AppendText(plugAttrib.UniqueId + Environment.NewLine);
							        }
							    }
							}
							else {
                            	textBox1.AppendText(cont2.ToString() + Environment.NewLine);
							}
                        }
                    }
                }
            }
        }

        private void InitializeComponent() {
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.BtnStdPrtMgrCleanup = new OKButton();
			this.BtnStdPrtMgrCacheCleanup = new OKButton();
			this.btnRefresh = new OKButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnRefresh);
			this.groupBox1.Controls.Add(this.BtnStdPrtMgrCacheCleanup);
			this.groupBox1.Controls.Add(this.BtnStdPrtMgrCleanup);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Size = new System.Drawing.Size(1312, 722);
			this.groupBox1.Text = "PrintManager Info";
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(6, 90);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(1306, 703);
			this.textBox1.TabIndex = 0;
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(6, 51);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(170, 17);
			this.checkBox1.TabIndex = 1;
			this.checkBox1.Text = "Debug Standard PrintManager";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// BtnStdPrtMgrCleanup
			// 
			this.BtnStdPrtMgrCleanup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnStdPrtMgrCleanup.Location = new System.Drawing.Point(1098, 20);
			this.BtnStdPrtMgrCleanup.Name = "BtnStdPrtMgrCleanup";
			this.BtnStdPrtMgrCleanup.Size = new System.Drawing.Size(208, 25);
			this.BtnStdPrtMgrCleanup.TabIndex = 2;
			this.BtnStdPrtMgrCleanup.Values.Text = "Manager-Cache zurücksetzen";
			this.BtnStdPrtMgrCleanup.Click += new System.EventHandler(this.BtnStdPrtMgrCleanup_Click);
			// 
			// BtnStdPrtMgrCacheCleanup
			// 
			this.BtnStdPrtMgrCacheCleanup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnStdPrtMgrCacheCleanup.Location = new System.Drawing.Point(1098, 51);
			this.BtnStdPrtMgrCacheCleanup.Name = "BtnStdPrtMgrCacheCleanup";
			this.BtnStdPrtMgrCacheCleanup.Size = new System.Drawing.Size(208, 25);
			this.BtnStdPrtMgrCacheCleanup.TabIndex = 2;
			this.BtnStdPrtMgrCacheCleanup.Values.Text = "Druck-Cache zurücksetzen";
			this.BtnStdPrtMgrCacheCleanup.Click += new System.EventHandler(this.BtnStdPrtMgrCacheCleanup_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(6, 19);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(170, 25);
			this.btnRefresh.TabIndex = 3;
			this.btnRefresh.Values.Text = "Informationen aktualisieren";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// PrintManagerInfoPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Name = "PrintManagerInfoPage";
			this.PageName = "PrintManager Info";
			this.Size = new System.Drawing.Size(1312, 722);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

        /// <summary>
        /// Takes effect at once, with no confirmation, and also runs when InitPage sets the box.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e) {
            PrintManager.StandardManager.DebugPrinting = checkBox1.Checked;
        }

        private void BtnStdPrtMgrCleanup_Click(object sender, EventArgs e) {
            DialogResult answer =
                MessageBox.Show("Ihr Standard Printmanager wird bei dieser Aktion aufgeräumt." + Environment.NewLine +
                                "Hierbei können die jeweils letzten Druckeinstellungen auf diesem Rechner verlohren gehen." +
                                Environment.NewLine +
                                "Führen Sie diese Aktion daher nur durch, wenn Sie Probleme mit dem Drucken haben," +
                                Environment.NewLine + "die Sie anders nicht beheben können." + 
                                Environment.NewLine + "Führen Sie die Aktion nicht aus, wenn Sie gerade drucken!" + 
                                Environment.NewLine +
                                Environment.NewLine + "Aktion jetzt ausführen?", "Standard Printmanager aufräumen", MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question);
            // Only an explicit Yes proceeds; any other answer leaves the manager untouched.
            if (answer != DialogResult.Yes)
                return;

            try {
                // The command is a container holding a single string. Any exception is caught and
                // shown as a generic failure, so its details are lost.
                KitService.DoManagementCommand(PrintManager.StandardManager, new ParamContainer(new object[] {"CLEANUP"}));
                MessageBox.Show("Aktion durchgeführt!", "Standard Printmanager aufräumen");
            }
            catch (Exception) {
                MessageBox.Show("Die Aktion konnte nicht durchgeführt werden.", "Standard Printmanager aufräumen");
            }
        }
        
        private void BtnStdPrtMgrCacheCleanup_Click(object sender, EventArgs e) {
            DialogResult answer =
                MessageBox.Show("Aktuell vorbereitete Druckvorgänge werden bei dieser Aktion aufgeräumt." + Environment.NewLine +
                                Environment.NewLine + "Geschwindigkeitsoptimierungen führen machmal zu Datenproblemen." +
                                Environment.NewLine + "Führen Sie diese Aktion aus, wenn ein Druckbericht nicht das tut was er soll," +
                                Environment.NewLine + "und drucken Sie anschließend erneut." +
                                Environment.NewLine +
                                Environment.NewLine + "Hierfür sollte das aktuelle Fenster nicht geschlossen werden!" +
                                Environment.NewLine + Environment.NewLine + "Aktion jetzt ausführen?",
                                "Druckvorgang aufräumen", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer != DialogResult.Yes)
                return;

            try {
                // Same flow as the manager cleanup, with a different command string and a
                // different dialog title.
                KitService.DoManagementCommand(PrintManager.StandardManager, new ParamContainer(new object[] { "VCACHE_EMPTY" }));
                MessageBox.Show("Aktion durchgeführt!", "Druckvorgang aufräumen");
            }
            catch (Exception) {
                MessageBox.Show("Die Aktion konnte nicht durchgeführt werden.", "Druckvorgang aufräumen");
            }
        }
        
        /// <summary>
        /// Re-reads the manager list, the standard manager's information and its debug flag.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e) {
            InitPage();
        }

    }
}
