/*
 * Modal dialog with print options for a shipping label. It offers a border checkbox, checked by
 * default, and a drop-down list of shipping method names read from the database during
 * construction. Both choice controls are public so their values can be read after the OK or Cancel
 * button closes the dialog through its DialogResult.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public class VerEtiEinstellungen : KryptonForm
    {
        #region Fields

        /// <summary>
        /// Each name serves as both display text and value in the list, sorted alphabetically.
        /// </summary>
        private const string sqlSelect = "SELECT TVorgangVersandArt_FixedChoice.Bezeichnung FROM TVorgangVersandArt_FixedChoice ORDER BY TVorgangVersandArt_FixedChoice.Bezeichnung;";

        private System.ComponentModel.IContainer components = null;
        private Label LblInfo;
        private GroupBox GrpVersandart;
        public OKCombobox CbbVersandart;
        private GroupBox GrpEinzelpreise;
        private OKButton BtnCancel;
        private OKButton BtnOk;
        public OKCheckBox ChDruckeUmrandung;
        private DataTable dtVersandarten;

        #endregion Fields

        #region Protected Methods

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #endregion Protected Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.LblInfo = new System.Windows.Forms.Label();
            this.GrpVersandart = new System.Windows.Forms.GroupBox();
            this.CbbVersandart = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.GrpEinzelpreise = new System.Windows.Forms.GroupBox();
            this.ChDruckeUmrandung = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.BtnCancel = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnOk = new IxvoTia.Wo5.GUITools.OKButton();
            this.GrpVersandart.SuspendLayout();
            this.GrpEinzelpreise.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblInfo
            // 
            this.LblInfo.AutoSize = true;
            this.LblInfo.Location = new System.Drawing.Point(13, 13);
            this.LblInfo.Name = "LblInfo";
            this.LblInfo.Size = new System.Drawing.Size(240, 13);
            this.LblInfo.TabIndex = 9;
            this.LblInfo.Text = "Einstellungen für den Druck des Versandetikettes";
            // 
            // GrpVersandart
            // 
            this.GrpVersandart.Controls.Add(this.CbbVersandart);
            this.GrpVersandart.Location = new System.Drawing.Point(12, 133);
            this.GrpVersandart.Name = "GrpVersandart";
            this.GrpVersandart.Size = new System.Drawing.Size(350, 80);
            this.GrpVersandart.TabIndex = 6;
            this.GrpVersandart.TabStop = false;
            this.GrpVersandart.Text = "Beschriftung Versandart";
            // 
            // CbbVersandart
            // 
            this.CbbVersandart.AlwaysActive = false;
            this.CbbVersandart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbbVersandart.DropDownWidth = 303;
            this.CbbVersandart.FormattingEnabled = false;
            this.CbbVersandart.Location = new System.Drawing.Point(26, 39);
            this.CbbVersandart.MarkTextOnEnter = true;
            this.CbbVersandart.Name = "CbbVersandart";
            this.CbbVersandart.ProvidedInfo = "";
            this.CbbVersandart.ShowEditButton = false;
            this.CbbVersandart.Size = new System.Drawing.Size(304, 20);
            this.CbbVersandart.TabIndex = 0;
            this.CbbVersandart.TabOnEnterKey = true;
            // 
            // GrpEinzelpreise
            // 
            this.GrpEinzelpreise.Controls.Add(this.ChDruckeUmrandung);
            this.GrpEinzelpreise.Location = new System.Drawing.Point(12, 46);
            this.GrpEinzelpreise.Name = "GrpEinzelpreise";
            this.GrpEinzelpreise.Size = new System.Drawing.Size(350, 80);
            this.GrpEinzelpreise.TabIndex = 5;
            this.GrpEinzelpreise.TabStop = false;
            this.GrpEinzelpreise.Text = "Umrandung";
            // 
            // ChDruckeUmrandung
            // 
            this.ChDruckeUmrandung.Location = new System.Drawing.Point(26, 37);
            this.ChDruckeUmrandung.Name = "ChDruckeUmrandung";
            this.ChDruckeUmrandung.Size = new System.Drawing.Size(63, 16);
            this.ChDruckeUmrandung.TabIndex = 0;
            this.ChDruckeUmrandung.Values.Text = "drucken";
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(272, 225);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 8;
            this.BtnCancel.Values.Text = "Abbrechen";
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(176, 225);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 7;
            this.BtnOk.Values.Text = "Ok";
            // 
            // VerEtiEinstellungen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(374, 263);
            this.Controls.Add(this.LblInfo);
            this.Controls.Add(this.GrpVersandart);
            this.Controls.Add(this.GrpEinzelpreise);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VerEtiEinstellungen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Druckoptionen";
            this.GrpVersandart.ResumeLayout(false);
            this.GrpEinzelpreise.ResumeLayout(false);
            this.GrpEinzelpreise.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Private Methods

        #region Public Constructors

        public VerEtiEinstellungen()
        {
            SuspendLayout();

            InitializeComponent();
            // Switches scaling to DPI with a 96 DPI base after the designer code, so the layout
            // scales to the screen's DPI.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.ResumeLayout(false);

            this.ChDruckeUmrandung.Checked = true;

            // Filling can throw, so constructing the form fails when no shipping methods are
            // found.
            this.FillCbbVersandart();
        }

        #endregion Public Constructors

        #region Private Methods

        private void FillCbbVersandart()
        {
            this.dtVersandarten = new DataTable( "CbbVersandart" );

            // The access helper is disposed right after filling, leaving the combo box bound to
            // the filled in-memory table.
            using( IDbAccessHelpers dbHelper = DbManager.CreateMainDbAccess( "VerEtiEinst" ) )
            {
                dbHelper.FillTable(this.dtVersandarten, sqlSelect );
            }

            if( this.dtVersandarten != null && this.dtVersandarten.Rows.Count > 0 )
            {
                this.CbbVersandart.DataSource = this.dtVersandarten;
                this.CbbVersandart.DisplayMember = "Bezeichnung";
                this.CbbVersandart.ValueMember = "Bezeichnung";
            }
            else
            {
                // An empty result raises an exception rather than leaving the list empty.
                throw new Exception( "Es konnte keine Versandart-Information gefunden werden!" );
            }
        }

        #endregion Private Methods
    }
}
