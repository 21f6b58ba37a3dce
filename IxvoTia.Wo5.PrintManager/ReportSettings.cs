/*
 * Lets the user edit the layout settings of the printed stationery (margins, line widths,
 * recipient and sender address fields, logo placement, fold and punch marks) for a report project
 * type. LL12PrintAdapter.GetPageReport loads a ReportContainer for the selected type, and
 * GetBerichtDruckraender copies it into the numeric controls. Reading the ActualPaper property
 * writes the control values back into the container and sets dirty flags as a side effect.
 * SetPageReport stores the container when the type changes, when the form closes without
 * cancelling, and after the report designer saves. Backups stored as .mem files under the
 * application data folder can be listed from a split-button menu or picked in a file dialog, then
 * loaded over the current settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.IO;
using combit.ListLabel12;
using ErrorHandler = IxvoTia.OfficeKit.ErrorHandling.ErrorHandler;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Printing;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.ErrorHandling;

namespace IxvoTia.Wo5.PrintManager
{
   [MenuListedPluginExt("KIT",
      "PrintManager",
      "Grundeinstellung",
      "Grundeinstellungen",
      "Briefpapier", 
      "Verwalten Sie Einstellungen zu Ihrem Briefpapier.",
      "#561885",
      MenuCategorys.Grundeinstellungen,
      "Briefpapier",
      "KIT2.0001",
      StandardScopes.MonitorInstance,
      IxvoTia.OfficeKit.UserAccessRights.Right.READ,
      "")]
   public sealed partial class ReportSettings : Wo5MaskOnlyInputWindow
   {
      /// <summary>
      /// Builds the headings and items of the backup drop-down menu.
      /// </summary>
      ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
      /// <summary>
      /// Column names of the table behind CBxBerichtstypen; Col_Value is the value member that the
      /// selection handler casts to LlProject.
      /// </summary>
      const string Col_Display = "Display";
      const string Col_Value = "Value";
      const string Col_ConfigKey = "ConfigKey";

      /// <summary>
      /// Dirty flags are OR-accumulated by SetBerichtDruckraenderUndLinien and cleared whenever a
      /// paper is loaded or stored; any set flag makes a type switch or a close store the paper.
      /// BordersDirty covers margins, both address fields and the logo box together.
      /// </summary>
      bool BordersDirty;
      bool LinieIsDirty;
      bool FaltUndLochmarkierungIsDirty;
      bool LogoAutomaticSizeIsDirty;
      /// <summary>
      /// Only CmdSetActualVersion_Execute sets this, and only PA_StoreTempFilesExt clears it;
      /// GetBerichtDruckraender leaves it alone, so the reload after a version change keeps it set.
      /// </summary>
      bool VersionIsDirty;
      OKBindingSource BerichtsTypenSource;

      /// <summary>
      /// The numeric values are cast to LlProject when a row is selected. Description becomes the
      /// display text and DefaultValue goes into the ConfigKey column.
      /// </summary>
      internal enum BerichtsTypen : int
      {
         [DefaultValue("KIT.LL12Print.ListPaper")]
         [Description("Dokumente")]
         ListTypes = 2,
         [DefaultValue("KIT.LL12Print.CardPaper")]
         [Description("Karten")]
         CardTypes = 3,
         [Description("Etiketten")]
         [DefaultValue("KIT.LL12Print.LabelPaper")]
         LabelTypes = 1,
      }

      /// <summary>
      /// After the designer layout is built, the form switches to DPI scaling at 96 dpi. It then
      /// hides the two commands, binds the type list and loads the first paper.
      /// </summary>
      public ReportSettings()
      {
         SuspendLayout();
         InitializeComponent();
         AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         AutoScaleMode = AutoScaleMode.Dpi;
         ResumeLayout(false);

         // Hidden and disabled here, so the find/replace and set-version buttons bound to these
         // commands do nothing unless other code turns the commands back on.
         this.CmdFindReplaceInReports.Visible = false;
         this.CmdFindReplaceInReports.Enabled = false;
         this.CmdSetActualVersion.Visible = false;
         this.CmdSetActualVersion.Enabled = false;
         this.opLogoDefaultHandling.CheckedChanged += new EventHandler(opLogoDefaultHandling_CheckedChanged);

         // The binding source replaces the designer's fixed combo items with one row per
         // BerichtsTypen value.
         BerichtsTypenSource = new OKBindingSource();
         BerichtsTypenSource.DataSource = CreateBerichtsTypen();
         CBxBerichtstypen.DisplayMember = Col_Display;
         CBxBerichtstypen.ValueMember = Col_Value;
         CBxBerichtstypen.DataSource = BerichtsTypenSource;
         CBxBerichtstypen.DropDownWidth = CBxBerichtstypen.Width;
         // ListTypes (2) is selected before the handler is attached, so this assignment raises no
         // handler call. The explicit call two lines below then loads that paper into the
         // controls.
         CBxBerichtstypen.SelectedValue = (int)BerichtsTypen.ListTypes;
         CBxBerichtstypen.SelectedValueChanged += new EventHandler(CBxBerichtstypen_SelectedValueChanged);
         CBxBerichtstypen_SelectedValueChanged(null, null);
         // The type selector and its label are hidden, so the user edits only the list-type paper
         // chosen above.
         CBxBerichtstypen.Visible = false;
         LblBriefpapierTypInfo.Visible = false;

         LblRandOben.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblRandLinks.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblRandRechts.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblRandUnten.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblObererRandAbSeite2.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblEmpOben.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblEmpLinks.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblEmpBreite.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblEmpHoehe.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblAbsOben.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblAbsRechts.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblAbsBreite.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblAbsHoehe.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblLogoOben.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblLogoRechts.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblLogoBreite.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblLogoHoehe.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblLinienstärkeDick.ForeColor = Wo5Colors.DescriptionLableForeColor;
         LblLinienstärkeDünn.ForeColor = Wo5Colors.DescriptionLableForeColor;

         // The backup button and its explanation appear only when at least one backup file exists
         // at construction time.
         bool mustLoadBackupBeAvailable = MustLoadBackupBeAvailable();
         BtnLoadBackup.Visible = mustLoadBackupBeAvailable;
         LblLoadBackupInfo.Visible = mustLoadBackupBeAvailable;

         // GotFocus puts in a placeholder and DropDown rebuilds the menu, so the list of backups
         // is read from disk each time it opens.
         BtnLoadBackup.GotFocus += new EventHandler(BtnLoadBackup_GotFocus);
         BtnLoadBackup.DropDown += new EventHandler<ContextPositionMenuArgs>(BtnLoadBackup_DropDown);
      }

      /// <summary>
      /// Width and height inputs apply only to a fixed logo size. In automatic mode they are
      /// disabled. This also runs when GetBerichtDruckraender sets the radio button.
      /// </summary>
      void opLogoDefaultHandling_CheckedChanged(object sender, EventArgs e)
      {
         LogoBreite.Enabled = !opLogoDefaultHandling.Checked;
         LogoHoehe.Enabled = !opLogoDefaultHandling.Checked;
      }

      /// <summary>
      /// Only the close button goes into the button bar, and it takes the first tab position.
      /// </summary>
      protected override void InitializeNavigation()
      {
         base.InitializeNavigation(OkPanelButtonBar, new System.Windows.Forms.Control[] { OkButtonClose });
         OkButtonClose.TabIndex = 0;
      }

      protected override void OnShown(EventArgs e)
      {
         if (this.BtnEdit.CanFocus)
            BtnEdit.Focus();
         base.OnShown(e);
      }

      /// <summary>
      /// Copies the actualPaper field into the controls and clamps each value to its control's
      /// range. Example: a stored EmpOben of 30 with range 35..65 shows as 35. On the next
      /// ActualPaper read, 35 differs from 30, so BordersDirty is set and 35 is written back.
      /// Requires actualPaper to be non-null.
      /// </summary>
      private void GetBerichtDruckraender()
      {
         txtRandOben.Value = Math.Max(txtRandOben.Minimum, Math.Min((decimal)actualPaper.BorderTop, txtRandOben.Maximum));
         txtRandUnten.Value = Math.Max(txtRandUnten.Minimum, Math.Min((decimal)actualPaper.BorderBottom, txtRandUnten.Maximum));
         txtRandLinks.Value = Math.Max(txtRandLinks.Minimum, Math.Min((decimal)actualPaper.BorderLeft, txtRandLinks.Maximum));
         txtRandRechts.Value = Math.Max(txtRandRechts.Minimum, Math.Min((decimal)actualPaper.BorderRight, txtRandRechts.Maximum));
         txtObererRandAbSeite2.Value = Math.Max(txtObererRandAbSeite2.Minimum, Math.Min((decimal)actualPaper.ObererRandAbSeite2, txtObererRandAbSeite2.Maximum));
         txtLinienstaerkeDuenn.Value = Math.Max(txtLinienstaerkeDuenn.Minimum, Math.Min((decimal)actualPaper.LinieStaerkeDuenn, txtLinienstaerkeDuenn.Maximum));
         txtLinienstaerkeDick.Value = Math.Max(txtLinienstaerkeDick.Minimum, Math.Min((decimal)actualPaper.LinieStaerkeDick, txtLinienstaerkeDick.Maximum));
         CBxLochFaltMarkierung.Checked = actualPaper.FaltUndLochermarkierungen;

         EmpOben.Value = Math.Max(EmpOben.Minimum, Math.Min((decimal)actualPaper.EmpOben, EmpOben.Maximum));
         EmpLinks.Value = Math.Max(EmpLinks.Minimum, Math.Min((decimal)actualPaper.EmpLinks, EmpLinks.Maximum));
         EmpBreite.Value = Math.Max(EmpBreite.Minimum, Math.Min((decimal)actualPaper.EmpBreite, EmpBreite.Maximum));
         EmpHoehe.Value = Math.Max(EmpHoehe.Minimum, Math.Min((decimal)actualPaper.EmpHoehe, EmpHoehe.Maximum));
         AbsOben.Value = Math.Max(AbsOben.Minimum, Math.Min((decimal)actualPaper.AbsOben, AbsOben.Maximum));
         AbsRechts.Value = Math.Max(AbsRechts.Minimum, Math.Min((decimal)actualPaper.AbsRechts, AbsRechts.Maximum));
         AbsBreite.Value = Math.Max(AbsBreite.Minimum, Math.Min((decimal)actualPaper.AbsBreite, AbsBreite.Maximum));
         AbsHoehe.Value = Math.Max(AbsHoehe.Minimum, Math.Min((decimal)actualPaper.AbsHoehe, AbsHoehe.Maximum));
         LogoOben.Value = Math.Max(LogoOben.Minimum, Math.Min((decimal)actualPaper.LogoOben, LogoOben.Maximum));
         LogoRechts.Value = Math.Max(LogoRechts.Minimum, Math.Min((decimal)actualPaper.LogoRechts, LogoRechts.Maximum));
         LogoBreite.Value = Math.Max(LogoBreite.Minimum, Math.Min((decimal)actualPaper.LogoBreite, LogoBreite.Maximum));
         LogoHoehe.Value = Math.Max(LogoHoehe.Minimum, Math.Min((decimal)actualPaper.LogoHoehe, LogoHoehe.Maximum));
         // Exactly one of the two radio buttons is checked, and the CheckedChanged handler then
         // enables or disables the logo size inputs.
         if (actualPaper.LogoAutomaticSize)
            opLogoDefaultHandling.Checked = true;
         else
            opLogoFixedHandling.Checked = true;

         HGpEinstellungenInfo.ValuesPrimary.Description = string.Format("Briefpapier-Version {0}.{1}.{2}",
            actualPaper.MajorVersion,
            actualPaper.MinorVersion,
            actualPaper.BuildVersion);

         // The editor version 1.0.13 is the same number CmdSetActualVersion_Execute writes into a
         // paper.
         HGpEinstellungen.ValuesPrimary.Description = string.Format("Editor-Version {0}.{1}.{2}",
                                                                    1,
                                                                    0,
                                                                    13);

         // The controls now match the paper, so no edit is pending; VersionIsDirty is deliberately
         // not reset here.
         BordersDirty = LinieIsDirty = FaltUndLochmarkierungIsDirty = LogoAutomaticSizeIsDirty = false;
      }



      /// <summary>
      /// Compares every control with the paper, ORs differences into the flags, then writes back
      /// only the groups whose flag is set. Because the flags accumulate, a group stays dirty until
      /// a load or store clears it, even if the user reverts the value.
      /// </summary>
      private void SetBerichtDruckraenderUndLinien()
      {
         BordersDirty |= txtRandOben.Value != (decimal)actualPaper.BorderTop;
         BordersDirty |= txtRandUnten.Value != (decimal)actualPaper.BorderBottom;
         BordersDirty |= txtRandLinks.Value != (decimal)actualPaper.BorderLeft;
         BordersDirty |= txtRandRechts.Value != (decimal)actualPaper.BorderRight;
         BordersDirty |= txtObererRandAbSeite2.Value != (decimal)actualPaper.ObererRandAbSeite2;
         BordersDirty |= EmpOben.Value != (decimal)actualPaper.EmpOben;
         BordersDirty |= EmpLinks.Value != (decimal)actualPaper.EmpLinks;
         BordersDirty |= EmpBreite.Value != (decimal)actualPaper.EmpBreite;
         BordersDirty |= EmpHoehe.Value != (decimal)actualPaper.EmpHoehe;
         BordersDirty |= AbsOben.Value != (decimal)actualPaper.AbsOben;
         BordersDirty |= AbsRechts.Value != (decimal)actualPaper.AbsRechts;
         BordersDirty |= AbsBreite.Value != (decimal)actualPaper.AbsBreite;
         BordersDirty |= AbsHoehe.Value != (decimal)actualPaper.AbsHoehe;
         BordersDirty |= LogoOben.Value != (decimal)actualPaper.LogoOben;
         BordersDirty |= LogoRechts.Value != (decimal)actualPaper.LogoRechts;
         BordersDirty |= LogoBreite.Value != (decimal)actualPaper.LogoBreite;
         BordersDirty |= LogoHoehe.Value != (decimal)actualPaper.LogoHoehe;
         LinieIsDirty |= txtLinienstaerkeDuenn.Value != (decimal)actualPaper.LinieStaerkeDuenn;
         LinieIsDirty |= txtLinienstaerkeDick.Value != (decimal)actualPaper.LinieStaerkeDick;
         FaltUndLochmarkierungIsDirty |= !(CBxLochFaltMarkierung.Checked == actualPaper.FaltUndLochermarkierungen);
         LogoAutomaticSizeIsDirty |= !(opLogoDefaultHandling.Checked == actualPaper.LogoAutomaticSize);

         // The whole group is written when any member differs. The decimals become int by
         // truncation, which is lossless here because these controls use no decimal places.
         if (BordersDirty)
         {
            actualPaper.BorderTop = (int)txtRandOben.Value;
            actualPaper.BorderBottom = (int)txtRandUnten.Value;
            actualPaper.BorderLeft = (int)txtRandLinks.Value;
            actualPaper.BorderRight = (int)txtRandRechts.Value;
            actualPaper.ObererRandAbSeite2 = (int)txtObererRandAbSeite2.Value;
            actualPaper.EmpOben = (int)EmpOben.Value;
            actualPaper.EmpLinks = (int)EmpLinks.Value;
            actualPaper.EmpBreite = (int)EmpBreite.Value;
            actualPaper.EmpHoehe = (int)EmpHoehe.Value;
            actualPaper.AbsOben = (int)AbsOben.Value;
            actualPaper.AbsRechts = (int)AbsRechts.Value;
            actualPaper.AbsBreite = (int)AbsBreite.Value;
            actualPaper.AbsHoehe = (int)AbsHoehe.Value;
            actualPaper.LogoOben = (int)LogoOben.Value;
            actualPaper.LogoRechts = (int)LogoRechts.Value;
            actualPaper.LogoBreite = (int)LogoBreite.Value;
            actualPaper.LogoHoehe = (int)LogoHoehe.Value;
         }
         // Line widths keep one decimal place, steps of 0.1 from 0 to 1 mm, and are stored as
         // float.
         if (LinieIsDirty)
         {
            actualPaper.LinieStaerkeDuenn = (float)txtLinienstaerkeDuenn.Value;
            actualPaper.LinieStaerkeDick = (float)txtLinienstaerkeDick.Value;
         }
         if (FaltUndLochmarkierungIsDirty)
            actualPaper.FaltUndLochermarkierungen = CBxLochFaltMarkierung.Checked;
         if (LogoAutomaticSizeIsDirty)
            actualPaper.LogoAutomaticSize = opLogoDefaultHandling.Checked;
      }

      /// <summary>
      /// Builds one row per enum value from the Description and DefaultValue attributes. Row order
      /// is the order returned by EnumProperties.GetAll.
      /// </summary>
      DataTable CreateBerichtsTypen()
      {
         DataTable res = new System.Data.DataTable("Berichtstypen");
         res.Columns.AddRange(new DataColumn[] {new DataColumn(Col_Display, typeof(string)),
                                                new DataColumn(Col_Value, typeof(int)),
                                                new DataColumn(Col_ConfigKey, typeof(string)) });
         EnumProperties<BerichtsTypen>[] AllReportTypes = EnumProperties<BerichtsTypen>.GetAll();

         foreach (EnumProperties<BerichtsTypen> prop in AllReportTypes)
         {
            res.Rows.Add(new object[] { prop.Description, prop.Enum, prop.DefaultValue });
         }
         return res;
      }

      LL12PrintAdapter.ReportContainer actualPaper;
      /// <summary>
      /// Reading the property is not side-effect free: it pushes the current control values into
      /// actualPaper and updates the dirty flags. Code that needs the paper without syncing reads
      /// the actualPaper field instead.
      /// </summary>
      LL12PrintAdapter.ReportContainer ActualPaper
      {
         get
         {
            if (actualPaper != null)
            {
               SetBerichtDruckraenderUndLinien();
            }
            return actualPaper;
         }
         set
         {
            // Controls are reloaded only when a different instance is assigned. Assigning the same
            // container again does not refresh them, which is why callers assign null first.
            if (actualPaper != value)
            {
               actualPaper = value;
               if (value != null)
                  GetBerichtDruckraender();
            }
         }
      }

      /// <summary>
      /// Saves pending edits of the old paper under the old type, then loads the paper of the newly
      /// selected type. The store must run before actualProjectType is overwritten, or the edits
      /// would land under the new type. Sender and e are not used, so the handler can be called
      /// directly with nulls.
      /// </summary>
      void CBxBerichtstypen_SelectedValueChanged(object sender, EventArgs e)
      {
         DataRowView selectedRow = CBxBerichtstypen.SelectedItem as DataRowView;
         if (selectedRow == null)
            return;

         okLogoBox1.Image = null;
         // This read syncs the controls into the paper and sets the dirty flags that the next
         // condition tests.
         if (ActualPaper != null)
         {
            if (BordersDirty || LinieIsDirty || FaltUndLochmarkierungIsDirty || LogoAutomaticSizeIsDirty)
            {
               StorePaper(actualPaper, actualProjectType);
               BordersDirty = LinieIsDirty = FaltUndLochmarkierungIsDirty = LogoAutomaticSizeIsDirty = false;
            }
         }
         // Clearing the paper first lets the setter below reload the controls even if
         // GetPageReport returns the same instance.
         ActualPaper = null;
         actualProjectType = (LlProject)selectedRow[Col_Value];
         LL12PrintAdapter.ReportContainer currentPaper = LL12PrintAdapter.GetPageReport(actualProjectType);
         if (currentPaper != null)
         {
            okLogoBox1.LogoData = currentPaper.PreviewFile;
            ActualPaper = currentPaper;
         }
      }

      /// <summary>
      /// Holds -1 until the first selection sets a real project type.
      /// </summary>
      LlProject actualProjectType = (LlProject)(-1);

      delegate Boolean EditInvoke();

      void BtnEdit_Click(object sender, EventArgs e)
      {
         // BeginInvoke runs Edit after the click handler has returned. The bool it returns is not
         // observed.
         BeginInvoke(new EditInvoke(Edit));
      }

      /// <summary>
      /// Opens the report designer for the current paper through a print adapter bound to this
      /// window. The current settings go in as extra job settings, and PA_GetReportExt and
      /// PA_StoreTempFilesExt hand the paper in and out. Returns true only when the print job
      /// reports Success.
      /// </summary>
      bool Edit()
      {
         using (LL12PrintAdapter pa = new LL12PrintAdapter(null, this.Handle))
         {
            pa.StoreTempFilesExt += new LL12PrintAdapter.StoreTempFilesEventHandler(PA_StoreTempFilesExt);
            pa.GetReportExt += new LL12PrintAdapter.GetReportExtHandler(PA_GetReportExt);
            try
            {
               pa.Setup.PrintMode = (LlPrintMode)(-1);
               pa.Setup.ProjectType = (LlProject)CBxBerichtstypen.SelectedValue;
               PrintJob pj = new PrintJob(string.Empty, string.Empty, null);
               pj.OutputType = LL12PrintAdapter.GetPrintJobType(pa.Setup.ProjectType);
               pj.PrintAsList = false;
               pj.OutputTarget = PrintJob.Targets.Drucker;
               pj.Data = new DataSet();
               DataTable dataTable;
               // A single empty row in a throwaway table gives the job a data source.
               dataTable = pj.Data.Tables.Add("NichtNutzen");
               dataTable.Rows.Add(new object[] { });
               string keyKonfigPre = "Global.Einstellungen.";
               Dictionary<string, int> pageBorderDic = new Dictionary<string,int>();
               // The first access goes through the ActualPaper property, so the control values are
               // synced into the paper before the following reads of the actualPaper field. Moving
               // a field read ahead of it would pass stale values.
               pageBorderDic.Add(keyKonfigPre + "Document_Padding_Top_Min" ,
                                 ActualPaper.BorderTop);
               pageBorderDic.Add(keyKonfigPre + "Document_Padding_Bottom_Min" ,
                                 actualPaper.BorderBottom);
               pageBorderDic.Add(keyKonfigPre + "Document_Padding_Left_Min" ,
                                 actualPaper.BorderLeft);
               pageBorderDic.Add(keyKonfigPre + "Document_Padding_Right_Min" ,
                                 actualPaper.BorderRight);

               pageBorderDic.Add(keyKonfigPre + "Document_ObererRandAbSeite2" ,
                                 actualPaper.ObererRandAbSeite2);
               pageBorderDic.Add(keyKonfigPre + "Document_Emp_Oben" ,
                                 actualPaper.EmpOben);
               pageBorderDic.Add(keyKonfigPre + "Document_Emp_Links" ,
                                 actualPaper.EmpLinks);
               pageBorderDic.Add(keyKonfigPre + "Document_Emp_Breite" ,
                                 actualPaper.EmpBreite);
               pageBorderDic.Add(keyKonfigPre + "Document_Emp_Hoehe" ,
                                 actualPaper.EmpHoehe);
               pageBorderDic.Add(keyKonfigPre + "Document_Abs_Oben" ,
                                 actualPaper.AbsOben);
               pageBorderDic.Add(keyKonfigPre + "Document_Abs_Rechts" ,
                                 actualPaper.AbsRechts);
               pageBorderDic.Add(keyKonfigPre + "Document_Abs_Breite" ,
                                 actualPaper.AbsBreite);
               pageBorderDic.Add(keyKonfigPre + "Document_Abs_Hoehe" ,
                                 actualPaper.AbsHoehe);
               pageBorderDic.Add(keyKonfigPre + "Document_Logo_Oben" ,
                                 actualPaper.LogoOben);
               pageBorderDic.Add(keyKonfigPre + "Document_Logo_Rechts" ,
                                 actualPaper.LogoRechts);
               pageBorderDic.Add(keyKonfigPre + "Document_Logo_Breite" ,
                                 actualPaper.LogoBreite);
               pageBorderDic.Add(keyKonfigPre + "Document_Logo_Hoehe" ,
                                 actualPaper.LogoHoehe);
               // Integer settings travel in one dictionary and float line widths in another, each
               // under its own key. The two flags are added as separate entries.
               pj.ExtraSettings.Add("PageBorderDic", pageBorderDic);
               Dictionary<string, float> pageLineDic = new Dictionary<string,float>();
               pageLineDic.Add(keyKonfigPre + "Document_LinieStärke_Duenn",
                                   actualPaper.LinieStaerkeDuenn);
               pageLineDic.Add(keyKonfigPre + "Document_LinieStärke_Dick",
                                   actualPaper.LinieStaerkeDick);
               pj.ExtraSettings.Add("PageLineDic", pageLineDic);
               pj.ExtraSettings.Add(keyKonfigPre + "Document_FaltUndLochermarkierungen",
                                    actualPaper.FaltUndLochermarkierungen);
               pj.ExtraSettings.Add(keyKonfigPre + "Document_Logo_Automatic_Size",
                                    actualPaper.LogoAutomaticSize);


               pa.PrintJobInfos = pj;
               if (pa.PerformPrintJobImp(null, true, false) == KitPrintJobResult.Success)
               {
                  return true;
               }
            }
            finally
            {
               // Handlers are detached in finally, still inside the using block, so the adapter
               // holds no reference to this form whatever the job outcome.
               pa.StoreTempFilesExt -= PA_StoreTempFilesExt;
               pa.GetReportExt -= PA_GetReportExt;
            }
         }
         return false;
      }

      /// <summary>
      /// Hands the adapter the synced paper, so unsaved control edits are visible in the designer.
      /// </summary>
      bool PA_GetReportExt(LL12PrintAdapter sender, out LL12PrintAdapter.ReportContainer Report)
      {
         Report = ActualPaper;
         return true;
      }

      /// <summary>
      /// Called when the designer saves. The new preview, printer and report files go into the
      /// current paper. Its owned data is then copied by serialization into the adapter's
      /// container, which becomes the current paper. The field is assigned directly, so the
      /// controls are not reloaded. Storing through the property syncs the controls into the new
      /// container first, and all flags, including the version flag, are then cleared.
      /// </summary>
      bool PA_StoreTempFilesExt(LL12PrintAdapter sender, LL12PrintAdapter.ReportContainer Report)
      {
         actualPaper.PreviewFile = Report.PreviewFile;
         actualPaper.PrinterFile = Report.PrinterFile;
         actualPaper.ReportFile = Report.ReportFile;
         // clone the report container for actual use (cannot use Memento on OwnedDataRegistered objects)
         using (SimmoTech.Utils.Serialization.SerializationWriter sw = new SimmoTech.Utils.Serialization.SerializationWriter())
         {
            actualPaper.SerializeOwnedData(sw, null);
            using (SimmoTech.Utils.Serialization.SerializationReader sr = new SimmoTech.Utils.Serialization.SerializationReader(sw.ToArray()))
            {
               Report.DeserializeOwnedData(sr, null);
            }
         }
         // reload container
         actualPaper = Report;
         this.okLogoBox1.LogoData = Report.PreviewFile;
         StorePaper(ActualPaper, this.actualProjectType);
         BordersDirty = LinieIsDirty = FaltUndLochmarkierungIsDirty = LogoAutomaticSizeIsDirty = VersionIsDirty = false;
         return true;
      }

      /// <summary>
      /// Stores the container under the given project type. Callers pass the project type the paper
      /// was loaded for.
      /// </summary>
      void StorePaper(LL12PrintAdapter.ReportContainer Report, LlProject ProjectType)
      {
         LL12PrintAdapter.SetPageReport(ProjectType, Report);
      }

      private void BtnReset_Click(object sender, EventArgs e)
      {
         // After the defaults are reset, the selection handler is called directly so the reset
         // paper is loaded into the controls and the preview. The old paper is let go first, so the
         // handler does not store it over the defaults; a reset the user declines keeps the edits.
         if (!LL12PrintAdapter.ResetPageReport(actualProjectType))
            return;
         // With the field null, the handler skips its dirty check and cannot store the old paper
         // over the defaults.
         ActualPaper = null;
         CBxBerichtstypen_SelectedValueChanged(null, null);
      }

      /// <summary>
      /// Either branch replaces the menu with a single placeholder heading. The real entries are
      /// filled in by BtnLoadBackup_DropDown.
      /// </summary>
      void BtnLoadBackup_GotFocus(object sender, EventArgs e)
      {
         if (((OKSplitButton)sender).Name == "BtnLoadBackup")
         {
            BtnLoadBackup.KitContextMenuItems.Items.Clear();
            BtnLoadBackup.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
         }
         else
         {
            BtnLoadBackup.KitContextMenuItems.Items.Clear();
            BtnLoadBackup.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
         }
      }

      /// <summary>
      /// Rebuilds the menu on each opening. It searches the plugin data folder recursively for
      /// directories named *.backup, and each .mem file in them becomes an item that carries its
      /// full path. Numbering runs across all folders: two folders with 2 and 1 files give
      /// Sicherung 1, 2 and 3. A missing folder yields only the headings and the file dialog entry.
      /// </summary>
      void BtnLoadBackup_DropDown(object sender, ContextPositionMenuArgs e)
      {
         BtnLoadBackup.KitContextMenuItems.Items.Clear();
         BtnLoadBackup.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("gefundene Briefpapier Sicherungen"));
         string backupFolder = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), @"Plugins\KIT_PrintManager");
         if (Directory.Exists(backupFolder) == true)
         {
            string[] subFolders = Directory.GetDirectories(backupFolder, "*.backup", SearchOption.AllDirectories);
            int nrOfBackupsFound = 1;
            for (int subFolderIndex = 0; subFolderIndex < subFolders.Length; subFolderIndex++)
            {
               string[] memFilesInSubFolder = Directory.GetFiles(subFolders[subFolderIndex], "*.mem");
               if (memFilesInSubFolder.Length > 0)
               {
                  for (int memFileIndex = 0; memFileIndex < memFilesInSubFolder.Length; memFileIndex++)
                  {
                     BtnLoadBackup.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Sicherung " + Convert.ToString(nrOfBackupsFound) + 
                        " ..... (Dateiname: " + Path.GetFileName(memFilesInSubFolder[memFileIndex]) + ")", memFilesInSubFolder[memFileIndex], LoadFileWithMenueEntry));
                     nrOfBackupsFound += 1;
                  }
               }
            }
         }
         BtnLoadBackup.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("Briefpapier Sicherung suchen"));
         BtnLoadBackup.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Auswahlfenster öffnen... (nur mit Support)", null, OpenBackupFileSelectBox));
      }

      /// <summary>
      /// Reads the path stored with the clicked menu item and loads that file.
      /// </summary>
      void LoadFileWithMenueEntry(object sender, EventArgs e) 
      {
         string backupFilePath = (string)((KryptonContextMenuItem)sender).Tag;
         LoadBackupFile(backupFilePath);
      }

      /// <summary>
      /// Nothing happens unless the user confirms; the default button is Cancel. A file that does
      /// not deserialize to a ReportContainer is ignored without a message. Any exception is traced
      /// and shown, and the current paper stays unchanged.
      /// </summary>
      void LoadBackupFile(string backupFilePath)
      {
         if (MessageBox.Show(
             "Wollen Sie wirklich mit dem gesicherten Briefpapier Ihre aktuellen Einstellungen überschreiben?",
             "Briefpapier Sicherung laden",
             MessageBoxButtons.OKCancel,
             MessageBoxIcon.Question,
             MessageBoxDefaultButton.Button2) == DialogResult.OK)
         {
            try
            {
               LL12PrintAdapter.ReportContainer container = Memento.Deserializer.FromDisk(backupFilePath, false) as LL12PrintAdapter.ReportContainer;
               if (container != null)
               {
                  // The setter loads the backup into the controls and clears the flags. Setting
                  // three flags right after forces the backup to be stored on the next type switch
                  // or close. The backup is stored under the current actualProjectType, whatever
                  // type it was saved from.
                  ActualPaper = container;
                  BordersDirty = LinieIsDirty = FaltUndLochmarkierungIsDirty = true;
                  MessageBox.Show("Die Sicherung Ihres Briefpapieres konnte geladen werden. Überprüfen Sie bitte ob dies die richtige Sicherung war.", "Briefpapier Sicherung laden", MessageBoxButtons.OK, MessageBoxIcon.Information);
               }
            }
            catch (Exception Ex)
            {
               Trace.TraceError(ErrorHandler.GetErrorDescription(Ex));
               MessageBox.Show("Es ist ein Fehler beim laden der Briefpapier Sicherung aufgetreten" + Environment.NewLine + Environment.NewLine + "Fehlertext:" + ErrorHandler.GetErrorMessages(Ex),
                  "Briefpapier Sicherung laden",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
            }
         }
      }

      /// <summary>
      /// The dialog starts in the same plugin data folder and lists files ending in "mem". OK, Yes
      /// and Retry all load the chosen file; any other result does nothing.
      /// </summary>
      void OpenBackupFileSelectBox(object sender, EventArgs e)
      {
         using (OpenFileDialog fileDialog = new OpenFileDialog())
         {
            fileDialog.Title = "Briefpapier Sicherung laden";
            fileDialog.DefaultExt = ".backup";
            fileDialog.CheckFileExists = true;
            fileDialog.InitialDirectory = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), @"Plugins\KIT_PrintManager");
            fileDialog.Filter = "Sicherungs Dateien|*mem";
            switch (fileDialog.ShowDialog())
            {
               case DialogResult.Yes:
               case DialogResult.OK:
               case DialogResult.Retry:
                  LoadBackupFile(fileDialog.FileName);
                  break;
            }
         }
      }

      /// <summary>
      /// Returns true on the first .mem file found in any *.backup folder below the plugin data
      /// folder. Checking that the folder exists first keeps a missing folder from reaching
      /// Directory.GetDirectories.
      /// </summary>
      bool MustLoadBackupBeAvailable()
      {
         string backupFolder = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), @"Plugins\KIT_PrintManager");
         if (Directory.Exists(backupFolder) == true)
         {
            string[] subFolders = Directory.GetDirectories(backupFolder, "*.backup", SearchOption.AllDirectories);
            for (int subFolderIndex = 0; subFolderIndex < subFolders.Length; subFolderIndex++)
            {
               string[] memFilesInSubFolder = null;
               memFilesInSubFolder = Directory.GetFiles(subFolders[subFolderIndex], "*.mem");
               if (memFilesInSubFolder.Length > 0)
               {
                  for (int memFileIndex = 0; memFileIndex < memFilesInSubFolder.Length; memFileIndex++)
                  {
                     return true;
                  }
               }
            }
         }
         return false;
      }

      /// <summary>
      /// The base class runs first and may cancel. Only if the close goes ahead without a Cancel
      /// dialog result is the paper synced from the controls by the getter and stored when any flag
      /// is set.
      /// </summary>
      protected override void OnSaveOnExit(FormClosingEventArgs e)
      {
         base.OnSaveOnExit(e);
         if (!e.Cancel && DialogResult != DialogResult.Cancel)
         {
            if (ActualPaper != null)
            {
               if (BordersDirty || LinieIsDirty || FaltUndLochmarkierungIsDirty || LogoAutomaticSizeIsDirty || VersionIsDirty)
                  StorePaper(actualPaper, actualProjectType);
            }
         }
      }

      /// <summary>
      /// Runs the adapter's report find/replace, then fetches the paper for the current type again
      /// and shows its preview.
      /// </summary>
      private void CmdFindReplaceInReports_Execute(object sender, EventArgs e)
      {
         LL12PrintAdapter.ReportFindReplace();
         LL12PrintAdapter.ReportContainer currentPaper = LL12PrintAdapter.GetPageReport(actualProjectType);
         if (currentPaper != null)
         {
            okLogoBox1.LogoData = currentPaper.PreviewFile;
            ActualPaper = currentPaper;
         }
      }

      /// <summary>
      /// Runs only when the paper's version differs from the latest. The variable dictionary is
      /// taken before the version is set to 1.0.13 and written back afterwards.
      /// </summary>
      private void CmdSetActualVersion_Execute(object sender, EventArgs e)
      {
         if (actualPaper.CompareToLatestVersion() != 0)
         {
            Dictionary<string, object> variables =  actualPaper.GetVarDictionary();
            actualPaper.MajorVersion = 1; 
            actualPaper.MinorVersion = 0; 
            actualPaper.BuildVersion = 13;
            actualPaper.SetVarDictionary(variables);
            // only update the numbers
            GetBerichtDruckraender();
            // Reloading the controls clears the other flags, so this flag alone makes the close
            // store the re-versioned paper.
            VersionIsDirty = true;
         }
      }
   }
}
