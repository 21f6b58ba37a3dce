/*
 * Renders the stored data of one external person into five rich-text boxes on a detail panel: main
 * address, delivery address, contact details and groups, bank accounts, and remarks. A single
 * method reads the selected DataRowView row and two related tables of the PersonenFremd dataset.
 * Every section writes RTF into the shared DocBuilder field and then assigns the result to its
 * box. The method also reuses the shared fields CurrentValues, CurrentTable, Rows and sLines, so
 * these hold the last section's values afterwards. An ID of -1 leaves every box with empty text.
 */
#region Using
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUITools;
#endregion Using, BlockStart, Misc

namespace IxvoTia.Wo5.Personen
{
  public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
  {
    #region Detail Stammdaten Fremd
    /// <summary>
    /// Each of the five sections follows the same order: clear DocBuilder, build the document only
    /// when ID is not -1, then assign DocBuilder's text to the box. For ID -1 the builder stays
    /// empty, so every box is cleared. drv is read only inside the ID checks, so for ID -1 it is
    /// never dereferenced.
    /// </summary>
    private void RefreshDetailStammDatenFremdAndAttach(DataRowView drv, int ID)
    {
      // The earlier refreshing state is saved and restored in the outer finally rather than reset
      // to false, so a call made while a refresh is already running leaves the flag set for the
      // outer caller.
      WasRefreshing = IsRefreshing;
      IsRefreshing = true;
      // Reused in turn for the account holder, IBAN, BIC and mandate reference of each account
      // row.
      string accountValue = string.Empty;
      // Set by each group of contact lines and reset after it, so a blank separator paragraph
      // follows only groups that wrote at least one line.
      bool sectionHasContent = false;
      try
      {
        // The inner finally resumes layout even if building any section throws, and the outer
        // finally then restores the refreshing flag.
        LPDetailStammdatenFremd.SuspendLayout();
        try
        {
          // Hauptdaten
          DocBuilder.Length = 0;
          if (ID != -1)
          {
            IDH.StartDoc(DocBuilder, _Size.Medium, RtfDetailFremdHauptdaten.Font.Name.ToString());
            // The three columns are passed together, so salutation, title and first name end up in
            // one paragraph.
            IDH.AddParagraph(DocBuilder, IDH.GetVal(new string[] { Col_FAnrede.ColumnName, Col_FTitel.ColumnName, Col_FVorname.ColumnName }, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FNachname.ColumnName, drv.Row), FontStyle.Bold, EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FFirma.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FZusatz1.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FZusatz2.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FStrasse.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(new string[] { Col_FLand.ColumnName, Col_FPLZ.ColumnName, Col_FOrt.ColumnName }, drv.Row), EmptyRendering.Skip);
            // A blank paragraph separates the address block from the customer number below it.
            IDH.AddParagraph(DocBuilder, EmptyRendering.Show);
            CurrentValues = IDH.GetVal(Col_FNummer.ColumnName, drv.Row);
            // Only the array length is checked here, unlike the contact fields, which also require
            // a non-empty first element.
            if (CurrentValues.Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Kundennummer: ", FontStyle.Regular, _Color.Grey);
              IDH.AddParagraph(DocBuilder, CurrentValues, FontStyle.Bold, EmptyRendering.Skip);
            }
            IDH.EndDoc(DocBuilder);
          }
          RtfDetailFremdHauptdaten.Rtf = DocBuilder.ToString();

          // Lieferdaten
          DocBuilder.Length = 0;
          // Same layout as the main address, built from the delivery (L) columns and without the
          // customer number.
          if (ID != -1)
          {
            IDH.StartDoc(DocBuilder, _Size.Medium, RtfDetailFremdLieferdaten.Font.Name.ToString());
            IDH.AddParagraph(DocBuilder, IDH.GetVal(new string[] { Col_LAnrede.ColumnName, Col_LTitel.ColumnName, Col_LVorname.ColumnName }, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_LNachname.ColumnName, drv.Row), FontStyle.Bold, EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_LFirma.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_LZusatz1.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_LZusatz2.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_LStrasse.ColumnName, drv.Row), EmptyRendering.Skip);
            IDH.AddParagraph(DocBuilder, IDH.GetVal(new string[] { Col_LLand.ColumnName, Col_LPLZ.ColumnName, Col_LOrt.ColumnName }, drv.Row), EmptyRendering.Skip);
            IDH.EndDoc(DocBuilder);
          }
          RtfDetailFremdLieferdaten.Rtf = DocBuilder.ToString();

          // Zusaetze
          DocBuilder.Length = 0;
          if (ID != -1)
          {
            IDH.StartDoc(DocBuilder, _Size.Medium, RtfDetailFremdZusaetze.Font.Name.ToString());
            CurrentValues = IDH.GetVal(Col_FTelefon1.ColumnName, drv.Row);
            // Both checks must hold: a value array exists and its first string is not empty. If,
            // say, only Telefon1 and Fax are filled, two lines are written and one blank paragraph
            // follows at the check below.
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Tel 1: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            CurrentValues = IDH.GetVal(Col_FTelefon2.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Tel 2: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            CurrentValues = IDH.GetVal(Col_FFax.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Fax: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            CurrentValues = IDH.GetVal(Col_FMobil.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Mobil: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            if (sectionHasContent)
            {
              IDH.AddParagraph(DocBuilder, EmptyRendering.Show);
            }
            // Reset so the next group, e-mail and web, decides its own trailing separator.
            sectionHasContent = false;
            CurrentValues = IDH.GetVal(Col_FEmail.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "EMail: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            CurrentValues = IDH.GetVal(Col_FWww.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Web: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            if (sectionHasContent)
            {
              IDH.AddParagraph(DocBuilder, EmptyRendering.Show);
            }
            sectionHasContent = false;
            CurrentValues = IDH.GetVal(Col_FUStIdNr.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "UStId: ", FontStyle.Regular, _Color.Grey);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            CurrentValues = IDH.GetVal(Col_FNummerBeiPerson.ColumnName, drv.Row);
            if (CurrentValues.Length > 0 && CurrentValues[0].Length > 0)
            {
              // Unlike the other labels, which go through AddSingleText, this one is written with
              // AddParagraph before the tab and value.
              IDH.AddParagraph(DocBuilder, "meine Kundennumer dort: ", FontStyle.Regular, _Color.Grey, EmptyRendering.Show);
              IDH.Tab(DocBuilder, 1);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
              sectionHasContent = true;
            }
            if (sectionHasContent)
            {
              IDH.AddParagraph(DocBuilder, EmptyRendering.Show);
            }
            sectionHasContent = false;
            // Group assignments of all persons live in one table of the PersonenFremd dataset.
            // They are filtered to this person here.
            CurrentTable = GetDataSet(DataSetKey_PersonenFremd).Tables[TableName_PersonGruppenZuordnung];
            // For ID 42 the filter reads "<PersonID column> = 42". The second argument sorts the
            // matches by group name.
            DataRow[] groupRows = CurrentTable.Select(string.Concat(Col_ColumnName_PersonID, " = ", ID), Col_FGBezeichnung.ColumnName);
            if (groupRows.Length > 0)
            {
              // The heading is written once, before the first visible group. If every group row is
              // invisible, neither the heading nor any entry appears.
              bool isFirstGroup = true;
              foreach (DataRow groupRow in groupRows)
              {
                if (IDH.GetBool(Col_FGVisible.ColumnName, groupRow))
                {
                  if (isFirstGroup)
                  {
                    IDH.AddParagraph(DocBuilder, "Gruppen:", FontStyle.Regular, _Color.Grey, EmptyRendering.Show);
                    isFirstGroup = false;
                  }
                  IDH.Tab(DocBuilder, 1);
                  IDH.AddSingleText(DocBuilder, "+ ", FontStyle.Bold, _Color.Default);
                  IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FGBezeichnung.ColumnName, groupRow), EmptyRendering.Skip);
                }
              }
            }
            IDH.EndDoc(DocBuilder);
          }
          RtfDetailFremdZusaetze.Rtf = DocBuilder.ToString();

          // Konten
          DocBuilder.Length = 0;
          if (ID != -1)
          {
            IDH.StartDoc(DocBuilder, _Size.Medium, RtfDetailFremdKonto.Font.Name.ToString());
            CurrentTable = GetDataSet(DataSetKey_PersonenFremd).Tables[TableName_ZahlungsverkehrKonto];
            // Rows is a shared field. Accounts are selected without a sort order, so they appear
            // in the table's own order.
            Rows = CurrentTable.Select(string.Concat(Col_ColumnName_PersonID, " = ", ID));
            if (Rows.Length > 0)
            {
              foreach (DataRow accountRow in Rows)
              {
                IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FKBezeichnung.ColumnName, accountRow), FontStyle.Bold, EmptyRendering.Skip);
                IDH.AddSingleText(DocBuilder, "KInh.:", FontStyle.Regular, _Color.Grey);
                IDH.Tab(DocBuilder, 1);
                accountValue = IDH.GetStr(Col_FKInhaber.ColumnName, accountRow);
                // An account without a holder shows the person's last name from the main row
                // instead.
                if (string.IsNullOrEmpty(accountValue))
                {
                  IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FNachname.ColumnName, drv.Row), EmptyRendering.Show);
                }
                else
                {
                  IDH.AddParagraph(DocBuilder, accountValue, EmptyRendering.Show);
                }
                // BLZ, bank and account number are always written with Show, even when empty.
                // IBAN, BIC and mandate reference below appear only when they have a value.
                IDH.AddSingleText(DocBuilder, "BLZ: ", FontStyle.Regular, _Color.Grey);
                IDH.Tab(DocBuilder, 1);
                IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FKBLZ.ColumnName, accountRow), EmptyRendering.Show);
                IDH.AddSingleText(DocBuilder, "Bank: ", FontStyle.Regular, _Color.Grey);
                IDH.Tab(DocBuilder, 1);
                IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FKBank.ColumnName, accountRow), EmptyRendering.Show);
                IDH.AddSingleText(DocBuilder, "Konto: ", FontStyle.Regular, _Color.Grey);
                IDH.Tab(DocBuilder, 1);
                IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_FKKonto.ColumnName, accountRow), EmptyRendering.Show);
                accountValue = IDH.GetStr(Col_FKIBAN.ColumnName, accountRow);
                if (!string.IsNullOrEmpty(accountValue))
                {
                  IDH.AddSingleText(DocBuilder, "IBAN:", FontStyle.Regular, _Color.Grey);
                  IDH.Tab(DocBuilder, 1);
                  IDH.AddParagraph(DocBuilder, accountValue, EmptyRendering.Show);
                }
                accountValue = IDH.GetStr(Col_FKBIC.ColumnName, accountRow);
                if (!string.IsNullOrEmpty(accountValue))
                {
                  IDH.AddSingleText(DocBuilder, "BIC:", FontStyle.Regular, _Color.Grey);
                  IDH.Tab(DocBuilder, 1);
                  IDH.AddParagraph(DocBuilder, accountValue, EmptyRendering.Show);
                }
                accountValue = IDH.GetStr(Col_FMandatsrefNr.ColumnName, accountRow);
                if (!string.IsNullOrEmpty(accountValue))
                {
                  IDH.AddSingleText(DocBuilder, "Mand.-Nr.:", FontStyle.Regular, _Color.Grey);
                  IDH.Tab(DocBuilder, 1);
                  IDH.AddParagraph(DocBuilder, accountValue, EmptyRendering.Show);
                }
                // A blank paragraph after each account keeps consecutive accounts apart.
                IDH.AddParagraph(DocBuilder, EmptyRendering.Show);
              }
            }
            IDH.EndDoc(DocBuilder);
          }
          RtfDetailFremdKonto.Rtf = DocBuilder.ToString();

          // Bemerkungen
          DocBuilder.Length = 0;
          if (ID != -1)
          {
            IDH.StartDoc(DocBuilder, _Size.Medium, RtfDetailFremdBemerkungen.Font.Name.ToString());
            CurrentValues = IDH.GetVal(Col_FBemerkung.ColumnName, drv.Row);
            if (CurrentValues.Length > 0)
            {
              // Only the first value is split, on whatever rgxLines matches. A remark with three
              // lines becomes three separate paragraphs.
              sLines = rgxLines.Split(CurrentValues[0]);
              for (int lineIndex = 0; lineIndex < sLines.Length; lineIndex++)
              {
                IDH.AddParagraph(DocBuilder, sLines[lineIndex], EmptyRendering.Show);
              }
            }
            // Written whether or not a remark exists, so the search note is always preceded by a
            // blank paragraph.
            IDH.AddParagraph(DocBuilder, EmptyRendering.Show);
            CurrentValues = IDH.GetVal(Col_FSuchnotiz.ColumnName, drv.Row);
            // As with the customer number, only the array length is tested here.
            if (CurrentValues.Length > 0)
            {
              IDH.AddSingleText(DocBuilder, "Suchnotiz: ", FontStyle.Regular, _Color.Grey);
              IDH.AddParagraph(DocBuilder, CurrentValues, EmptyRendering.Show);
            }
            IDH.EndDoc(DocBuilder);
          }
          RtfDetailFremdBemerkungen.Rtf = DocBuilder.ToString();
        }
        finally
        {
          // Pairs with the SuspendLayout call above. Together they make the panel lay out the five
          // boxes once, after all of them have new text.
          LPDetailStammdatenFremd.ResumeLayout();
        }
      }
      finally
      {
        // Restores the state saved at entry, including after an exception.
        IsRefreshing = WasRefreshing;
      }
    }
    #endregion
  }
}
