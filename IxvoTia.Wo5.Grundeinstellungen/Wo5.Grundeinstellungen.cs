/*
 * Fills the form's Info rich-text control with German help text that matches the settings page
 * being shown. CreateInfoText opens a document in a StringBuilder and picks the page's text by
 * ConfigId. It then appends formatted runs through the IDH helpers and assigns the finished string
 * to Info.Rtf in one step. The method reads ConfigId and Info.Font, so both must be set before it
 * runs. A ConfigId without a case leaves only what StartDoc wrote.
 */
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

#pragma warning disable 1591

namespace IxvoTia.Wo5.Grundeinstellungen
{
    public sealed partial class Settings : Wo5MaskOnlyInputWindow
    {
        #region Info
        /// <summary>
        /// Rebuilds the help text from scratch on each call. The builder is local and the final
        /// assignment replaces whatever Info held, so calling it again after ConfigId changes swaps
        /// the text rather than appending to it.
        /// </summary>
        private void CreateInfoText()
        {
            // Every IDH call writes into this one builder in order, so the order of calls below is
            // the order of text in the document.
            var sb = new System.Text.StringBuilder();
            // The document header takes the Info control's own font name, so the help text uses
            // the control's typeface. It has to come before any text is added.
            IDH.StartDoc(sb, _Size.Normal, Info.Font.Name);
            // Matching is plain, case-sensitive string equality, and the case labels spell out the
            // names given in each region header. A null or unmatched ConfigId hits no case and
            // falls through to the assignment, so Info then shows a document with no body text.
            switch (ConfigId)
            {
                #region SettingIDs.Vorgang_Vorgangsnummern
                // The longest text explains the two numbering schemes. The structure is
                // Prefix-Current-Postfix for continuous numbers and Prefix-Date-Sequence-Postfix
                // for date-coded ones.
                case "Vorgang_Vorgangsnummern":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie die Einstellungen für die Erzeugung der Vorgangsnummern bearbeiten.");
                        // AddParagraph with only the builder is used throughout as a blank line
                        // that separates blocks of text.
                        IDH.AddParagraph(sb);
                        // A styled word inside a sentence is built by chaining AddSingleText runs
                        // and ending the line with AddParagraph. Here only "blauer" is bold dark
                        // blue, to match the blue column headers it refers to. The same three-call
                        // pattern recurs in the cases below.
                        IDH.AddSingleText(sb, "In den Spalten mit", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "blauer", FontStyle.Bold, _Color.DarkBlue);
                        IDH.AddParagraph(sb, "Überschrift können Sie die Tabellenwerte bearbeiten.", FontStyle.Regular, _Color.Black);

                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Sie können eine Auftragsnummer automatisch");
                        // The bold "+ " runs act as bullet marks in front of the two options,
                        // continuous and date-coded. The paragraph calls that follow them pass
                        // EmptyRendering.Suppress instead of a font style.
                        IDH.AddSingleText(sb, "+ ", FontStyle.Bold, _Color.Black);
                        IDH.AddParagraph(sb, "fortlaufend, bzw. ", EmptyRendering.Suppress);
                        IDH.AddSingleText(sb, "+ ", FontStyle.Bold, _Color.Black);
                        IDH.AddParagraph(sb, "datumskodiert erzeugen.", EmptyRendering.Suppress);

                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Der Aufbau einer automatisch erzeugten Auftragsnummer ist ohne (-)", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Präfix-Aktuell-Postfix", FontStyle.Bold, _Color.Black);
                        IDH.AddParagraph(sb, "bzw.", FontStyle.Regular);
                        IDH.AddParagraph(sb, "Präfix-Aktuelles Datum-fortlaufende Nummer-Postfix", FontStyle.Bold, _Color.Black);

                        IDH.AddParagraph(sb);
                        // This block defines the term "Aktuell" and how it is shown for each
                        // encoding. Each bold keyword is its own run so that its style can differ
                        // from the surrounding regular text.
                        IDH.AddSingleText(sb, "...dabei stellt", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Aktuell", FontStyle.Bold, _Color.Black);
                        IDH.AddParagraph(sb, "den inkrementierten Teil der zuletzt vergebenen Auftragsnummer dar.");
                        IDH.AddSingleText(sb, "In Abhängigkeit der", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Kodierung", FontStyle.Bold, _Color.Black);
                        IDH.AddSingleText(sb, "wird", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Aktuell", FontStyle.Bold, _Color.Black);
                        IDH.AddSingleText(sb, "im Nummernformat bzw. das", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "aktuelle Datum", FontStyle.Bold, _Color.Black);
                        IDH.AddSingleText(sb, "im Datumsformat + fortlaufender Nummer dargestellt.", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Bei", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "datumskodiert", FontStyle.Bold, _Color.Black);
                        // The text tells the user that with date encoding the running number
                        // restarts each month. Nothing in this method enforces that.
                        IDH.AddParagraph(sb, "wird die fortlaufende Nummer jeden Monat neu gestartet.");

                        IDH.AddParagraph(sb);
                        IDH.AddSingleText(sb, "Falls Sie", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Editierbar", FontStyle.Bold, _Color.Black);
                        IDH.AddParagraph(sb, "ausgewählt haben können Sie die erzeugte Auftragsnummer editieren.");
                        // The caution about the editable option is set apart in dark blue regular
                        // text after the sentence that introduces it.
                        IDH.AddParagraph(sb, "(Bitte verwenden Sie diese Einstellung nur im Ausnahmefall.)", FontStyle.Regular, _Color.DarkBlue);
                    }
                    break;
                #endregion

                #region SettingIDs.Vorgang_Typ
                // Vorgang_Typ, Artikel_Preisgruppen and Vorgang_Waehrung each give one intro
                // sentence plus the shared note on the blue-headed editable columns.
                case "Vorgang_Typ":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie die Bezeichnung für Auftragstypen bearbeiten.");
                        IDH.AddParagraph(sb);
                        IDH.AddSingleText(sb, "In den Spalten mit", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "blauer", FontStyle.Bold, _Color.DarkBlue);
                        IDH.AddParagraph(sb, "Überschrift können Sie die Tabellenwerte bearbeiten.", FontStyle.Regular, _Color.Black);
                    }
                    break;
                #endregion

                #region SettingIDs.Artikel_Preisgruppen
                case "Artikel_Preisgruppen":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie die prozentuale Stufung der Preisgruppen und deren Bezeichnung ändern.");
                        IDH.AddParagraph(sb);
                        IDH.AddSingleText(sb, "In den Spalten mit", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "blauer", FontStyle.Bold, _Color.DarkBlue);
                        IDH.AddParagraph(sb, "Überschrift können Sie die Tabellenwerte bearbeiten.", FontStyle.Regular, _Color.Black);
                    }
                    break;
                #endregion

                #region SettingIDs.Vorgang_Waehrung
                case "Vorgang_Waehrung":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie die Währungseinstellungen verändern.");
                        IDH.AddParagraph(sb);
                        IDH.AddSingleText(sb, "In den Spalten mit", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "blauer", FontStyle.Bold, _Color.DarkBlue);
                        IDH.AddParagraph(sb, "Überschrift können Sie die Tabellenwerte bearbeiten.", FontStyle.Regular, _Color.Black);
                    }
                    break;
                #endregion

                #region SettingIDs.Person_Kundennummern
                // The customer-number text reuses the first part of the order-number text: intro,
                // blue-column note and the Prefix-Current-Postfix structure. It leaves out the
                // date-coded variant.
                case "Person_Kundennummern":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie die Einstellungen für die Erzeugung von Kundennummern bearbeiten.");
                        IDH.AddParagraph(sb);
                        IDH.AddSingleText(sb, "In den Spalten mit", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "blauer", FontStyle.Bold, _Color.DarkBlue);
                        IDH.AddParagraph(sb, "Überschrift können Sie die Tabellenwerte bearbeiten.", FontStyle.Regular, _Color.Black);

                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Der Aufbau einer automatisch erzeugten Kundennummer ist ohne (-)", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Präfix-Aktuell-Postfix", FontStyle.Bold, _Color.Black);
                    }
                    break;
                #endregion

                #region SettingIDs.Netzwerk
                // Contrasts single-workstation and network use, each with its recommended option
                // in bold. Two empty paragraphs put extra space between the two choices.
                case "Netzwerk":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie Einstellungen zur Aktualisierung von Daten im Netzwerk vornehmen.");
                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Falls Sie WinOffice pro 5.3 im Einzelplatzbetrieb verwenden wählen Sie:", FontStyle.Regular);
                        IDH.AddParagraph(sb, "Nicht automatisch aktualisieren  (Einzelplatzbetrieb)", FontStyle.Bold, _Color.Black);

                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Falls Sie WinOffice pro 5.3 im Netzwerkbetrieb verwenden wählen Sie:", FontStyle.Regular);
                        IDH.AddParagraph(sb, "Automatisch aktualisieren (Netzwerkbetrieb)", FontStyle.Bold, _Color.Black);
                        // The name of the refresh-interval field is set in dark blue inside an
                        // otherwise black sentence, as the editable column headers are in the
                        // other texts.
                        IDH.AddSingleText(sb, "Falls Sie dann z.B. die Auftragsverwaltung geöffnet haben werden neue bzw. bearbeitete Vorgänge von anderen Arbeitsplätzen im Abstand der eingetragenen", FontStyle.Regular, _Color.Black);
                        IDH.AddSingleText(sb, "Aktualisierungszeit", FontStyle.Regular, _Color.DarkBlue);
                        IDH.AddParagraph(sb, "automatisch aktualisiert", FontStyle.Regular, _Color.Black);
                    }
                    break;
                #endregion

                #region SettingIDs.Sucheinstellungen
                // The search advice pairs a record count with a recommended mode. Under 5,000
                // records, search should start from the second typed character; over 20,000, it
                // should run only on Enter or Ctrl+F.
                case "Sucheinstellungen":
                    {
                        IDH.AddParagraph(sb, "In diesem Fenster können Sie Einstellungen zum Suchverhalten in Schnellsuchfeldern vornehmen.");
                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Falls Sie in WinOffice pro 5.3 wenige Artikel und Adressdatensätze (< 5.000) haben, sollten Sie die Einstellung:", FontStyle.Regular);
                        IDH.AddParagraph(sb, ">>Suche nach dem zweiten eingegebenen Zeichen starten<< auswählen.", FontStyle.Bold, _Color.Black);

                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb);
                        IDH.AddParagraph(sb, "Falls Sie in WinOffice pro 5.3 z.B. sehr viele Artikel haben (> 20.000), sollten Sie die Einstellung:", FontStyle.Regular);
                        IDH.AddParagraph(sb, ">>Suche erst bei 'Enter', bzw. 'Strg+F' ausführen<< auswählen.", FontStyle.Bold, _Color.Black);
                    }
                    break;
                #endregion
            }
            // Info is updated once with the whole builder content, so the control is assigned the
            // complete document in a single step.
            Info.Rtf = sb.ToString();
        }
        #endregion
    }
}
