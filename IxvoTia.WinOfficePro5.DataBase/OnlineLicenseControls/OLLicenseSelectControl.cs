/*
 * Shows a checkbox grid of licences built from a command array and hands back the command key plus
 * the keys the user ticked. Init must run first: it stores the first entry as the command key,
 * turns the remaining "key=name" entries into OnlineLicenseInfo rows, binds them to the grid and
 * keeps them in DS. Exit then reads the Selected flags of those same rows, which the grid's
 * checkbox column edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Logon;

namespace IxvoTia.WinOfficePro5.DataBase.OnlineLicenseControls {

    public class OLLicenseSelectControl : UserControl, IOLControl {

        private IContainer components;
        private OKLabel okLabel1;
        private OKGridLight okGridLight1;
        private DataGridViewCheckBoxColumn selectedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn keyDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private BindingSource licenseInfoBindingSource;
        private string cmdKey;
        private OnlineLicenseInfo[] DS;

        #region Public Properties
        public string GUI_Message { get; set; }
        #endregion

        #region Public Ctors

        public OLLicenseSelectControl() {
          InitializeComponent();
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Always returns true. An empty array leaves cmdKey at its previous value, and each call
        /// replaces the grid rows with a fresh array.
        /// </summary>
        public bool Init(string[] command) {
            List<OnlineLicenseInfo> LI = new List<OnlineLicenseInfo>();

            if(command.Length>0) {
              cmdKey = command[0];
            }
            // Entries after the first have the form "key=name"; a leading '*' on the key pre-ticks
            // it, so "*AB=Pro" gives key "AB", name "Pro", selected.
            for(int i=1; i<command.Length; i++) {
              int eq = command[i].IndexOf('=');
              // Entries need at least two characters before '=' and two after it; shorter ones are
              // skipped silently.
              if (eq>1 && command[i].Length>eq+2) {
                string l = command[i];
                string key = l.Substring(0, eq);
                string name = l.Substring(eq+1);
                // The key has at least two characters here because eq>1, so stripping the '*'
                // still leaves at least one character.
                bool sel=key[0]=='*';
                if(sel) {
                    key = key.Substring(1);
                }
                LI.Add(new OnlineLicenseInfo(key, name, sel));
              }
            }
            // The grid edits these same objects, so ticks made by the user are what Exit reads
            // from DS.
            okGridLight1.DataSource = DS = LI.ToArray();
            return true;
        }

        public bool Exit(out string[] message) {
          List<string> l = new List<string>();
          l.Add(cmdKey);
          if(DS!=null) {
            foreach (var item in DS) {
              if(item.Selected) {
                l.Add(item.Key);
              }
            }
            message = l.ToArray();
            // DS is null only before Init; afterwards the command key always comes first, followed
            // by the ticked keys.
            return message.Length>0;
          }
          message = null;
          return false;
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Disposing the designer container also disposes the binding source created with it.
        /// </summary>
        protected override void Dispose(bool disposing) {
          if (disposing && components != null) {
            components.Dispose();
          }
          base.Dispose(disposing);
        }

        /// <summary>
        /// AutoGenerateColumns is off, so only the three columns declared here appear. They bind to
        /// Selected, Key and Description by DataPropertyName; Key stays hidden and Description
        /// fills the remaining width.
        /// </summary>
        private void InitializeComponent() {
          components = new Container();
          okLabel1 = new OKLabel();
          okGridLight1 = new OKGridLight();
          licenseInfoBindingSource = new BindingSource(components);
          selectedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
          keyDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
          descriptionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
          ((ISupportInitialize)okGridLight1).BeginInit();
          ((ISupportInitialize)licenseInfoBindingSource).BeginInit();
          SuspendLayout();
          // 
          // okLabel1
          // 
          okLabel1.AutoSize = false;
          okLabel1.Location = new Point(12, 12);
          okLabel1.Name = "okLabel1";
          okLabel1.Size = new Size(209, 25);
          okLabel1.TabIndex = 0;
          okLabel1.TabStop = false;
          okLabel1.Values.Text = "Lizenzen zum Aktivieren wählen";
          // 
          // okGridLight1
          // 
          okGridLight1.AutoGenerateColumns = false;
          okGridLight1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
          okGridLight1.Columns.AddRange(new DataGridViewColumn[] {
            selectedDataGridViewCheckBoxColumn,
            keyDataGridViewTextBoxColumn,
            descriptionDataGridViewTextBoxColumn});
          okGridLight1.DataSource = licenseInfoBindingSource;
          okGridLight1.DrawInfoNoData = false;
          okGridLight1.Location = new Point(12, 43);
          okGridLight1.Name = "okGridLight1";
          okGridLight1.RowHeadersWidth = 20;
          okGridLight1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
          okGridLight1.Size = new Size(448, 156);
          okGridLight1.TabIndex = 1;
          // 
          // licenseInfoBindingSource
          // 
          licenseInfoBindingSource.DataSource = typeof(OnlineLicenseInfo);
          // 
          // selectedDataGridViewCheckBoxColumn
          // 
          selectedDataGridViewCheckBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
          selectedDataGridViewCheckBoxColumn.DataPropertyName = "Selected";
          selectedDataGridViewCheckBoxColumn.HeaderText = "X";
          selectedDataGridViewCheckBoxColumn.Name = "selectedDataGridViewCheckBoxColumn";
          selectedDataGridViewCheckBoxColumn.ToolTipText = "Selektieren zum Aktivieren";
          selectedDataGridViewCheckBoxColumn.Width = 24;
          // 
          // keyDataGridViewTextBoxColumn
          // 
          keyDataGridViewTextBoxColumn.DataPropertyName = "Key";
          keyDataGridViewTextBoxColumn.HeaderText = "Key";
          keyDataGridViewTextBoxColumn.Name = "keyDataGridViewTextBoxColumn";
          keyDataGridViewTextBoxColumn.Visible = false;
          // 
          // descriptionDataGridViewTextBoxColumn
          // 
          descriptionDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
          descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
          descriptionDataGridViewTextBoxColumn.HeaderText = "Lizenz";
          descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
          descriptionDataGridViewTextBoxColumn.ToolTipText = "verfügbare Lizenzen";
          // 
          // OLLicenseSelectControl
          // 
          AutoScaleDimensions = new SizeF(6F, 13F);
          AutoScaleMode = AutoScaleMode.Font;
          Controls.Add(okGridLight1);
          Controls.Add(okLabel1);
          Name = "OLLicenseSelectControl";
          Size = new Size(474, 221);
          ((ISupportInitialize)okGridLight1).EndInit();
          ((ISupportInitialize)licenseInfoBindingSource).EndInit();
          ResumeLayout(false);
        }
        #endregion

    }
}
