using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.Calculations;

namespace IxvoTia.Wo5.GUITools
{
    #region === Enums ===
    public static class GUIHelpers
    {
        #region === Interfaces ===

        /// <summary>Steeuerung der Tabreihenfolge</summary> 
        public interface ICustomTabOrder
        {
            /// <summary>wenn nicht null, ist dies der nächsten TabOrderControl</summary>
            Control NextTabControl { get; set; }
            Control PreviousTabControl { get; set; }
        }

        #endregion

        public enum VArt
        {
            neutral = 0,
            netto = 1,
            brutto = 2
        }

        public enum BezugAuf_LCMI
        {
            Netto_OpenCreate,
            Netto_Print,
            NettoSammel_OpenCreate,
            NettoSammel_Print,

            Brutto_OpenCreate,
            Brutto_Print,
            BruttoSammel_OpenCreate,
            BruttoSammel_Print,

            Lieferschein_OpenCreate,
            Lieferschein_Print
        }


        public delegate void GoToNextControlInTabOrderDelegate(Control startControl, bool forwards);


        public static bool IsDesignTime()
        {
            return false;
        }

        /// <summary>
        /// Diese Methode muss Form-Start später aufgerufen werden, 
        /// wenn die einzelnen Controls auf der Form eine Datenbindung zugewiesen wird.
        ///
        /// Ruft BeginInit() nacheinander für das Control, sowie alle uebergeordneten Controls bis zur Form auf.
        /// 
        /// BeginInit wird nur für ISupportInitialize - Objekte aufgerufen. 
        /// Form implementiert ISupportInitialize
        /// </summary>
        /// <param name="Control"></param>
        public static void FullContextBeginInit(Control Control)
        {
            //Beim Aufrufen dieser Methode, muss Form-Start später aufgerufen werden, 
            //wenn die einzelnen Controls auf der Form eine Datenbindung zugewiesen wird. 

            var f = Control.FindForm();
            var p = Control.Parent;

            // The recursion climbs through the parents up to the form and calls BeginInit on the
            // outermost control first. The form itself is excluded, so its own init is not
            // touched. A control without a form ends with a null parent and throws.
            if (!ReferenceEquals(f, Control)) //BeginInit wird nicht für die Form aufgerufen. Form ist ISupportInitialize
            {
                //Übergeordnetes Element aufrufen
                FullContextBeginInit(p);
            }


            // Each control's BeginInit runs only after all of its parents, the reverse of the
            // EndInit order.
            var tc = Control as ISupportInitialize;
            if (tc != null) //nur für "Begin-Init-Ende-Init" - aufe Controls aufrufen
            {
                //in KOA BeginInit() und EndInit() - nur für die Steuerelemente aufrufen, die spez. Controls enthalten,
                //auf deren Aktualierung beim Datenwechsel zeitlich verzögert reagiert wird
                tc.BeginInit();
            }
            // Sonst nichts machen
        }

        /// <summary>
        /// Diese Methode muss Form-Start später aufgerufen werden, 
        /// wenn die einzelnen Controls auf der Form eine Datenbindung zugewiesen wird.
        ///
        /// Ruft EndInit() nacheinander für das Control, sowie alle 
        /// uebergeordneten Controls bis zur Form auf.
        /// 
        /// EndInit wird nur für ISupportInitialize - Objekte aufgerufen. 
        /// Form implementiert ISupportInitialize
        /// </summary>
        /// <param name="Control"></param>
        public static void FullContextEndInit(Control Control)
        {
            //Beim Aufrufen dieser Methode, muss Form-Start später aufgerufen werden, 
            //wenn die einzelnen Controls auf der Form eine Datenbindung zugewiesen wird. 

            var tc = Control as ISupportInitialize;
            // EndInit runs on the control first and then on its parents, so inner controls finish
            // before outer ones, mirroring FullContextBeginInit.
            if (tc != null) //nach "Begin-Init-Ende-Init" - Paar  aufrufen
            {
                //in KOA BeginInit() und EndInit() - nur für die Steuerelemente aufrufen, die spez. Controls enthalten,
                //auf deren Aktualierung beim Datenwechsel zeitlich verzögert reagiert wird
                tc.EndInit();
            }

            // The control has to be inside a form; otherwise the climb reaches a null parent.
            var f = Control.FindForm();
            var p = Control.Parent;

            if (!ReferenceEquals(f, Control)) //EndInit wird nicht für die Form aufgerufen. Form ist ISupportInitialize
            {
                //Übergeordnetes Element aufrufen
                FullContextEndInit(p);
            }
        }

        /// <summary>
        /// Zeigt das Plugin als modales UI an
        /// </summary>
        /// <param name="CreationID">Bsp.: Wo5.OpenMask.OpenFormSO1</param>
        /// <param name="Params">Bsp.: == new object[] { Owner };</param>
        public static void ShowModalPlugin(string CreationID, params object[] Params)
        {
            Cursor.Current = Cursors.WaitCursor;

            // The wait cursor stays on while the plugin loads. If no instance comes back, it is
            // reset and nothing is shown.
            var PlugInRef = Loader.GetLocalLoader().CreatePluginInstance(CreationID, Params) as MarshalByRefObject;
            if (PlugInRef != null)
            {
                using (var PluginHandle = new PluginContainer<IModalUIPlugin>(PlugInRef))
                {
                    try
                    {
                        Cursor.Current = Cursors.Default;
                        ((IModalDialogUIHandling)PluginHandle.Plugin).OpenModal();
                    }
                    catch
                    {
                        if (PluginHandle.Plugin is IFatalErrorDispose)
                        {
                            ((IFatalErrorDispose)PluginHandle.Plugin).FatalErrorDispose();
                        }
                    }
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>Um die Tastaturnavigation mit der TAB-Taste in vorgeschriebener 
        /// Reihenfolge zu erreichen, wird die entsprechende Tabulatorreihenfolge für den
        /// Kontext eines sichtbaren Steuerlements okay ohne ein SuspendeLayout/ResumeLayout nicht durchgeführt.
        /// Ein Control-Change löst ein PerformLayout für das gesammte Formular aus.
        /// Alle sichtbare Steuerelemente müssen sich daher auf dem neu aufgebauten Steuerelementebene befinden.
        /// Wird das SuspendeLayout/ResumeLayout bereits auf Ebene der Steuerelementebene benutzt, müsste kein
        /// Suspen/Resume durchgeführt werden.
        /// Da dies nicht bei allen Dialogen mit TabUmschaltungsproblemen so ist,
        /// kann dieses Problem über das FormLayout gelöst werden.
        /// Hinweise zu Tab-Handling unter http://www.codeproject.com/KB/cs/Control_Tab_Navigation.aspx</summary>
        /// <remarks>TabStop(false) und zum eigenen Setzen folgendes einfügen
        /// protected override bool ProcessDialogKey(Keys keyData)
        ///    {	//Um zu verhindern dass Tab-Control mit tabstop nicht mit der Tab-Taste durchlaufen wird
        /// 	  if ((keyData & Keys.KeyCode) == Keys.Tab)
        /// 		  {
        ///			  GUIHelpers.GoToNextControlInTabOrder(this, ((keyData & Keys.Shift) == 0));
        ///			    return true;
        ///		  }
        ///    	return base.ProcessDialogKey(keyData);
        ///    }
        /// </remarks>
        /// <param name="startControl"></param>
        /// <param name="forwards"></param>
        public static void GoToNextControlInTabOrder(Control startControl, bool forwards)
        {
            Control current = startControl;
            //liefert Control von Edit oder RTB für OKTextbox....
            var coTab = TabControlTranslator(startControl);
            Control Form = startControl.FindForm(); //Ziel: first Control auf unterster Windows-Formebene

            do
            {
                // Moving forwards starts from the inner edit control, because GetNextControl works
                // on real child controls; moving backwards starts from the wrapper found last.
                current = Form.GetNextControl(forwards ? coTab : current, forwards);
                // Past the last or before the first control, navigation wraps around to the other
                // end of the form.
                if (current == null)
                {
                    //geh zu erstem/(letztem) Control
                    current = Form.GetNextControl(null, forwards);
                }
                //liefert Control von Edit oder RTB für OKTextbox....
                coTab = TabControlTranslator(current);

            } while (!coTab.CanSelect || !coTab.TabStop);

            coTab.Select();
        }

        /// <summary>
        /// Liefert zu einem KOA-Input-Control, das TabControl zurück.
        /// Wird u.a. in GoToNextControlInTabOrder(...) benötigt
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        public static Control TabControlTranslator(this Control ctrl)
        {
            // Krypton wrappers hold an inner native control that takes the focus; tab checks and
            // Select have to use that inner control.
            if (ctrl is KryptonTextBox)
                ctrl = ((KryptonTextBox)ctrl).TextBox;
            else if (ctrl is KryptonComboBox)
                ctrl = ((KryptonComboBox)ctrl).ComboBox;
            else if (ctrl is KryptonNumericUpDown)
                ctrl = ((KryptonNumericUpDown)ctrl).NumericUpDown;
            else if (ctrl is KryptonRichTextBox)
                ctrl = ((KryptonRichTextBox)ctrl).RichTextBox;

            return ctrl;
        }
        /// <summary>Summen die aus den in der DataView angezeigten Daten
        /// können berechnet werden (gefilterte Daten)</summary>
        /// <typeparam name="SourceType"></typeparam>
        /// <param name="DGV"></param>
        /// /// <param name="SourceColumn"></param>
        /// /// <param name="IgnoreErrors"></param>
        /// <returns></returns>
        public static decimal CalculateColumnSum<SourceType>(this OKGrid DGV, DataColumn SourceColumn, bool IgnoreErrors)
            where SourceType : IConvertible
        {
            var bs = DGV.DataSource;
            var dv = bs.List as DataView;

            var subtotal = new decimal(0);
            var ie = new DataColumnValuesEnumerator<decimal, SourceType>(SourceColumn, dv, v => Convert.ToDecimal(v));
            ie.IgnoreErrors = IgnoreErrors;

            return subtotal.AddPositions(ie);
        }

        /// <summary>Summen die aus den in der DataView angezeigten Daten
        /// können berechnet werden (gefilterte Daten) mit Filter-Condition
        /// Die letzten Conditions-Wird durch UND verknüpft!</summary>
        /// <typeparam name="SourceType"></typeparam>
        /// <param name="DGV"></param>
        /// /// <param name="SourceColumn"></param>
        /// /// <param name="Condition"></param>
        /// /// <param name="IgnoreErrors"></param>
        /// <returns></returns>
        public static decimal CalculateColumnSum<SourceType>(this OKGrid DGV, DataColumn SourceColumn, string Condition, bool IgnoreErrors)
        {
            var bs = DGV.DataSource;
            // Here dv is not checked for null, unlike in the selected-rows variant; a non-DataView
            // source fails at the first use of dv.
            var dv = bs.List as DataView;

            string cond;
            if (!string.IsNullOrEmpty(Condition))
            {
                // The view filter and the extra condition are both kept, so the sum covers rows
                // visible in the grid that also meet Condition. For example, filter "A=1" and
                // condition "B>0" give "(A=1) AND (B>0)".
                if (!string.IsNullOrEmpty(dv.RowFilter))
                {
                    //Alle Conditions mit UND Verknüpft
                    cond = string.Format("({0}) AND ({1})", dv.RowFilter, Condition);
                }
                else
                {
                    cond = Condition;
                }
            }
            else
            {
                cond = dv.RowFilter;
            }

            var dt = dv.Table;
            //filter is passed as normal
            var conditionView = new DataView(dt, cond, dv.Sort, dv.RowStateFilter);


            var subtotal = new decimal(0);
            var ie = new DataColumnValuesEnumerator<decimal, SourceType>(SourceColumn, conditionView, v => Convert.ToDecimal(v));
            ie.IgnoreErrors = IgnoreErrors;

            return subtotal.AddPositions(ie);
        }


        /// <summary>Summen die (isteae Werte) aus den in der DataView angezeigten Daten
        /// können berechnet werden</summary>
        /// <typeparam name="SourceType"></typeparam>
        /// <param name="DGV"></param>
        /// /// <param name="SourceColumn"></param>
        /// /// <param name="IgnoreErrors"></param>
        /// <returns></returns>
        public static decimal CaluculateColumnSum_SelectedRows<SourceType>(OKGrid DGV, DataColumn SourceColumn, bool IgnoreErrors)
          where SourceType : IConvertible
        {
            var bs = DGV.DataSource;
            var dv = bs.List as DataView;
            if (dv == null)
                throw new InvalidCastException("Datenquelle muss DataView sein!");


            // Sums only the selected rows, in grid order, and ignores the view filter beyond what
            // is displayed.
            var iRowCount = DGV.Rows.GetRowCount(DataGridViewElementStates.Selected);
            var dvrows = new DataRowView[iRowCount];
            var i = 0;
            for (var index = DGV.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                index >= 0; index = DGV.Rows.GetNextRow(index, DataGridViewElementStates.Selected))
            {
                // bs[index] assumes grid row indexes match binding source positions, which holds
                // while the grid is bound directly to bs.
                dvrows[i++] = (DataRowView)bs[index];
            }

            var subtotal = new decimal(0);
            var ie = new DataColumnValuesEnumerator<decimal, SourceType>(SourceColumn, dvrows, v => Convert.ToDecimal(v));
            ie.IgnoreErrors = IgnoreErrors;

            return subtotal.AddPositions(ie);
        }



        /// <summary>
        /// Reads all processes of a history and works out whether it runs net or gross and whether
        /// an invoice already exists.
        /// </summary>
        public static void GetVArtAndExistRechnungFromHistorie(int HistorieID, out VArt vArt, out bool existRechnung)
        {
            vArt = VArt.neutral;
            existRechnung = false;
            // IDs below 1 mean no history; the outputs stay neutral and false.
            if (HistorieID < 1)
                return;

            var dt = new DataTable("HistorieCheck");
            var curht = -1;
            var sqlSelect = string.Concat(
"SELECT TVorgangHistorie.VorgangHistorieID, TVorgang.VorgangTyp_FixedChoiceID FROM (TVorgangHistorie INNER JOIN TVorgangHistorieDetail ON ",
"TVorgangHistorie.VorgangHistorieID = TVorgangHistorieDetail.VorgangHistorieID) INNER JOIN TVorgang ON TVorgangHistorieDetail.VorgangID = TVorgang.VorgangID ",
"WHERE TVorgangHistorie.VorgangHistorieID = ", HistorieID);
            using (var DbAccess = DbManager.CreateMainDbAccess("GUIH_GVArt"))
            {
                DbAccess.FillTable(dt, sqlSelect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (var r2 = 0; r2 < dt.Rows.Count; r2++)
                    {
                        curht = (int)dt.Rows[r2]["VorgangTyp_FixedChoiceID"];
                        // The last matching row decides vArt. existRechnung stays true once any
                        // invoice or corrected invoice has been seen.
                        switch (curht)
                        {
                            case (int)TVorgangTyp_FixedChoice.ID.Rechnung_netto:
                                vArt = VArt.netto;
                                existRechnung = true;
                                break;
                            case 3:
                            case 7:
                            case 15:
                            case 19:
                            case 23:
                                vArt = VArt.netto;//stellt immer auf Netto um
                                break;
                            case (int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto:
                                vArt = VArt.brutto;//stellt immer auf Brutto um
                                existRechnung = true;
                                break;
                            case 5:
                            case 9:
                            case 17:
                            case 21:
                            case 25:
                                vArt = VArt.brutto;//stellt immer auf Brutto um
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }


        ///<summary>Prüft ob Kontextmenue fuer aktuelle/markierte Zeilen anzeigt werden darf. Geprüft wird:
        ///- ob für den Rahmen der gültige Benutzer rechte in der Ansicht hat.
        ///- welcher Vorgangstyp: mit der VorgangOberKlasse in ConlictBits DBConf.dll static
        ///</summary>
        ///<param name="testOnlyCurrentRow"></param>
        ///<param name="vorgangTyp"></param>
        ///<param name="dgv"></param>
        ///<param name="colVorgangHistorieID"></param>
        ///<param name="colVorgangTyp"></param>
        ///<param name="colPersonID_Fremd"></param>
        ///<returns></returns>
        public static bool checkPossibleContext(bool testOnlyCurrentRow, int vorgangTyp, OKGrid dgv,
            string colVorgangHistorieID, string colVorgangTyp, string colPersonID_Fremd)
        {
            //prüfe ob Benutzer rechte in der aktuellen Ansicht hat wird durch rechtes Anzeigen vorher gemacht

            var bs = dgv.DataSource;
            var dv = bs.List as DataView;
            if (dv == null)
                throw new InvalidCastException("Datenquelle muss DataView sein!");

            var iRowCount = 1;
            DataRowView[] dvrows;
            if (!testOnlyCurrentRow)
            {
                iRowCount = dgv.Rows.GetRowCount(DataGridViewElementStates.Selected);
            }

            DataColumnParser.ColumnMappingDictionary mapping;
            DataTable attachedTable = DataTableInBindingSourceTools.GetAttachedDataTable(dgv.DataSource);
            DataColumn cHistID, cType, cPID_Fr;
            // An empty or missing attached table means there is no context, so the menu is not
            // offered.
            if (attachedTable != null && attachedTable.Rows.Count > 0)
            {
                mapping = DataColumnParser.GetMappingDictionary(attachedTable);
                cHistID = mapping[colVorgangHistorieID];
                cType = mapping[colVorgangTyp];
                cPID_Fr = mapping[colPersonID_Fremd];
            }
            else
            {
                return false;
            }

            dvrows = new DataRowView[iRowCount];
            if (!testOnlyCurrentRow)
            {
                var i = 0;
                for (var index = dgv.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    index >= 0; index = dgv.Rows.GetNextRow(index, DataGridViewElementStates.Selected))
                {
                    dvrows[i++] = (DataRowView)bs[index];
                }
            }
            else
            {
                //current row -> 
                dvrows[0] = (DataRowView)bs[dgv.CurrentRow.Index];
            }

            var lastPID = -1;
            var currPID = -1;
            var newval = 0;
            for (var r = 0; r < dvrows.Length; r++)
            {
                //History: alle identisch oder alle DBNULL/NULL
                if (dvrows[r][cHistID.ColumnName] is int)
                {
                    newval = (int)dvrows[r][cHistID.ColumnName];
                    // -1 means no history seen yet. A stored history ID of -1 would therefore be
                    // treated as "unset".
                    if (currPID == -1)
                    {
                        currPID = newval;
                    }
                    else
                    {
                        if (currPID != newval)
                        {
                            return false;
                        }
                        currPID = newval;
                    }
                }
                else
                {
                    // A row without a history after rows that had one means the rows differ, so
                    // the context is refused.
                    if (currPID != -1)
                    {
                        return false;
                    }
                }
                //VorgangTyp: alle identisch
                if((int)dvrows[r][cType.ColumnName] != vorgangTyp)
                {
                    return false;
                }
                //Person(Fremd): alle identisch oder alle DBNULL/NULL
                if (dvrows[r][cPID_Fr.ColumnName] is int)
                {
                    newval = (int)dvrows[r][cPID_Fr.ColumnName];
                    if (lastPID == -1)
                    {
                        lastPID = newval;
                    }
                    else
                    {
                        if (lastPID != newval)
                        {
                            return false;
                        }
                        lastPID = newval;
                    }
                }
                else
                {
                    if (lastPID == -1)
                    {
                        //das erste ist dbnull bzw. null, setze auf ungueltig damit alle darauf folgenden abweichenden Daten 
                        //abgeprüft werden
                        lastPID = 0;
                    }
                    //man hat test auf alle identisch beim start schon durchgeführt
                    if (lastPID != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        ///<summary>Ermittelt für aktuelle/markierte Zeilen die Bezugs-Schlüssel:
        ///- Person(Fremd) und VorgangHistorie aus der ersten Zeile
        ///- die Vorgänge aller Zeilen
        ///</summary>
        ///<param name="testOnlyCurrentRow"></param>
        ///<param name="dgv"></param>
        ///<param name="colVorgangID"></param>
        ///<param name="colVorgangHistorieID"></param>
        ///<param name="colPersonID_Fremd"></param>
        public static void getBezugAufIDs(bool testOnlyCurrentRow, OKGrid dgv,
           string colVorgangID, string colVorgangHistorieID, string colPersonID_Fremd,
         out TableKey RelatedID, out TypedTableTypedKey<TVorgang, int>[] BezugAuf_ImportIDs,
            out TypedTableTypedKey<TVorgangHistorie, int> BezugAuf_History)
        {
            //prüfe ob Benutzer rechte in der aktuellen Ansicht hat wird durch rechtes Anzeigen vorher gemacht
            var bs = dgv.DataSource;
            var dv = bs.List as DataView;
            if (dv == null)
                throw new InvalidCastException("Datenquelle muss DataView sein!");

            var iRowCount = 1;
            DataRowView[] dvrows;
            if (!testOnlyCurrentRow)
            {
                iRowCount = dgv.Rows.GetRowCount(DataGridViewElementStates.Selected);
            }

            RelatedID = null;
            BezugAuf_ImportIDs = new TypedTableTypedKey<TVorgang, int>[iRowCount];
            BezugAuf_History = null;

            DataColumnParser.ColumnMappingDictionary mapping;
            DataTable attachedTable;
            DataColumn cVorgI, cHistID, cPID_Fr;
            cVorgI = cHistID = cPID_Fr = null;

            attachedTable = DataTableInBindingSourceTools.GetAttachedDataTable(dgv.DataSource);
            // If no attached table or no rows are found, the column variables stay null and the
            // loop below throws when it reads the first row.
            if (attachedTable != null && attachedTable.Rows.Count > 0)
            {
                mapping = DataColumnParser.GetMappingDictionary(attachedTable);
                cVorgI = mapping[colVorgangID];
                cHistID = mapping[colVorgangHistorieID];
                cPID_Fr = mapping[colPersonID_Fremd];
            }

            dvrows = new DataRowView[iRowCount];
            if (!testOnlyCurrentRow)
            {
                // i indexes the output array; the selected-row count taken above sets its length.
                var i = 0;//dvrows.Length may be smaller then RowCount
                for (var index = dgv.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    index >= 0; index = dgv.Rows.GetNextRow(index, DataGridViewElementStates.Selected))
                {
                    dvrows[i++] = (DataRowView)bs[index];
                }
            }
            else
            {
                //current row -> 
                dvrows[0] = (DataRowView)bs[dgv.CurrentRow.Index];
            }

            object lastPIDRawO, lastHIDRawO, VIDRawO;
            lastPIDRawO = lastHIDRawO = VIDRawO = null;

            // Person and history are taken from the first row only. The caller is expected to have
            // checked beforehand with checkPossibleContext that all rows agree.
            for (var r = 0; r < dvrows.Length; r++)
            {
                if (r == 0)
                {
                    //Person(Fremd): alle identisch oder alle DBNULL/NULL
                    lastPIDRawO = dvrows[r][cPID_Fr.ColumnName];
                    if (lastPIDRawO != null && !(lastPIDRawO is DBNull))
                    {
                        RelatedID =
                            TableKeyCreator.CreateTypedTableKey(typeof(TPerson), lastPIDRawO) as
                            TypedTableTypedKey<TPerson, int>;//wenn es einen Fremenden gibt, ist dieser eindeutig
                    }
                    else
                    {
                        RelatedID = null;
                    }
                }
                if (r == 0)
                {
                    //History: alle identisch oder alle DBNULL/NULL
                    lastHIDRawO = dvrows[r][cHistID.ColumnName];
                    // A missing history becomes a key with value -1. ExistAlreadyVorgang treats -1
                    // as "no history".
                    BezugAuf_History = TableKeyCreator.CreateTypedTableKey(typeof(TVorgangHistorie), lastHIDRawO is int ? (int)lastHIDRawO : -1)
                        as TypedTableTypedKey<TVorgangHistorie, int>;
                }

                VIDRawO = dvrows[r][cVorgI.ColumnName];
                // Every row must have an int process ID, or the cast throws.
                BezugAuf_ImportIDs[r] = TableKeyCreator.CreateTypedTableKey(typeof(TVorgang), (int)VIDRawO) as TypedTableTypedKey<TVorgang, int>;
            }
        }



        ///<summary>Erstellt Kontextmenue, mit den einzelnen "In" Einträgen</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        ///<param name="dgv"></param>
        ///<param name="vArt"></param>
        ///<param name="existRechnung"></param>
        ///<param name="CMCHelper"></param>
        ///<param name="FromContext"></param>
        public static void CreateBezugAufContextMenu(object sender, MouseEventArgs e, OKGrid dgv, VArt vArt,
            bool existRechnung, ref ContextMenuCreationHelper CMCHelper, EventHandler FromContext)
        {
            // Does nothing unless it is a right click and the user has the show/create right on
            // the history view.
            if (e.Button == MouseButtons.Right
                && UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Allow_HistorieView, UserAccessRights.Right.ShowCreate))
            {
                var myTypeID = -1;
                // The menu is cleared on every right click with the right in place, so stale
                // entries never carry over, even when no new entries are added.
                dgv.KitContextMenuItems.Items.Clear();
                if (DataTableInBindingSourceTools.DataAvailable(dgv.DataSource))
                {
                    myTypeID = DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(dgv);


                    var newVorgHID = "VorgangHistorie";
                    var newVorgVT = "VorgangTyp";
                    var newPID_FR = "Person(Fremd)";

                    // Other process types get an empty menu.
                    switch (myTypeID)
                    {
                        case (int)TVorgangTyp_FixedChoice.ID.Rechnung_netto://newLieferschein
                        case (int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto://newLieferschein
                            if (checkPossibleContext(true, myTypeID, dgv, newVorgHID, newVorgVT, newPID_FR))
                            {
                                dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("Zu der ausgewählten Rechnung"));

                                dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Lieferschein erzeugen bzw. öffnen",
                                     BezugAuf_LCMI.Lieferschein_OpenCreate, FromContext));
                                dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Lieferschein drucken",
                                    BezugAuf_LCMI.Lieferschein_Print, FromContext));
                            }
                            break;

                        case (int)TVorgangTyp_FixedChoice.ID.Lieferschein://createLoadBills

                            //Erstelle nur bei erster Rechnung für alle zusammen, oder bei der Rechnung für 1 Lieferschein
                            var iRowCount = dgv.Rows.GetRowCount(DataGridViewElementStates.Selected);
                            // Once an invoice exists for the history, delivery notes get no menu,
                            // so no second invoice can be started from here.
                            if (!existRechnung)
                            {
                                // With more than one selected delivery note, collective invoice
                                // entries are offered; with one or none, the single-invoice
                                // entries are offered for the current row.
                                if (iRowCount > 1)
                                {
                                    //Test wird nur auf markierte Zeilen ausgeführt
                                    if (checkPossibleContext(false, myTypeID, dgv, newVorgHID, newVorgVT, newPID_FR))
                                    {
                                        dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("Zu den ausgewählten Lieferscheinen"));

                                        // neutral offers both net and gross entries, with a
                                        // separator between them. netto or brutto offers only its
                                        // own group.
                                        if ((vArt == VArt.netto) || (vArt == VArt.neutral))
                                        {
                                            dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Netto Sammelrechnung erzeugen bzw. öffnen",
                                                BezugAuf_LCMI.NettoSammel_OpenCreate, FromContext));
                                            dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Netto Sammelrechnung drucken",
                                                BezugAuf_LCMI.NettoSammel_Print, FromContext));

                                            if ((vArt == VArt.brutto) || (vArt == VArt.neutral))
                                                dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateSeparator());
                                        }

                                        if ((vArt == VArt.brutto) || (vArt == VArt.neutral))
                                        {
                                            dgv.KitContextMenuItems.Items.Add(
                                                CMCHelper.CreateItem("Brutto Sammelrechnung erzeugen bzw. öffnen",
                                                BezugAuf_LCMI.BruttoSammel_OpenCreate, FromContext));
                                            dgv.KitContextMenuItems.Items.Add(
                                                CMCHelper.CreateItem("Brutto Sammelrechnung drucken",
                                                BezugAuf_LCMI.BruttoSammel_Print, FromContext));
                                        }
                                    }
                                }
                                else
                                {
                                    if (checkPossibleContext(true, myTypeID, dgv, newVorgHID, newVorgVT, newPID_FR))
                                    {
                                        dgv.KitContextMenuItems.Items.Add(
                                            CMCHelper.CreateMenuHeading("Zu dem ausgewählten Lieferschein"));

                                        if ((vArt == VArt.netto) || (vArt == VArt.neutral))
                                        {
                                            dgv.KitContextMenuItems.Items.Add(
                                                CMCHelper.CreateItem("Netto Rechnung erzeugen bzw. öffnen",
                                                    BezugAuf_LCMI.Netto_OpenCreate, FromContext));
                                            dgv.KitContextMenuItems.Items.Add(
                                                CMCHelper.CreateItem("Netto Rechnung drucken",
                                                    BezugAuf_LCMI.Netto_Print, FromContext));

                                            if ((vArt == VArt.brutto) || (vArt == VArt.neutral))
                                                dgv.KitContextMenuItems.Items.Add(CMCHelper.CreateSeparator());
                                        }
                                        if ((vArt == VArt.brutto) || (vArt == VArt.neutral))
                                        {
                                            dgv.KitContextMenuItems.Items.Add(
                                                CMCHelper.CreateItem("Brutto Rechnung erzeugen bzw. öffnen",
                                                    BezugAuf_LCMI.Brutto_OpenCreate, FromContext));

                                            dgv.KitContextMenuItems.Items.Add(
                                                CMCHelper.CreateItem("Brutto Rechnung drucken",
                                                    BezugAuf_LCMI.Brutto_Print, FromContext));
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Liefert aktuell selektierten HistorieID aus einer DataGridView
        /// </summary>
        /// <param name="dgv"></param>
        /// <returns></returns>
        public static int GetVorgangHistorieID(OKGrid dgv)
        {
            var histId = -1;
            var bs = dgv.DataSource;
            if (bs == null || bs.Position < 0)
            {
                return histId;
            }
            var dv = bs.Current as DataRowView;
            if (dv == null)
            {
                return histId;
            }
            // The cell must hold an int; DBNull or other types give -1.
            if (dv != null && dv["VorgangHistorieID"] is int)
            {
                histId = (int)dv["VorgangHistorieID"];
            }
            return histId;
        }
        ///<summary>Prüft ob es bereits eine Rechnung etc. zu einem bestehnden VorgangHistorie gibt,
        ///es wird ausgewertet, welchen Vorgangstyp die Daten zum Vorgang haben - hier also nach VorgangOberKlasse "Rechnung" voraus gesetzt
        ///</summary>
        ///
        ///<param name="ConfigIDFragment"></param>
        ///<param name="BezugAuf_History"></param>
        ///
        ///<returns></returns>
        public static void ExistAlreadyVorgang(string ConfigIDFragment, TypedTableTypedKey<TVorgangHistorie, int> BezugAuf_History, out TypedTableTypedKey<TVorgang, int> PKey)
        {
            // Without a history no query is run, and the result is a key with value -1.
            if (null == BezugAuf_History || (int)BezugAuf_History.Key == -1)
            {
                PKey = TableKeyCreator.CreateTypedTableKey(typeof(TVorgang), -1) as TypedTableTypedKey<TVorgang, int>;
                return;
            }

            //aus Vorgang kann VorgangTyp_FixedChoiceID ermittelt werden
            var sqlSelect = string.Concat(
                "SELECT TVorgang.VorgangTyp_FixedChoiceID, TVorgangHistorieDetail.VorgangID, TVorgangHistorie.VorgangHistorieID ",
                "FROM TVorgangHistorie INNER JOIN (TVorgangHistorieDetail INNER JOIN TVorgang ON TVorgangHistorieDetail.VorgangID = TVorgang.VorgangID) ",
                "ON TVorgangHistorie.VorgangHistorieID = TVorgangHistorieDetail.VorgangHistorieID WHERE TVorgangHistorie.VorgangHistorieID = ",
                (int)BezugAuf_History.Key);

            var dt = new DataTable("temp");
            var RechnungsVID = -1;
            var LieferscheinVID = -1;
            var tmpVID = -1;
            var tmpVG = -1;

            using (var DbAccess = DbManager.CreateMainDbAccess("GUIH_AlrdyVg"))
            {
                DbAccess.FillTable(dt, sqlSelect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (var r = 0; r < dt.Rows.Count; r++)
                    {
                        tmpVG = (int)dt.Rows[r]["VorgangTyp_FixedChoiceID"];
                        switch (tmpVG)
                        {
                            // Cancelled invoices are skipped, so a cancellation does not count as
                            // an existing invoice.
                            case (int)TVorgangTyp_FixedChoice.ID.RechnungStorno:
                                continue;
                            case (int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto:
                            //Rechnung Brutto (Korrekturrechnung muss angeklickt werden, 
                            //wenn HistID von Korrekturrechnung  kommmt)
                            case (int)TVorgangTyp_FixedChoice.ID.Rechnung_netto://Rechnung Netto
                                tmpVID = (int)dt.Rows[r]["VorgangID"];
                                RechnungsVID = tmpVID;
                                break;
                            case (int)TVorgangTyp_FixedChoice.ID.Lieferschein://Lieferschein
                                tmpVID = (int)dt.Rows[r]["VorgangID"];
                                LieferscheinVID = tmpVID;
                                break;
                        }
                    }
                }
            }

            object tmpVIDo = null;

            // Only the fragment "Lieferschein" selects the delivery note; any other value selects
            // the invoice.
            if (ConfigIDFragment == "Lieferschein")
            {
                tmpVIDo = LieferscheinVID;
            }
            else
            {
                tmpVIDo = RechnungsVID;
            }
            // tmpVIDo always holds a boxed int, so the key is the found ID or -1 when none was
            // found.
            PKey = TableKeyCreator.CreateTypedTableKey(typeof(TVorgang), tmpVIDo is int ? (int)tmpVIDo : -1) as TypedTableTypedKey<TVorgang, int>;
        }


        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol Infotextboxlight</summary> 
        public static void SetInputControlInfoStyle(this OKTextboxLight Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol Infotextboxlight</summary> 
        public static void SetInputControlInfoStyle(this OKTextboxLight Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Content.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            //Darf nicht enabled werden
            Ctrl.Enabled = true;
            Ctrl.ReadOnly = ReadOnly;
            Ctrl.TabStop = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol Infotextbox</summary> 
        public static void SetInputControlInfoStyle(this OKTextbox Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol Infotextbox</summary> 
        public static void SetInputControlInfoStyle(this OKTextbox Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Content.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            //Darf nicht enabled werden
            Ctrl.Enabled = true;
            Ctrl.ReadOnly = ReadOnly;
            Ctrl.TabStop = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKRTextBox</summary> 
        public static void SetInputControlInfoStyle(this OKFormatBox Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKRTextBox</summary> 
        public static void SetInputControlInfoStyle(this OKFormatBox Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Content.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            //Darf nicht enabled werden
            Ctrl.Enabled = true;
            Ctrl.ReadOnly = ReadOnly;
            Ctrl.TabStop = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKForamatBox</summary> 
        public static void SetInputControlInfoStyle(this OKDateBox Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKForamatBox</summary> 
        public static void SetInputControlInfoStyle(this OKDateBox Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Content.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            //Darf nicht enabled werden
            Ctrl.Enabled = true;
            Ctrl.ReadOnly = ReadOnly;
            Ctrl.TabStop = !(ReadOnly);

            //datebox button is not unvisible if readonly
            Ctrl.ButtonSpecs[0].Enabled = ReadOnly ? ButtonEnabled.False : ButtonEnabled.True;

        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKAutoCompleteBox</summary> 
        public static void SetInputControlInfoStyle(this OKAutoCompleteBox Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKAutoCompleteBox</summary> 
        public static void SetInputControlInfoStyle(this OKAutoCompleteBox Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Content.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            //Darf nicht enabled werden
            Ctrl.Enabled = true;
            Ctrl.ReadOnly = ReadOnly;
            Ctrl.TabStop = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKNumericUpDown</summary> 
        public static void SetInputControlInfoStyle(this OKNumericUpDown Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKNumericUpDown</summary> 
        public static void SetInputControlInfoStyle(this OKNumericUpDown Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Content.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            //Darf nicht enabled werden
            Ctrl.Enabled = true;
            Ctrl.ReadOnly = ReadOnly;
            Ctrl.TabStop = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKCombobox</summary> 
        public static void SetInputControlInfoStyle(this OKCombobox Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKCombobox</summary> 
        public static void SetInputControlInfoStyle(this OKCombobox Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.ComboBox.Back.Color1 = BackColor;
            Ctrl.StateNormal.ComboBox.Content.Color1 = ForeColor;

            Ctrl.StateActive.ComboBox.Back.Color1 = BackColor;

            Ctrl.StateDisabled.ComboBox.Back.Color1 = BackColor;
            Ctrl.StateDisabled.ComboBox.Content.Color1 = ForeColor;

            Ctrl.TabStop = !(ReadOnly);
            // Combo and checked list boxes have no ReadOnly here, so read-only means disabled; the
            // disabled-state colours are set for that reason.
            Ctrl.Enabled = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKCheckListBox</summary> 
        public static void SetInputControlInfoStyle(this OKCheckListBox Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKCheckListBox</summary> 
        public static void SetInputControlInfoStyle(this OKCheckListBox Ctrl, Color BackColor, Color ForeColor, bool ReadOnly)
        {
            Ctrl.StateNormal.Back.Color1 = BackColor;
            Ctrl.StateNormal.Item.Content.ShortText.Color1 = ForeColor;

            Ctrl.StateActive.Back.Color1 = BackColor;

            Ctrl.StateDisabled.Back.Color1 = BackColor;
            Ctrl.StateDisabled.Item.Content.ShortText.Color1 = ForeColor;

            Ctrl.TabStop = !(ReadOnly);
            Ctrl.Enabled = !(ReadOnly);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKGrid</summary> 
        public static void SetInputControlInfoStyle(this OKGrid Ctrl, Color BackColor, Color ForeColor)
        {
            SetInputControlInfoStyle(Ctrl, BackColor, ForeColor, true, false);
        }

        /// <summary>Standardeinstellung der Style-Eigenschaften eines InputCotrol OKGrid</summary> 
        public static void SetInputControlInfoStyle(this OKGrid Ctrl, Color BackColor, Color ForeColor, bool ReadOnly, bool modifyAllowUserToDeleteRows = false)
        {
            Ctrl.StateNormal.DataCell.Back.Color1 = BackColor;
            Ctrl.StateNormal.DataCell.Content.Color1 = ForeColor;

            Ctrl.ReadOnly = ReadOnly;
            Ctrl.AllowUserToAddRows = !(ReadOnly);
            // AllowUserToDeleteRows is left unchanged unless asked for, so a read-only grid may
            // still allow deletes.
            if (modifyAllowUserToDeleteRows)
            {
                Ctrl.AllowUserToDeleteRows = !(ReadOnly);
            }
            Ctrl.TabStop = !(ReadOnly);
        }

        public static void GetInputControlStyleParameters(OKGrid Ctrl, out Color BackColor,
          out Color ForeColor, out bool ReadOnly)
        {
            BackColor = Ctrl.StateNormal.DataCell.Back.Color1;
            ForeColor = Ctrl.StateNormal.DataCell.Content.Color1;
            ReadOnly = Ctrl.ReadOnly;
        }

        /// <summary>Prüft die Korrektheit einer Email-Adresse</summary> 
        public static bool IsEmailValid(string EMail)
        {
            // Muster für die Prüfung:
            //[@. exlusive] + @ + ( [@. exlusive] + .. + [@, exlusive] ) + [@, exlusive]
            var pattern = string.Empty;
            pattern = "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";

            if (!(Regex.Match(EMail, pattern).Success))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the selected rows of the grid, either by setting the Geloescht flag or by
        /// removing the grid rows. The new-row placeholder is always skipped.
        /// </summary>
        public static void DeleteRows(OKGrid DGV)
        {
            // Painting stays suspended for the whole loop, and the finally block resumes it even
            // when an exception occurs. The wait cursor is reset only on success.
            DGV.SuspendPaint();
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var dv = DataTableInBindingSourceTools.GetAttachedDataView(DGV.DataSource);

                var delCol = DataColumnParser.FindColumn("Geloescht", dv.Table);
                var datumSpCol = DataColumnParser.FindColumn("DatumSperrung", dv.Table);

                // If the table has a Geloescht column, rows are only marked as deleted and stay in
                // the table; otherwise the grid rows are really removed.
                var existFlags = delCol != null;

                if (existFlags)
                {
                    // Rows are collected first and flagged afterwards. Setting the flag while
                    // walking the selection could change the view through its filter and shift the
                    // indexes still to be visited.
                    var tmpRows = new Stack<DataRow>();
                    for (var index = DGV.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                       index > -1; index = DGV.Rows.GetNextRow(index, DataGridViewElementStates.Selected))
                    {
                        //set flag only on others and not on the new row
                        //new row ist not tested, because it cannot be selected
                        if (datumSpCol != null && dv[index].Row[datumSpCol] is DateTime)
                            continue;

                        if (DGV.NewRowIndex != index)
                            tmpRows.Push(dv[index].Row);
                    }
                    // Popping the stack works through the rows in reverse selection order, from
                    // the highest index down.
                    while (tmpRows.Count > 0)
                    {
                        tmpRows.Pop()[delCol] = true;
                    }
                }
                else
                {
                    var tmpRows = new Stack<DataGridViewRow>();
                    for (var index = DGV.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                        index > -1; index = DGV.Rows.GetNextRow(index, DataGridViewElementStates.Selected))
                    {
                        //remove dgv row only from others and not the new row
                        //new row ist not tested, because it cannot be selected
                        if (DGV.NewRowIndex != index)
                            tmpRows.Push(DGV.Rows[index]);
                    }
                    // Grid rows are removed from the highest index downwards, so the indexes of
                    // rows not yet removed do not shift.
                    while (tmpRows.Count > 0)
                    {
                        DGV.Rows.Remove(tmpRows.Pop());
                    }
                }

                Cursor.Current = Cursors.Default;
            }
            finally
            {
                DGV.ResumePaint(true);
            }
        }



        ///<summary>Standard für Konkurrenzzugriff(Simple) einheiltich zu handeln</summary>
        public static void KonkurrenzSimpleHandling(System.Windows.Forms.IWin32Window owner)
        {

            string MMstr = String.Format(
                    "Die Daten dieses Datensatzes wurden zwischenzeitlich von einem anderen Benutzer verändert.{0}{0}"
                    + "Sie können diese Änderungen mit Ihren Änderungen überschreiben, "
                    + "indem Sie erneut speichern.{0}{0}Sie können Ihre Änderungen verwerfen, indem Sie den Vorgang mit "
                    + "der 'Abbrechen'-Schaltfläche verlassen und später erneut öffnen.{0}{0}"
                    + "Ein erneutes Drucken, bzw. Schließen des Vorganges speichert die eigenen Änderungen ab.{0}{0}"
                    + "Bitte überprüfen Sie die Daten nach dem Schließen durch erneutes Öffnen des Datensatzes."
                    , Environment.NewLine);

            MessageBox.Show(owner, MMstr, "Speichern: Konkurrenzzugriff",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }



        ///<summary>Einheitliche Darstellung Benutzerrechte verletzt</summary>
        public static bool HasUserRight(UserAccessRights.StandardScopes scope, UserAccessRights.Right right, bool ShowDeniedMessage)
        {
            var retVal = UserAccessRights.HasUserRight(scope, right);
            // A message appears only when asked for and the right is missing; the result is
            // returned either way.
            if (ShowDeniedMessage && !retVal)
            {
                MessageBox.Show("Diese Funktion kann mit dem aktuell angemeldeten Benutzer nicht ausgeführt werden!", "Benutzer-Rechte",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return retVal;
        }

        ///<summary>Entfernt alle löschbaren DataRows aus dem übergebenen DataRow[]</summary>
        ///<param name="ColName_Vorgangsnummer"></param>
        ///<param name="ColName_VorgangTyp_FixedChoiceID"></param>
        ///<param name="DeleteRows"></param>
        ///<param name="bShowFilterMsg"></param>
        ///<returns></returns>
        public static bool shouldDeletePurifiedVorgangRows(string ColName_Vorgangsnummer, string ColName_VorgangTyp_FixedChoiceID,
             ref DataRow[] DeleteRows, bool bShowFilterMsg)
        {

            var curHT = -1;
            var tstDNo = string.Empty;
            var tmpcm = DeleteRows.Length;
            var skipCount = 0;

            // tmpcm is read once before the loop, so nulling entries inside the loop does not
            // change the count the messages compare against.
            for (var r = 0; r < tmpcm; r++)
            {
                tstDNo = IDH.GetStr(ColName_Vorgangsnummer, DeleteRows[r]);
                // Rows whose number reads "Neu" are never filtered out, whatever their type, so
                // unsaved records can always be deleted.
                if (tstDNo != "Neu")
                {
                    curHT = IDH.GetInt(ColName_VorgangTyp_FixedChoiceID, DeleteRows[r]);
                    switch (curHT)
                    {
                        case (int)TVorgangTyp_FixedChoice.ID.Rechnung_netto:
                        case (int)TVorgangTyp_FixedChoice.ID.Rueckholschein:
                        case (int)TVorgangTyp_FixedChoice.ID.Gutschrift:
                        case (int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto:
                        case (int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto: case (int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_brutto:
                        case (int)TVorgangTyp_FixedChoice.ID.Mahnung:
                            skipCount++;
                            // Skipped rows are set to null in place rather than removed, so the
                            // array keeps its length and callers must skip null entries.
                            DeleteRows[r] = null;
                            break;
                    }
                }
            }

            var MMstr = string.Empty;
            //ShowFilterMsg: false hier aufrufen, bei dynamischer Ansicht Typischer Weise.
            if (skipCount != 0 && skipCount < tmpcm)
            {
                if (bShowFilterMsg)
                {
                    MMstr = "Es können nicht Alle Datensätze gelöscht werden, da Sie 'nicht löschbare Datensätze' ausgewählt haben."
                        + Environment.NewLine + Environment.NewLine
                        + "(Mit der Schaltfläche 'Filter -> Filter anwenden -> Nur löschbare Vorgänge' können Sie die "
                        + "angezeigten Daten auf die löschbaren Datensätze reduzieren)" + Environment.NewLine + Environment.NewLine
                        + "Sollen jetzt Alle löschbaren Datensätze gelöscht werden?";
                }
                else
                {
                    MMstr = "Es können nicht Alle Datensätze gelöscht werden, da Sie 'nicht löschbare Datensätze' ausgewählt haben."
                        + Environment.NewLine + Environment.NewLine + "Sollen jetzt Alle löschbaren Datensätze gelöscht werden?";
                }
                // Default button is No, so pressing Enter keeps every row; on No the caller gets
                // false and must not delete even the deletable rows.
                if (MessageBox.Show(MMstr, "Datensätze löschen", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
            }
            else if (skipCount == tmpcm)
            {
                if (bShowFilterMsg)
                {
                    MMstr = "Es kann keiner der von Ihnen ausgewählten Datensätze gelöscht werden, da Sie nur 'nicht löschbare Datensätze' ausgewählt haben."
                        + Environment.NewLine + Environment.NewLine
                        + "(Mit der Schaltfläche 'Filter -> Filter anwenden -> Nur löschbare Vorgänge' können Sie die "
                        + "angezeigten Daten auf die löschbaren Datensätze reduzieren)";
                }
                else
                {
                    MMstr = "Es kann keiner der von Ihnen ausgewählten Datensätze gelöscht werden, da Sie nur 'nicht löschbare Datensätze' ausgewählt haben.";
                }
                MessageBox.Show(MMstr, "Datensätze löschen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }


    }
    #endregion

}
