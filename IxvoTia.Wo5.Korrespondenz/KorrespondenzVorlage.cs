/*
 * A WinForms input mask that binds one TKorrespondenzTextVorlagen row to a subject box, a keyword
 * box, a date box and a rich-text editor, and writes the row back on OK. The constructor only
 * stores the key and the callback. Loading and binding happen in HandleConfigIdPsOnInitialization,
 * which picks the kind of working data set from ConfigIdP. On close, OnSaveOnExit commits pending
 * edits, saves through SaveDataSet and the refresh service, and reports the row's primary key
 * through the callback only if the close is not cancelled. MainTable and WorkingDataSet are shared
 * between loading and closing, so the close path checks them for null.
 */
using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Korrespondenz
{
    /// <summary>
    /// Editor of one standard letter (a TKorrespondenzTextVorlagen row of type Normal: Betreff, Schlüsselworte, text, valid
    /// until), as the standard letter search of the letter and the serial letter opens it: new from the template row (type
    /// Normal_Template; callback only), copy (key and callback), edit (key).
    /// </summary>
    [GUIPlugin("KIT", "KorrespondenzVorlage", "NeuVonTemplate+Standardbrief", "Standardbrief", "Neu", "Erstellen Sie einen neuen Standardbrief.", "#0F5090")]
    [GUIPlugin("KIT", "KorrespondenzVorlage", "NeuAlsKopie+Standardbrief", "Standardbrief", "Neu als Kopie", "Erstellen Sie einen neuen Standardbrief als Kopie eines bestehenden.", "#0F5090")]
    [GUIPlugin("KIT", "KorrespondenzVorlage", "Bearbeiten+Standardbrief", "Standardbrief", "bearbeiten", "Bearbeiten Sie diesen Standardbrief.", "#0F5090")]
    public sealed class KorrespondenzVorlage : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Column holding the row's type: a new or copied row is set to Normal here, and
        /// GetTemplateCondition finds the template row by Normal_Template in this column.
        /// </summary>
        private const string FieldName_Typ = "KorrespondenzTextVorlagenTyp_FixedChoiceID";
        /// <summary>
        /// Column name given to ApplyTouchDate right before each save.
        /// </summary>
        private const string FieldName_TouchDate = "TouchDate";

        private System.ComponentModel.IContainer components;
        private OKPanel PanelKopf;
        private Label BetreffLbl;
        private OKTextbox Betreff;
        private Label SchluesselWorteLbl;
        private OKTextbox SchluesselWorte;
        private Label GueltigBisLbl;
        private OKDateBox GueltigBis;
        private OKRichTextEditorLight Editor;
        private OKBindingSource BSMain;

        // Key of the standard letter to edit or copy; null for a new one.
        private TypedTableTypedKey<TKorrespondenzTextVorlagen, int> CtorID;
        // Receives the key of the saved standard letter.
        private ICallbackMessages<TypedTableTypedKey<TKorrespondenzTextVorlagen, int>> NewID_Callback;

        /// <summary>
        /// First table of the working data set; row 0 is the edited letter and also the source of
        /// the key sent through the callback.
        /// </summary>
        private DataTable MainTable;

        public KorrespondenzVorlage()
        {
            this.SuspendLayout();
            InitializeComponent();
            // Designer sizes are given for 96 dpi; with Dpi mode the form scales them to the
            // screen's resolution.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The standard letter with this key (edit, or the original of a copy; null for a new one); the key of the saved
        /// standard letter goes back through the callback.
        /// </summary>
        public KorrespondenzVorlage(TypedTableTypedKey<TKorrespondenzTextVorlagen, int> ID, ICallbackMessages<TypedTableTypedKey<TKorrespondenzTextVorlagen, int>> NewID_Callback)
            : this()
        {
            CtorID = ID;
            this.NewID_Callback = NewID_Callback;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void InitializeNavigation()
        {
            // OK comes before Cancel in the button bar's tab order.
            InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
            OkButtonOK.TabIndex = 0;
            OkButtonCancel.TabIndex = 1;
        }

        /// <summary>
        /// Loads the standard letter for the config id: NeuVonTemplate a new one from the template row, NeuAlsKopie a copy of
        /// the stored one, Bearbeiten the stored one. A new one is of the type Normal, which the searches list.
        /// </summary>
        protected override void HandleConfigIdPsOnInitialization()
        {
            base.HandleConfigIdPsOnInitialization();

            WorkingDataSetType workingType;
            // Any config id other than the two new cases, including "Bearbeiten", loads the stored
            // row itself.
            switch (ConfigIdP)
            {
                case "NeuVonTemplate":
                    workingType = WorkingDataSetType.Template;
                    break;
                case "NeuAlsKopie":
                    workingType = WorkingDataSetType.Copy;
                    break;
                default:
                    workingType = WorkingDataSetType.Real;
                    break;
            }

            WorkingDataSet = GetWorkingDataSet<TKorrespondenzTextVorlagen>(CtorID, workingType);

            MainTable = WorkingDataSet.Tables[0];
            // Only new rows are retyped: a row from the template would otherwise keep
            // Normal_Template, while an edited row keeps its stored type.
            if (workingType != WorkingDataSetType.Real)
            {
                MainTable.Rows[0][FieldName_Typ] = (int)TKorrespondenzTextVorlagenTyp_FixedChoice.ID.Normal;
            }
            BSMain.DataSource = WorkingDataSet;
            BSMain.DataMember = MainTable.TableName;
            // OnPropertyChanged pushes each keystroke into the row at once, so HasChanges sees
            // edits before focus leaves the control.
            Betreff.DataBindings.Add("Text", BSMain, "Betreff", false, DataSourceUpdateMode.OnPropertyChanged);
            SchluesselWorte.DataBindings.Add("Text", BSMain, "SchluesselWorte", false, DataSourceUpdateMode.OnPropertyChanged);
            // Formatting is on, and an empty date box writes DBNull, so the end date can be left
            // open.
            GueltigBis.DataBindings.Add("Date", BSMain, "GueltigBis", true, DataSourceUpdateMode.OnPropertyChanged, DBNull.Value);
            // The editor's extended RTF content is stored in the column Text.
            Editor.DataBindings.Add("RtfExt", BSMain, "Text", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// The template is the row of the type Normal_Template.
        /// </summary>
        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            return new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableType.Name, FieldName_Typ), new LITERAL<int>((int)TKorrespondenzTextVorlagenTyp_FixedChoice.ID.Normal_Template));
        }

        /// <summary>
        /// With OK the standard letter is written and its key goes back to the caller.
        /// </summary>
        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // Commits the edit the binding source still holds on the current row; without it the
            // last change might not count in HasChanges.
            BSMain.EndEdit();
            base.OnSaveOnExit(e);

            // Saves only on OK with real changes; Cancel, or OK on an unchanged row, closes
            // without writing.
            if (!e.Cancel && DialogResult == DialogResult.OK && WorkingDataSet != null && WorkingDataSet.HasChanges())
            {
                // A failed save cancels the close, so the window stays open with the user's edits.
                e.Cancel = !SaveDataSet();
            }

            if (!e.Cancel)
            {
                // The key is read from row 0 after the save; on OK with nothing changed the
                // callback still fires with the stored key.
                if (DialogResult == DialogResult.OK && NewID_Callback != null && MainTable != null && MainTable.Rows.Count > 0)
                {
                    NewID_Callback.SendMessage(new TypedTableTypedKey<TKorrespondenzTextVorlagen, int>((int)MainTable.Rows[0][MainTable.PrimaryKey[0]]));
                }
                // The refresh service is disposed only when the window really closes, so a retry
                // after a failed save can still use it.
                if (WorkingDataSet_RefreshService != null)
                {
                    WorkingDataSet_RefreshService.Dispose();
                }
            }
        }

        private bool SaveDataSet()
        {
            bool success = false;
            // The flag stays set through the whole update and is reset in finally, even if
            // UpdateDataSet throws.
            WorkingDataSet_IsInsideUpdate = true;
            ApplyTouchDate(FieldName_TouchDate);
            try
            {
                // A missing refresh service counts as a failed save.
                success = WorkingDataSet_RefreshService != null && WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet, null, RefreshType.Acceptable);
            }
            finally
            {
                if (!success)
                {
                    // Runs on a false result and also when UpdateDataSet throws; in the second
                    // case the exception still propagates afterwards.
                    GUIHelpers.KonkurrenzSimpleHandling(this);
                }
                // After a failed save the mask stays dirty, so its edits still count as unsaved.
                IsDirty = !success;
                WorkingDataSet_IsInsideUpdate = false;
            }
            return success;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PanelKopf = new IxvoTia.Wo5.GUITools.OKPanel();
            this.BetreffLbl = new System.Windows.Forms.Label();
            this.Betreff = new IxvoTia.Wo5.GUITools.OKTextbox();
            this.SchluesselWorteLbl = new System.Windows.Forms.Label();
            this.SchluesselWorte = new IxvoTia.Wo5.GUITools.OKTextbox();
            this.GueltigBisLbl = new System.Windows.Forms.Label();
            this.GueltigBis = new IxvoTia.Wo5.GUITools.OKDateBox();
            this.Editor = new IxvoTia.Wo5.GUITools.OKRichTextEditorLight();
            this.BSMain = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.PanelKopf.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelKopf
            // 
            this.PanelKopf.Controls.Add(this.BetreffLbl);
            this.PanelKopf.Controls.Add(this.Betreff);
            this.PanelKopf.Controls.Add(this.SchluesselWorteLbl);
            this.PanelKopf.Controls.Add(this.SchluesselWorte);
            this.PanelKopf.Controls.Add(this.GueltigBisLbl);
            this.PanelKopf.Controls.Add(this.GueltigBis);
            this.PanelKopf.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelKopf.Name = "PanelKopf";
            this.PanelKopf.Size = new System.Drawing.Size(600, 96);
            // 
            // BetreffLbl
            // 
            this.BetreffLbl.AutoSize = true;
            this.BetreffLbl.Location = new System.Drawing.Point(8, 12);
            this.BetreffLbl.Name = "BetreffLbl";
            this.BetreffLbl.Size = new System.Drawing.Size(90, 19);
            this.BetreffLbl.Text = "Betreff:";
            // 
            // Betreff
            // 
            this.Betreff.Location = new System.Drawing.Point(110, 8);
            this.Betreff.MaxLength = 255;
            this.Betreff.Name = "Betreff";
            this.Betreff.Size = new System.Drawing.Size(400, 22);
            this.Betreff.TabIndex = 0;
            // 
            // SchluesselWorteLbl
            // 
            this.SchluesselWorteLbl.AutoSize = true;
            this.SchluesselWorteLbl.Location = new System.Drawing.Point(8, 40);
            this.SchluesselWorteLbl.Name = "SchluesselWorteLbl";
            this.SchluesselWorteLbl.Size = new System.Drawing.Size(90, 19);
            this.SchluesselWorteLbl.Text = "Schlüsselworte:";
            // 
            // SchluesselWorte
            // 
            this.SchluesselWorte.Location = new System.Drawing.Point(110, 36);
            this.SchluesselWorte.MaxLength = 255;
            this.SchluesselWorte.Name = "SchluesselWorte";
            this.SchluesselWorte.Size = new System.Drawing.Size(400, 22);
            this.SchluesselWorte.TabIndex = 1;
            // 
            // GueltigBisLbl
            // 
            this.GueltigBisLbl.AutoSize = true;
            this.GueltigBisLbl.Location = new System.Drawing.Point(8, 68);
            this.GueltigBisLbl.Name = "GueltigBisLbl";
            this.GueltigBisLbl.Size = new System.Drawing.Size(90, 19);
            this.GueltigBisLbl.Text = "Gültig bis:";
            // 
            // GueltigBis
            // 
            this.GueltigBis.Location = new System.Drawing.Point(110, 64);
            this.GueltigBis.Name = "GueltigBis";
            this.GueltigBis.Size = new System.Drawing.Size(120, 22);
            this.GueltigBis.TabIndex = 2;
            // 
            // Editor
            // 
            this.Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Editor.Name = "Editor";
            this.Editor.TabIndex = 3;
            // 
            // OkPanelContent
            // 
            this.OkPanelContent.Controls.Add(this.Editor);
            this.OkPanelContent.Controls.Add(this.PanelKopf);
            // 
            // KorrespondenzVorlage
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.CreateTabPagesMenu = false;
            this.MaskViewMode = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
            this.Name = "KorrespondenzVorlage";
            this.Text = "Standardbrief";
            this.PanelKopf.ResumeLayout(false);
            this.PanelKopf.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
