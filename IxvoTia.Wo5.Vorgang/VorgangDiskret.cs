/*
 * Loads one business document and its positions into a working data set, lets the user edit them
 * in the article grid and saves them back. The config id chooses the flow: its prefix picks an
 * empty, copied or stored document, or a print target, and its fragment picks the document type.
 * After loading, every change to a position queues a recalculation of the totals, which are
 * written into the document row. On an OK close the form first validates and completes the row,
 * then numbers it and saves it. Only after a successful save does it link the document to a
 * history, give a new invoice its payment term and report the new key.
 */
using System;
using System.Collections.Generic;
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
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.ArtikelGridHelpers;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;

namespace IxvoTia.Wo5.Vorgang
{
    /// <summary>
    /// Editor of one business document (TVorgang) with its positions, opened by the document list
    /// (VorgangVerwaltung) through "KIT.VorgangDiskret.&lt;Praefix&gt;+&lt;Dokumenttyp&gt;":
    /// NeuVonTemplate (new document), NeuAlsKopie (copy of a document), Bearbeiten (edit), the
    /// print prefixes (a document printed through the print manager), and as a follow-up document
    /// of a history, taking over the positions of the documents it refers to. The positions are
    /// edited in the article grid (ArtikelGridHelper); the totals come from the
    /// ArtikelCalculationManager, net or gross after the document type.
    /// </summary>
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+AngebotNetto", "Angebot netto", "Neu", "Erstellen Sie ein neues Dokument: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+AngebotBrutto", "Angebot brutto", "Neu", "Erstellen Sie ein neues Dokument: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+KostenschaetzungNetto", "Kostenschätzung netto", "Neu", "Erstellen Sie ein neues Dokument: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+KostenschaetzungBrutto", "Kostenschätzung brutto", "Neu", "Erstellen Sie ein neues Dokument: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "Neu", "Erstellen Sie ein neues Dokument: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "Neu", "Erstellen Sie ein neues Dokument: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+RechnungNetto", "Rechnung netto", "Neu", "Erstellen Sie ein neues Dokument: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+RechnungBrutto", "Rechnung brutto", "Neu", "Erstellen Sie ein neues Dokument: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+SchlussrechnungNetto", "Schlussrechnung netto", "Neu", "Erstellen Sie ein neues Dokument: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+SchlussrechnungBrutto", "Schlussrechnung brutto", "Neu", "Erstellen Sie ein neues Dokument: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+GutschriftNetto", "Korrekturrechnung netto", "Neu", "Erstellen Sie ein neues Dokument: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+GutschriftBrutto", "Korrekturrechnung brutto", "Neu", "Erstellen Sie ein neues Dokument: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+BestellungNetto", "Bestellung netto", "Neu", "Erstellen Sie ein neues Dokument: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+BestellungBrutto", "Bestellung brutto", "Neu", "Erstellen Sie ein neues Dokument: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuVonTemplate+Lieferschein", "Lieferschein", "Neu", "Erstellen Sie ein neues Dokument: Lieferschein.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+AngebotNetto", "Angebot netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+AngebotBrutto", "Angebot brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+KostenschaetzungNetto", "Kostenschätzung netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+KostenschaetzungBrutto", "Kostenschätzung brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+RechnungNetto", "Rechnung netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+RechnungBrutto", "Rechnung brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+SchlussrechnungNetto", "Schlussrechnung netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+SchlussrechnungBrutto", "Schlussrechnung brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+GutschriftNetto", "Korrekturrechnung netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+GutschriftBrutto", "Korrekturrechnung brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+BestellungNetto", "Bestellung netto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+BestellungBrutto", "Bestellung brutto", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "NeuAlsKopie+Lieferschein", "Lieferschein", "Neu als Kopie", "Erstellen Sie ein neues Dokument als Kopie: Lieferschein.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+AngebotNetto", "Angebot netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+AngebotBrutto", "Angebot brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+KostenschaetzungNetto", "Kostenschätzung netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+KostenschaetzungBrutto", "Kostenschätzung brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+RechnungNetto", "Rechnung netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+RechnungBrutto", "Rechnung brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+SchlussrechnungNetto", "Schlussrechnung netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+SchlussrechnungBrutto", "Schlussrechnung brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+GutschriftNetto", "Korrekturrechnung netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+GutschriftBrutto", "Korrekturrechnung brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+BestellungNetto", "Bestellung netto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+BestellungBrutto", "Bestellung brutto", "bearbeiten", "Bearbeiten Sie dieses Dokument: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Bearbeiten+Lieferschein", "Lieferschein", "bearbeiten", "Bearbeiten Sie dieses Dokument: Lieferschein.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+AngebotNetto", "Angebot netto", "drucken", "Drucken Sie dieses Dokument: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+AngebotBrutto", "Angebot brutto", "drucken", "Drucken Sie dieses Dokument: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+KostenschaetzungNetto", "Kostenschätzung netto", "drucken", "Drucken Sie dieses Dokument: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+KostenschaetzungBrutto", "Kostenschätzung brutto", "drucken", "Drucken Sie dieses Dokument: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "drucken", "Drucken Sie dieses Dokument: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "drucken", "Drucken Sie dieses Dokument: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+RechnungNetto", "Rechnung netto", "drucken", "Drucken Sie dieses Dokument: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+RechnungBrutto", "Rechnung brutto", "drucken", "Drucken Sie dieses Dokument: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+SchlussrechnungNetto", "Schlussrechnung netto", "drucken", "Drucken Sie dieses Dokument: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+SchlussrechnungBrutto", "Schlussrechnung brutto", "drucken", "Drucken Sie dieses Dokument: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+GutschriftNetto", "Korrekturrechnung netto", "drucken", "Drucken Sie dieses Dokument: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+GutschriftBrutto", "Korrekturrechnung brutto", "drucken", "Drucken Sie dieses Dokument: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+BestellungNetto", "Bestellung netto", "drucken", "Drucken Sie dieses Dokument: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+BestellungBrutto", "Bestellung brutto", "drucken", "Drucken Sie dieses Dokument: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "Print+Lieferschein", "Lieferschein", "drucken", "Drucken Sie dieses Dokument: Lieferschein.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+AngebotNetto", "Angebot netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+AngebotBrutto", "Angebot brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+KostenschaetzungNetto", "Kostenschätzung netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+KostenschaetzungBrutto", "Kostenschätzung brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+RechnungNetto", "Rechnung netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+RechnungBrutto", "Rechnung brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+SchlussrechnungNetto", "Schlussrechnung netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+SchlussrechnungBrutto", "Schlussrechnung brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+GutschriftNetto", "Korrekturrechnung netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+GutschriftBrutto", "Korrekturrechnung brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+BestellungNetto", "Bestellung netto", "als PDF", "Speichern Sie dieses Dokument als PDF: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+BestellungBrutto", "Bestellung brutto", "als PDF", "Speichern Sie dieses Dokument als PDF: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsPDF+Lieferschein", "Lieferschein", "als PDF", "Speichern Sie dieses Dokument als PDF: Lieferschein.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+AngebotNetto", "Angebot netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+AngebotBrutto", "Angebot brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+KostenschaetzungNetto", "Kostenschätzung netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+KostenschaetzungBrutto", "Kostenschätzung brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+RechnungNetto", "Rechnung netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+RechnungBrutto", "Rechnung brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+SchlussrechnungNetto", "Schlussrechnung netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+SchlussrechnungBrutto", "Schlussrechnung brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+GutschriftNetto", "Korrekturrechnung netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+GutschriftBrutto", "Korrekturrechnung brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+BestellungNetto", "Bestellung netto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+BestellungBrutto", "Bestellung brutto", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "PrintAsEXCEL+Lieferschein", "Lieferschein", "als EXCEL", "Speichern Sie dieses Dokument als EXCEL-Datei: Lieferschein.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+AngebotNetto", "Angebot netto", "als EMail", "Senden Sie dieses Dokument als EMail: Angebot netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+AngebotBrutto", "Angebot brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Angebot brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+KostenschaetzungNetto", "Kostenschätzung netto", "als EMail", "Senden Sie dieses Dokument als EMail: Kostenschätzung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+KostenschaetzungBrutto", "Kostenschätzung brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Kostenschätzung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+AuftragsbestätigungNetto", "Auftragsbestätigung netto", "als EMail", "Senden Sie dieses Dokument als EMail: Auftragsbestätigung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+AuftragsbestätigungBrutto", "Auftragsbestätigung brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Auftragsbestätigung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+RechnungNetto", "Rechnung netto", "als EMail", "Senden Sie dieses Dokument als EMail: Rechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+RechnungBrutto", "Rechnung brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Rechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+SchlussrechnungNetto", "Schlussrechnung netto", "als EMail", "Senden Sie dieses Dokument als EMail: Schlussrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+SchlussrechnungBrutto", "Schlussrechnung brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Schlussrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+GutschriftNetto", "Korrekturrechnung netto", "als EMail", "Senden Sie dieses Dokument als EMail: Korrekturrechnung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+GutschriftBrutto", "Korrekturrechnung brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Korrekturrechnung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+BestellungNetto", "Bestellung netto", "als EMail", "Senden Sie dieses Dokument als EMail: Bestellung netto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+BestellungBrutto", "Bestellung brutto", "als EMail", "Senden Sie dieses Dokument als EMail: Bestellung brutto.", "#89A100")]
    [GUIPlugin("KIT", "VorgangDiskret", "SendAsEMail+Lieferschein", "Lieferschein", "als EMail", "Senden Sie dieses Dokument als EMail: Lieferschein.", "#89A100")]
    public sealed partial class VorgangDiskret : Wo5MaskOnlyInputWindow
    {
        #region Felder

        // Column names are looked up through DataColumnParser.FindColumn. GetValue and SetValue
        // treat a name that isn't found as an absent column, so a table without one of these
        // columns is skipped rather than failing.
        private const string FieldName_PersonID_Fremd = "Person(Fremd)";
        private const string FieldName_PersonID_Eigen = "Person(Eigen)";
        private const string FieldName_VorgangTyp = "VorgangTyp";
        private const string FieldName_VorgangNummer = "VorgangNummer";
        private const string FieldName_Datum = "Datum";
        private const string FieldName_BetragGesamt = "BetragGesamt";
        private const string FieldName_BetragZahlung = "BetragZahlung";
        private const string FieldName_TouchDate = "TouchDate";
        private const string FieldName_NettoErloes = "NettoErloes";
        private const string FieldName_VorgangStatus = "VorgangStatus";
        private const string FieldName_GedrucktAnzahl = "GedrucktAnzahl";

        /// <summary>
        /// The document types that are open items until paid (012 OffenePostenVerwaltung, 022's open invoices: status 4
        /// "fertig"): invoice, correction and final invoice, net and gross.
        /// </summary>
        private static readonly int[] OffenePostenTypen = { 11, 13, 15, 17, 27, 29 };

        /// <summary>
        /// Document type id of each config id fragment (the reverse of PCHelpers.GetConfigIdFragment_VorgangTyp).
        /// </summary>
        private static readonly Dictionary<string, TVorgangTyp_FixedChoice.ID> VorgangTypen = new Dictionary<string, TVorgangTyp_FixedChoice.ID>
        {
            { "AngebotNetto", TVorgangTyp_FixedChoice.ID.Angebot_netto },
            { "AngebotBrutto", TVorgangTyp_FixedChoice.ID.Angebot_brutto },
            { "KostenschaetzungNetto", TVorgangTyp_FixedChoice.ID.Kostenschätzung_netto },
            { "KostenschaetzungBrutto", TVorgangTyp_FixedChoice.ID.Kostenschätzung_brutto },
            { "AuftragsbestätigungNetto", TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_netto },
            { "AuftragsbestätigungBrutto", TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_brutto },
            { "RechnungNetto", TVorgangTyp_FixedChoice.ID.Rechnung_netto },
            { "RechnungBrutto", TVorgangTyp_FixedChoice.ID.Rechnung_brutto },
            { "SchlussrechnungNetto", TVorgangTyp_FixedChoice.ID.Schlussrechnung_netto },
            { "SchlussrechnungBrutto", TVorgangTyp_FixedChoice.ID.Schlussrechnung_brutto },
            { "GutschriftNetto", TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto },
            { "GutschriftBrutto", TVorgangTyp_FixedChoice.ID.Korrekturrechnung_brutto },
            { "BestellungNetto", TVorgangTyp_FixedChoice.ID.Bestellung_netto },
            { "BestellungBrutto", TVorgangTyp_FixedChoice.ID.Bestellung_brutto },
            { "Lieferschein", TVorgangTyp_FixedChoice.ID.Lieferschein },
        };

        // The designer's container; Dispose frees BSMain, BSDetail and Calculation through it,
        // since those three are created with it.
        private System.ComponentModel.IContainer components;
        private OKPanel PanelKopf;
        private Label PersonLbl;
        private OKMaskSearch Person;
        private Label VorgangNummerLbl;
        private OKTextboxLight VorgangNummer;
        private Label DatumLbl;
        private OKDateBox Datum;
        private OKGrid DGVArtikel;
        private OKPanel PanelSummen;
        private Label SummenLbl;
        // BSMain binds the document table for the number box. BSDetail binds the positions table
        // that DGVArtikel shows.
        private OKBindingSource BSMain;
        private OKBindingSource BSDetail;
        // Gets its settings, data set and calculation only in HandleConfigIdPsOnInitialization,
        // between BeginInit and EndInit. Before that it is only wired to RowSorting by the
        // designer.
        private ArtikelGridHelper AGH;
        private OKGridRowSorting RowSorting;
        // Handed to AGH for the grid's own line calculation. CalculateTotals uses the static
        // ArtikelCalculationManager methods instead.
        private ArtikelCalculationManager Calculation;

        // Key of the document to edit, copy or print; null for a new document.
        private TypedTableTypedKey<TVorgang, int> CtorID;
        // Receives the key of a newly saved document.
        private ICallbackMessages<TypedTableTypedKey<TVorgang, int>> NewVorgangID_Callback;

        // Follow-up document: the person, the documents whose positions are taken over, the history.
        private TableKey BezugAuf_Person;
        // Only read when the document starts empty. Null entries are skipped one by one in
        // ImportPositions.
        private TypedTableTypedKey<TVorgang, int>[] BezugAuf_ImportIDs;
        // A key greater than 0 makes OnSaveOnExit add the saved document to this history instead
        // of starting a new one.
        private TypedTableTypedKey<TVorgangHistorie, int> BezugAuf_History;

        // The working set's first table, whose first row is the document. After a save it is
        // fetched again, because the refresh may replace the table.
        private DataTable MainTable;
        // The document's relation to its positions, found by table name. While it is null, the
        // grid stays unbound, CalculateTotals returns at once and the import button does nothing.
        private DataRelation DetailRelation;
        // Set from the document type of the config fragment. It switches AGH to gross or net and
        // chooses how the calculation's results are read.
        private bool IsBrutto;
        // InCalculation is true while CalculateTotals runs, so that rows it writes queue nothing.
        // TotalsPending is true while a queued recalculation waits in the message loop.
        private bool InCalculation, TotalsPending;
        // The latest successful result of CalculateTotals. OnSaveOnExit passes it on to the
        // document's summary table.
        private ArtikelCalculationManager.CalculationResultsAvailableEventArgs LastResults;

        #endregion

        #region Konstruktoren

        public VorgangDiskret()
        {
            // Layout stays suspended while the designer code creates and places the controls, so
            // it is laid out once at ResumeLayout.
            this.SuspendLayout();
            InitializeComponent();
            // The design base of 96 dpi is set together with Dpi mode, so the form scales from
            // that base to the screen's dpi.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// New document; the key of the saved document goes back through the callback.
        /// </summary>
        public VorgangDiskret(ICallbackMessages<TypedTableTypedKey<TVorgang, int>> NewVorgangID_Callback)
            : this(null, NewVorgangID_Callback)
        {
        }

        /// <summary>
        /// Edit or print the document with this key.
        /// </summary>
        public VorgangDiskret(TypedTableTypedKey<TVorgang, int> ExistingID)
            : this(ExistingID, null)
        {
        }

        /// <summary>
        /// New document as a copy of the document with this key.
        /// </summary>
        public VorgangDiskret(TypedTableTypedKey<TVorgang, int> TemplateID, ICallbackMessages<TypedTableTypedKey<TVorgang, int>> NewVorgangID_Callback)
            : this()
        {
            // CtorID stays null for a new document. GetWorkingDataSet then gets a null key, and
            // the prefix decides between empty and copy.
            this.CtorID = TemplateID;
            this.NewVorgangID_Callback = NewVorgangID_Callback;
        }

        /// <summary>
        /// New document for the person RelatedID (the address list's documents page, PersonVerwaltung.NewVorgangWithID).
        /// </summary>
        public VorgangDiskret(ICallbackMessages<TypedTableTypedKey<TVorgang, int>> NewVorgangID_Callback, TableKey RelatedID)
            : this(NewVorgangID_Callback, RelatedID, null, null, false, false, true)
        {
        }

        /// <summary>
        /// Follow-up document of a history (Wo5MainWindow.BezugAufRemote_FromGrid): for the person
        /// RelatedID, with the positions of the documents BezugAuf_ImportIDs, added to the history
        /// BezugAuf_History.
        /// </summary>
        public VorgangDiskret(ICallbackMessages<TypedTableTypedKey<TVorgang, int>> NewVorgangID_Callback, TableKey RelatedID,
            TypedTableTypedKey<TVorgang, int>[] BezugAuf_ImportIDs, TypedTableTypedKey<TVorgangHistorie, int> BezugAuf_History,
            bool UseInfoRows, bool UseEmptyRows, bool Modal)
            : this(null, NewVorgangID_Callback)
        {
            // Only these three fields are kept. The person is used only when the document starts
            // empty and its key is an int.
            this.BezugAuf_Person = RelatedID;
            this.BezugAuf_ImportIDs = BezugAuf_ImportIDs;
            this.BezugAuf_History = BezugAuf_History;
        }

        protected override void Dispose(bool disposing)
        {
            // components is null when InitializeComponent never ran; the check keeps Dispose from
            // failing then.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Laden

        protected override void InitializeNavigation()
        {
            // Only OK and Cancel go into the button bar, and OK comes first in tab order.
            InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
            OkButtonOK.TabIndex = 0;
            OkButtonCancel.TabIndex = 1;
        }

        /// <summary>
        /// Loads the document for the config id: Bearbeiten and the print prefixes the stored
        /// document, NeuAlsKopie a copy of it, NeuVonTemplate a new document of the type the
        /// fragment names.
        /// </summary>
        protected override void HandleConfigIdPsOnInitialization()
        {
            // The base runs first, which sets ConfigIdP, the prefix, and ConfigIdF, the fragment,
            // that the switch and the lookup read.
            base.HandleConfigIdPsOnInitialization();

            WorkingDataSetType workingType;
            // "Bearbeiten" and every print prefix fall to the default and load the stored document
            // as it is.
            switch (ConfigIdP)
            {
                case "NeuAlsKopie":
                    workingType = WorkingDataSetType.Copy;
                    break;
                case "NeuVonTemplate":
                    workingType = WorkingDataSetType.Empty;
                    break;
                default:
                    workingType = WorkingDataSetType.Real;
                    break;
            }

            TVorgangTyp_FixedChoice.ID typ;
            // A fragment missing from VorgangTypen, including an empty one, gives Angebot_netto.
            // That type then also decides IsBrutto.
            if (!VorgangTypen.TryGetValue(ConfigIdF, out typ))
            {
                typ = TVorgangTyp_FixedChoice.ID.Angebot_netto;
            }
            IsBrutto = TVorgangTyp_FixedChoice.IsBrutto((int)typ);

            // Set before the working set is loaded, so that GetWorkingDataSet is called with the
            // flag already on.
            WorkingDataSetUsesGeloeschtFlag = true;
            WorkingDataSet = GetWorkingDataSet<TVorgang>(CtorID, workingType);
            RemoveInitCreatedDetailRows();
            // The first table is taken as the document and its first row as the document itself.
            // Every later step reads Rows[0].
            MainTable = WorkingDataSet.Tables[0];
            DataRow row = MainTable.Rows[0];

            // A new document gets its type, today's date and the own company from the global
            // setting. The customer is set only when a follow-up document brings an int key.
            if (workingType == WorkingDataSetType.Empty)
            {
                SetValue(row, FieldName_VorgangTyp, (int)typ);
                SetValue(row, FieldName_Datum, DateTime.Today);
                SetValue(row, FieldName_PersonID_Eigen, SettingsManager.GetSetting(GlobalSetting.AktuelleWo5EigenPersonChoice));
                if (BezugAuf_Person != null && BezugAuf_Person.Key is int)
                {
                    SetValue(row, FieldName_PersonID_Fremd, BezugAuf_Person.Key);
                }
            }
            else if (workingType == WorkingDataSetType.Copy)
            {
                // A copy gets today's date and loses the template's number. TakeNextNumber then
                // draws a fresh one on save, because it only numbers a row whose number is empty.
                SetValue(row, FieldName_Datum, DateTime.Today);
                SetValue(row, FieldName_VorgangNummer, DBNull.Value);
            }

            // The positions are recognised by their table name. Only the first relation with that
            // name is used.
            foreach (DataRelation relation in MainTable.ChildRelations)
            {
                if (relation.ChildTable.TableName == new TVorgangDetail().Name)
                {
                    DetailRelation = relation;
                    break;
                }
            }

            BSMain.DataSource = WorkingDataSet;
            BSMain.DataMember = MainTable.TableName;
            DataColumn nummer = DataColumnParser.FindColumn(FieldName_VorgangNummer, MainTable);
            if (nummer != null)
            {
                // OnPropertyChanged writes each keystroke into the row straight away, not only
                // when the box loses focus.
                VorgangNummer.DataBindings.Add("Text", BSMain, nummer.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged);
            }
            object datum = GetValue(row, FieldName_Datum);
            // Anything but a DateTime, such as DBNull for an empty date or null for a missing
            // column, clears the date box.
            Datum.Date = datum is DateTime ? datum : null;
            object person = GetValue(row, FieldName_PersonID_Fremd);
            // without a customer the picker holds -1 (its Clear), not its start value 0: the drop-down takes any
            // other value as the key to preselect and then finds no row to highlight
            Person.PersonID = person is int ? (int)person : -1;

            if (DetailRelation != null)
            {
                // the positions' table itself, as the row sorting finds it; a new position belongs to the document
                BSDetail.DataSource = WorkingDataSet;
                // The grid is bound to the positions table itself, not through the relation. The
                // TableNewRow handler below therefore ties each new row to the document before it
                // is edited.
                BSDetail.DataMember = DetailRelation.ChildTable.TableName;
                DetailRelation.ChildTable.TableNewRow += (sender, e) => e.Row.SetParentRow(MainTable.Rows[0], DetailRelation);
                ((System.ComponentModel.ISupportInitialize)AGH).BeginInit();
                AGH.Owner = this;
                AGH.WorkingDataSet = WorkingDataSet;
                AGH.PersistedGlobalSettings = PersistedGlobalSettings;
                AGH.Settings = PersistedGlobalSettings.Settings;
                AGH.IsNetto = !IsBrutto;
                AGH.Calculation = Calculation;
                AGH.DGVArtikel = DGVArtikel;
                // the values a new position starts from: an article line of the neutral group, shown, one piece
                DataRow standardPosition = DetailRelation.ChildTable.Clone().NewRow();
                SetValue(standardPosition, "Typ", (int)AGH.StandardVorgangDetailTyp);
                SetValue(standardPosition, "Gruppe", (int)TBerechnungsGruppe_FixedChoice.ID.Neutral);
                SetValue(standardPosition, "Sichtbar", true);
                SetValue(standardPosition, "Anzahl", 1);
                AGH.DGVArtikel_DefaultRows = new DataRow[] { standardPosition };
                ((System.ComponentModel.ISupportInitialize)AGH).EndInit();
                DGVArtikel.DataSource = BSDetail;

                // Only an empty new document takes over positions from other documents. A copy
                // already has its positions from the template.
                if (workingType == WorkingDataSetType.Empty && BezugAuf_ImportIDs != null)
                {
                    ImportPositions();
                }

                // The handlers are attached after the takeover, so pasting those rows queues no
                // recalculation per row. The one CalculateTotals call below covers them.
                DetailRelation.ChildTable.ColumnChanged += new DataColumnChangeEventHandler(this.Detail_Changed);
                DetailRelation.ChildTable.RowDeleted += new DataRowChangeEventHandler(this.Detail_RowDeleted);
                DetailRelation.ChildTable.RowChanged += new DataRowChangeEventHandler(this.Detail_RowChanged);
            }

            CalculateTotals();
        }

        /// <summary>
        /// A follow-up document takes over the positions of the documents it refers to.
        /// </summary>
        private void ImportPositions()
        {
            // Each referenced document is loaded on its own, and its positions are appended in the
            // array's order.
            foreach (TypedTableTypedKey<TVorgang, int> id in BezugAuf_ImportIDs)
            {
                if (id == null)
                    continue;
                // its own service: GetDataSet answers with the working set's condition once that is loaded
                DataSet source;
                // A separate refresh service is filtered on VorgangID equal to the id. The
                // callback ignores every message it gets and is disposed together with the service
                // once the data set has been read.
                using (var refresh = new CallbackMessages<DataSet>(this, (sender, message) => { }))
                using (var service = KitService.GetService<IRefreshService>((DbManager)ObjectBag.DataBaseManager, GetDataSetURI(),
                    new WrappedSqlConditionObject(new EQUAL<int>(
                        new FULLYQUALIFIEDFIELD<int>(new TVorgang().Name, new TVorgang().PrimaryKey),
                        new LITERAL<int>(id.TypedKey))), refresh.Marshalled))
                {
                    source = service.GetDataSet(null, null, null, null);
                }
                // A document that can't be loaded, or that comes without a positions table, is
                // skipped without a message.
                if (source == null || !source.Tables.Contains(DetailRelation.ChildTable.TableName))
                    continue;
                // Select() without arguments passes all rows of the source's positions table to
                // AGH.PasteCopiedRows.
                AGH.PasteCopiedRows(source.Tables[DetailRelation.ChildTable.TableName].Select());
            }
            // Called once after all sources have been pasted. It gives every added position whose
            // foreign key is still DBNull the document as its parent.
            AttachPastedPositions();
        }

        // Returns null when the column is missing and DBNull when its value is empty. The callers'
        // "is int" and "is DateTime" checks treat both as no value.
        private static object GetValue(DataRow Row, string FieldName)
        {
            DataColumn column = DataColumnParser.FindColumn(FieldName, Row.Table);
            return column == null ? null : Row[column];
        }

        // Writes only when the value differs, so an unchanged value neither marks the row modified
        // nor fires ColumnChanged. A null is stored as DBNull. Equals compares the boxed types
        // too: a decimal 1 in the row against an int 1 counts as different and is written anyway.
        private static void SetValue(DataRow Row, string FieldName, object Value)
        {
            DataColumn column = DataColumnParser.FindColumn(FieldName, Row.Table);
            if (column != null && !column.ReadOnly && !Equals(Row[column], Value ?? DBNull.Value))
            {
                Row[column] = Value ?? DBNull.Value;
            }
        }

        #endregion

        #region Drucken

        /// <summary>
        /// The print prefixes (the list prints a document without showing it, VorgangVerwaltung.PrintDistincs_GetPrintItem):
        /// the document is loaded as on opening and printed through the print manager.
        /// </summary>
        protected override KitPrintJobResult InvokeRemotePrinting(bool performPrint = true)
        {
            // The form is not shown when it prints, so Load is raised here by hand first. That
            // runs the same loading as opening the form before the print reads the row.
            OnLoad(EventArgs.Empty);

            PrintJob.Targets PrintTarget;
            // Any prefix that isn't one of the three named here, "Print" included, prints to the
            // synchronized printer.
            switch (ConfigIdP)
            {
                case "PrintAsPDF":
                    PrintTarget = PrintJob.Targets.PdfDocument;
                    break;
                case "PrintAsEXCEL":
                    PrintTarget = PrintJob.Targets.Excel;
                    break;
                case "SendAsEMail":
                    PrintTarget = PrintJob.Targets.Email;
                    break;
                default:
                    PrintTarget = PrintJob.Targets.SynchronizedPrinter;
                    break;
            }
            // ConfigIdF, the type fragment, is passed on to Print together with the chosen target.
            return Print(PrintOwner, ConfigIdF, PrintTarget, PrintJob.Types.DocumentPrint, performPrint);
        }

        /// <summary>
        /// The recipient (the document's person) and the own company go onto the job as "Dokument.Fremddaten" and
        /// "Dokument.Eigendaten", which the print and the mail's "An" and "Von" read. A document printed on paper, as PDF or Excel counts as printed once more (GedrucktAnzahl);
        /// mail and fax count as no printed copy.
        /// </summary>
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            DataRow row = MainTable.Rows[0];
            object person = GetValue(row, FieldName_PersonID_Fremd), eigen = GetValue(row, FieldName_PersonID_Eigen);
            // The recipient's data is added only when the document has an int customer key.
            if (person is int)
            {
                PrintJobPersonEigenFremdHandling.GetFremdDatenDic(PJ, (int)person, PersistedGlobalSettings.Settings);
            }
            // The own company's data is added only when it is a positive id, so -1 for "no own
            // company" adds nothing.
            if (eigen is int && (int)eigen > 0)
            {
                PrintJobPersonEigenFremdHandling.AddEigenDatenDic2PrintJob((int)eigen, null, PJ, PersistedGlobalSettings.Settings);
            }
            KitPrintJobResult result = base.PerformPrintJob(PA, PJ, Data);
            // The count rises only after a finished print, never for mail or fax targets, and
            // never for a row that isn't saved yet, because it has no stored row to update.
            if (result == KitPrintJobResult.Printed && PJ.OutputTarget != PrintJob.Targets.Mail && PJ.OutputTarget != PrintJob.Targets.Fax
                && row.RowState != DataRowState.Added)
            {
                object anzahl = GetValue(row, FieldName_GedrucktAnzahl);
                // DBNull or a missing column counts as 0. So a first print stores 1, and a
                // document printed three times goes to 4.
                anzahl = (anzahl is DBNull || anzahl == null ? 0 : Convert.ToInt32(anzahl)) + 1;
                using (IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("VD_Druck"))
                {
                    // The count is updated straight in the database by the document's key. The
                    // working row keeps its old value and is not marked changed by this.
                    dbAccess.UpdateData(new TVorgang().Name, "WHERE [VorgangID] = @_Id", new string[] { FieldName_GedrucktAnzahl }, new object[] { anzahl },
                        dbAccess.CreateParameter(row[MainTable.PrimaryKey[0]], "_Id"));
                }
            }
            return result;
        }

        #endregion

        #region Summen

        private void Detail_Changed(object sender, DataColumnChangeEventArgs e)
        {
            // Every field change of a position queues a recalculation. Changes made while one is
            // already queued are absorbed by it.
            InvokeCalculateTotals();
        }

        private void Detail_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            InvokeCalculateTotals();
        }

        private void Detail_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Only an added row queues here. Field changes arrive through Detail_Changed and
            // deletions through Detail_RowDeleted, so the other row actions would only repeat
            // them.
            if (e.Action == DataRowAction.Add)
            {
                InvokeCalculateTotals();
            }
        }

        /// <summary>
        /// The totals are queued to run after the change (as the grid's ArtikelCalculationManager
        /// does), not summed while a position is still being edited field by field; the line
        /// results the calculation itself writes queue none, nor do further changes while one is queued.
        /// </summary>
        private void InvokeCalculateTotals()
        {
            // Rows that CalculateTotals itself writes return here through InCalculation. A second
            // change before the queued call has run returns through TotalsPending.
            if (InCalculation || TotalsPending)
                return;
            // The assignment stores whether the handle exists. With a handle, the flag is set and
            // the call is posted, and the posted call clears the flag before it calculates.
            // Without a handle, for example during loading, the totals are calculated at once.
            if (TotalsPending = IsHandleCreated)
                BeginInvoke(new MethodInvoker(() => { TotalsPending = false; CalculateTotals(); }));
            else
                CalculateTotals();
        }

        /// <summary>
        /// Net and gross total and the VAT of the positions (ArtikelCalculationManager), shown below
        /// the grid and written into the document's amounts.
        /// </summary>
        private void CalculateTotals()
        {
            // Without a document row or a positions relation there is nothing to total. A nested
            // call during a running calculation returns as well.
            if (InCalculation || MainTable == null || MainTable.Rows.Count == 0 || DetailRelation == null)
                return;
            InCalculation = true;
            try
            {
                DataRow row = MainTable.Rows[0];
                ArtikelCalculationManager.CalculationResultsAvailableEventArgs e;
                // When the calculation fails or returns no results, the label, the amounts and
                // LastResults keep their previous values.
                if (!ArtikelCalculationManager.Calculate(this, row, DetailRelation, PersistedGlobalSettings.Settings, IsBrutto, 0m, 0m, out e) || e == null)
                    return;
                LastResults = e;

                decimal gesamt, prozent, betrag, netto, brutto, mwst;
                decimal? skontoNetto, skontoBrutto, mwstSkonto, abschlag;
                // Only net, VAT, gross and the deduction are used below; the remaining results are
                // read but not shown.
                ArtikelCalculationManager.InterpreteResults(IsBrutto, e, out gesamt, out prozent, out betrag, out netto, out brutto, out mwst,
                    out skontoNetto, out skontoBrutto, out mwstSkonto, out abschlag);

                // N2 formats with two decimals in the current culture.
                SummenLbl.Text = string.Format("Netto: {0:N2}   MwSt: {1:N2}   Brutto: {2:N2}", netto, mwst, brutto);
                SetValue(row, FieldName_BetragGesamt, brutto);
                SetValue(row, FieldName_NettoErloes, netto);
                // The payment amount is gross minus the deduction. For example, a gross of 119.00
                // with a deduction of 50.00 stores 69.00; without a deduction it stores 119.00.
                SetValue(row, FieldName_BetragZahlung, brutto - (abschlag ?? 0m));
            }
            finally
            {
                // Runs on early return and on exceptions alike, so a failure can't leave later
                // recalculations blocked.
                InCalculation = false;
            }
        }

        #endregion

        #region Speichern

        protected override void OnValidateOnExit(FormClosingEventArgs e)
        {
            // Ends the pending grid and header edits first, so the checks below see the values
            // being typed.
            BSDetail.EndEdit();
            BSMain.EndEdit();

            if (!e.Cancel && DialogResult == DialogResult.OK && MainTable != null && MainTable.Rows.Count > 0)
            {
                // the grid's empty new line is no position
                if (DetailRelation != null)
                {
                    // Select returns an array, so deleting inside the loop is possible. Deleting
                    // an added row removes it from the table at once.
                    foreach (DataRow position in DetailRelation.ChildTable.Select(null, null, DataViewRowState.Added))
                    {
                        // A row whose Typ is not an int, which includes DBNull, is treated as the
                        // grid's empty line.
                        if (!(GetValue(position, "Typ") is int))
                        {
                            position.Delete();
                        }
                    }
                }

                DataRow row = MainTable.Rows[0];
                // The picker's -1 or 0 leaves the row's customer as it is. Only a chosen person
                // overwrites it.
                if (Person.PersonID > 0)
                {
                    SetValue(row, FieldName_PersonID_Fremd, Person.PersonID);
                }
                // Runs after the customer is written, so a customer chosen just now already brings
                // its address.
                TakeAddress(row);
                // The status is filled only while it is empty. Array.IndexOf compares the boxed
                // type with Equals, so a boxed int 11 finds index 0 in OffenePostenTypen and the
                // status becomes fertig.
                if (!(GetValue(row, FieldName_VorgangStatus) is int) && Array.IndexOf(OffenePostenTypen, GetValue(row, FieldName_VorgangTyp)) >= 0)
                {
                    SetValue(row, FieldName_VorgangStatus, (int)TVorgangStatus_FixedChoice.ID.fertig);
                }
                // An empty date box stores today's date.
                SetValue(row, FieldName_Datum, Datum.Date is DateTime ? Datum.Date : (object)DateTime.Today);
                if (!(GetValue(row, FieldName_PersonID_Fremd) is int))
                {
                    // Without an int customer key the close is cancelled and the form stays open.
                    // The changes above stay in the row.
                    MessageBox.Show(this, "Bitte wählen Sie zuerst eine Adresse aus!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                }
            }
            // The base runs in every case, whether the close was cancelled here or not.
            base.OnValidateOnExit(e);
        }

        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // The base runs first; its Cancel decides whether saving happens at all.
            base.OnSaveOnExit(e);

            bool newDocument = false;
            if (!e.Cancel && DialogResult == DialogResult.OK && WorkingDataSet != null && WorkingDataSet.HasChanges())
            {
                // Read before the save, because after the update and refresh the row is no longer
                // in the Added state.
                newDocument = MainTable.Rows[0].RowState == DataRowState.Added;
                // Recalculated right before saving, so LastResults matches the positions as they
                // are saved.
                CalculateTotals();
                if (LastResults != null && WorkingDataSet.Tables.Contains(new TVorgangSummen().Name))
                {
                    ArtikelCalculationManager.RefreshVorgangSummen(new TypedTableTypedKey<TVorgang, int>((int)MainTable.Rows[0][MainTable.PrimaryKey[0]]),
                        WorkingDataSet.Tables[new TVorgangSummen().Name], LastResults, false);
                }
                // The number is drawn last, just before the update, and only for a new row whose
                // number is empty.
                TakeNextNumber(MainTable.Rows[0]);
                // A failed save cancels the close, so the form stays open with its changes.
                e.Cancel = !SaveDataSet();
            }

            if (!e.Cancel)
            {
                // the refresh after the update brings the saved document back under its key
                MainTable = WorkingDataSet.Tables[0];
                if (DialogResult == DialogResult.OK && MainTable.Rows.Count > 0)
                {
                    // The key is read after the refresh, so it is the stored document's key.
                    var key = new TypedTableTypedKey<TVorgang, int>((int)MainTable.Rows[0][MainTable.PrimaryKey[0]]);
                    if (BezugAuf_History != null && BezugAuf_History.TypedKey > 0)
                    {
                        // With a history given, the document joins it. Otherwise only a new
                        // document starts a history of its own; a saved edit joins none.
                        AddToHistory(BezugAuf_History.TypedKey, key.TypedKey);
                    }
                    else if (newDocument)
                    {
                        AddToHistory(NewHistory(MainTable.Rows[0]), key.TypedKey);
                    }
                    // The payment term is added only once, when an open-item document is first
                    // saved.
                    if (newDocument && Array.IndexOf(OffenePostenTypen, GetValue(MainTable.Rows[0], FieldName_VorgangTyp)) >= 0)
                    {
                        AddZahlungsZiel(MainTable.Rows[0], key.TypedKey);
                    }
                    if (NewVorgangID_Callback != null)
                    {
                        NewVorgangID_Callback.SendMessage(key);
                    }
                }
                // Disposed whenever the close goes on, whether by OK or not, because the form is
                // closing.
                if (WorkingDataSet_RefreshService != null)
                {
                    WorkingDataSet_RefreshService.Dispose();
                }
            }
        }

        /// <summary>
        /// A document keeps the address it was written to (TVorgang's own address columns, which the open items and the
        /// dunning letters show): taken from its person when the document is new or its person changed.
        /// </summary>
        private static void TakeAddress(DataRow Row)
        {
            DataColumn column = DataColumnParser.FindColumn(FieldName_PersonID_Fremd, Row.Table);
            object person = column == null ? null : Row[column];
            // Rows[column, Original] exists only for a row that is not Added, and the RowState
            // check keeps it from being read on a new row. An existing document whose customer is
            // unchanged keeps its stored address.
            if (!(person is int) || (Row.RowState != DataRowState.Added && Equals(Row[column, DataRowVersion.Original], person)))
                return;
            using (IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("VD_Adresse"))
            {
                var adresse = new DataTable();
                // The LEFT JOIN keeps a person that has no TPersonFremdZusaetze row; PersonNummer
                // is then DBNull.
                dbAccess.FillTable(adresse, "SELECT [TPerson].[Anrede],[TPerson].[Titel],[TPerson].[VorName],[TPerson].[NachName],[TPerson].[Firma],[TPerson].[Zusatz1],"
                    + "[TPerson].[Zusatz2],[TPerson].[PLZ],[TPerson].[Strasse],[TPerson].[Ort],[TPerson].[Land],[TPersonFremdZusaetze].[Nummer] AS [PersonNummer] "
                    + "FROM [TPerson] LEFT JOIN [TPersonFremdZusaetze] ON [TPerson].[PersonID] = [TPersonFremdZusaetze].[PersonID] WHERE [TPerson].[PersonID] = @_Person",
                    dbAccess.CreateParameter(person, "_Person"));
                // When no person matches, the row's address stays as it was.
                if (adresse.Rows.Count > 0)
                {
                    // The address fields are copied by column name. SetValue skips names the
                    // document table lacks or holds read-only.
                    foreach (DataColumn feld in adresse.Columns)
                    {
                        SetValue(Row, feld.ColumnName, adresse.Rows[0][feld]);
                    }
                }
            }
        }

        private bool SaveDataSet()
        {
            bool success = false;
            // The flag stays set during the update, and the finally block resets it even when the
            // update throws.
            WorkingDataSet_IsInsideUpdate = true;
            // The touch date is applied before the update, so it is saved together with the row.
            ApplyTouchDate(FieldName_TouchDate);
            try
            {
                // Without a refresh service the save counts as failed. OnlyCurrent is passed to
                // the update as its refresh type.
                success = WorkingDataSet_RefreshService != null && WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet, null, RefreshType.OnlyCurrent);
            }
            finally
            {
                if (!success)
                {
                    // A failed update, including one that throws, is handed to
                    // KonkurrenzSimpleHandling before the flag is reset.
                    GUIHelpers.KonkurrenzSimpleHandling(this);
                }
                // The form stays dirty exactly when the save failed.
                IsDirty = !success;
                WorkingDataSet_IsInsideUpdate = false;
            }
            return success;
        }

        /// <summary>
        /// A new document without a number takes the next number of its type's range (TVorgangNummer of the
        /// document's own company, 017's Vorgang_Vorgangsnummern); none while no own company is chosen (-1).
        /// The type ids go in fours from Angebot on (netto, template, brutto, template) in the order of
        /// NumberGroupIdentifer; Schlussrechnung counts as Rechnung. The range's transaction is closed
        /// before the data-base manager writes the document.
        /// </summary>
        private static void TakeNextNumber(DataRow Row)
        {
            object eigen = GetValue(Row, FieldName_PersonID_Eigen);
            object typ = GetValue(Row, FieldName_VorgangTyp);
            // Numbers only an added row that has no number, an int own company of 0 or more, and
            // an int type. Otherwise the row stays as it is.
            if (Row.RowState != DataRowState.Added || !string.IsNullOrEmpty(GetValue(Row, FieldName_VorgangNummer) as string) || !(eigen is int) || (int)eigen < 0 || !(typ is int))
            {
                return;
            }
            // Integer division groups the type ids in fours. For example, type 11 gives (11+1)/4 =
            // 3, and types 27 to 30 give 7.
            var gruppe = (Wo5.Tools.NumberGroupBase.NumberGroupIdentifer)(((int)typ + 1) / 4);
            // Group 7 is replaced by Rechnung, so those types draw from the invoice range.
            if ((int)gruppe == 7)
            {
                gruppe = Wo5.Tools.NumberGroupBase.NumberGroupIdentifer.Rechnung;
            }
            // The using block disposes the number range before the document is saved. A null range
            // leaves the number empty.
            using (Wo5.Tools.NumberGroupBase number = Wo5.Tools.NumberGroupBase.CreateNumberGroupBase(gruppe, new TypedTableTypedKey<TPerson, int>((int)eigen), null, null))
            {
                if (number != null)
                {
                    SetValue(Row, FieldName_VorgangNummer, number.Number);
                }
            }
        }

        /// <summary>
        /// A new document that refers to no history (-1: none) starts its own (the document list's Historie page, whose
        /// follow-up documents join it): for the document's own company and address, with its number and date, named
        /// after its type and number.
        /// </summary>
        private static int NewHistory(DataRow Row)
        {
            using (IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("VD_Historie"))
            {
                // The number read here is the one TakeNextNumber drew, because OnSaveOnExit calls
                // this after saving.
                string nummer = GetValue(Row, FieldName_VorgangNummer) as string;
                var typ = new DataTable();
                dbAccess.FillTable(typ, "SELECT [Bezeichnung] FROM [TVorgangTyp_FixedChoice] WHERE [VorgangTyp_FixedChoiceID] = @_Typ",
                    dbAccess.CreateParameter(GetValue(Row, FieldName_VorgangTyp), "_Typ"));
                // A type without a row in TVorgangTyp_FixedChoice gives no name.
                string bezeichnung = typ.Rows.Count > 0 ? typ.Rows[0][0] as string : null;
                if (!string.IsNullOrEmpty(nummer))
                {
                    // The name is the type's name, the separator and the number. With no type
                    // name, the number alone is used; with no number, the type name alone. When
                    // both are missing, DBNull is stored.
                    bezeichnung = string.IsNullOrEmpty(bezeichnung) ? nummer : bezeichnung + Wo5.Constants.Wo5Consts.VorgangHistorySeperator + nummer;
                }
                // The value InsertData returns is converted to int and used as the new history's
                // key in AddToHistory. An empty date falls back to today.
                return Convert.ToInt32(dbAccess.InsertData(new TVorgangHistorie().Name,
                    new string[] { "PersonID", "PersonID_Fremd", "Bezeichnung", "Nummer", "Datum", "TouchDate", "Geloescht" },
                    new object[] { GetValue(Row, FieldName_PersonID_Eigen) ?? DBNull.Value, GetValue(Row, FieldName_PersonID_Fremd) ?? DBNull.Value,
                        (object)bezeichnung ?? DBNull.Value, (object)nummer ?? DBNull.Value, GetValue(Row, FieldName_Datum) ?? DateTime.Today, DateTime.Now, false }, true));
            }
        }

        /// <summary>
        /// A new invoice gets its payment term (TVorgangZahlungsZiel: the due date the open items show, the days the dunning
        /// counts from): the first term of 017's choice list (Vorgang_Zahlungsziel), payable at once while the list has none.
        /// </summary>
        private static void AddZahlungsZiel(DataRow Row, int VorgangID)
        {
            using (IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("VD_Zahlungsziel"))
            {
                var ziel = new DataTable();
                // Takes the first choice by id that has a term.
                dbAccess.FillTable(ziel, "SELECT [Frist],[Bezeichnung] FROM [TVorgangZahlungsZiel_Choice] WHERE [Frist] IS NOT NULL ORDER BY [VorgangZahlungsZiel_ChoiceID]");
                // Without any choice the term is 0 days, and the description is stored as DBNull.
                int frist = ziel.Rows.Count > 0 ? Convert.ToInt32(ziel.Rows[0][0]) : 0;
                object datum = GetValue(Row, FieldName_Datum);
                // The due date is the document date plus the term. A document dated on a Monday
                // with a term of 14 days falls due two weeks later, also on a Monday. Without a
                // date, the count starts from today.
                dbAccess.InsertData(new TVorgangZahlungsZiel().Name, new string[] { new TVorgang().PrimaryKey, "Beschreibung", "Frist", "Datum" },
                    new object[] { VorgangID, ziel.Rows.Count > 0 ? ziel.Rows[0][1] : DBNull.Value, frist, (datum is DateTime ? (DateTime)datum : DateTime.Today).AddDays(frist) });
            }
        }

        /// <summary>
        /// A follow-up document joins the history of the documents it refers to.
        /// </summary>
        private static void AddToHistory(int VorgangHistorieID, int VorgangID)
        {
            using (IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("VD_Historie"))
            {
                // Adds one link row between the history and the document. A second call for the
                // same pair adds a second row.
                dbAccess.InsertData(new TVorgangHistorieDetail().Name,
                    new string[] { new TVorgangHistorie().PrimaryKey, new TVorgang().PrimaryKey },
                    new object[] { VorgangHistorieID, VorgangID });
            }
        }

        #endregion

        #region " Vom Komponenten-Designer generierter Code "

        // The grid is added to OkPanelContent before the two panels docked to the top and bottom.
        // Docking lays out the later-added panels first, so the grid fills the space between them.
        // ArtikelImportButton is created here, placed in the header and wired to
        // ArtikelImportButton_Click. RowSorting sorts DGVArtikel's rows by the "Sorting" column.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PanelKopf = new IxvoTia.Wo5.GUITools.OKPanel();
            this.PersonLbl = new System.Windows.Forms.Label();
            this.Person = new IxvoTia.Wo5.GUITools.OKMaskSearch();
            this.VorgangNummerLbl = new System.Windows.Forms.Label();
            this.VorgangNummer = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.DatumLbl = new System.Windows.Forms.Label();
            this.Datum = new IxvoTia.Wo5.GUITools.OKDateBox();
            this.DGVArtikel = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PanelSummen = new IxvoTia.Wo5.GUITools.OKPanel();
            this.SummenLbl = new System.Windows.Forms.Label();
            this.BSMain = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.BSDetail = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.Calculation = new IxvoTia.Wo5.GUITools.ArtikelGridHelpers.ArtikelCalculationManager(this.components);
            this.AGH = new IxvoTia.Wo5.GUITools.ArtikelGridHelpers.ArtikelGridHelper();
            this.RowSorting = new IxvoTia.Wo5.GUITools.OKGridRowSorting();
            ((System.ComponentModel.ISupportInitialize)(this.Person)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVArtikel)).BeginInit();
            this.PanelKopf.SuspendLayout();
            this.PanelSummen.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelKopf
            // 
            this.PanelKopf.Controls.Add(this.PersonLbl);
            this.PanelKopf.Controls.Add(this.Person);
            this.PanelKopf.Controls.Add(this.VorgangNummerLbl);
            this.PanelKopf.Controls.Add(this.VorgangNummer);
            this.PanelKopf.Controls.Add(this.DatumLbl);
            this.PanelKopf.Controls.Add(this.Datum);
            this.PanelKopf.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelKopf.Name = "PanelKopf";
            this.PanelKopf.Size = new System.Drawing.Size(800, 120);
            // 
            // PersonLbl
            // 
            this.PersonLbl.AutoSize = true;
            this.PersonLbl.Location = new System.Drawing.Point(8, 12);
            this.PersonLbl.Name = "PersonLbl";
            this.PersonLbl.Text = "Adresse:";
            // 
            // Person
            // 
            this.Person.Location = new System.Drawing.Point(100, 8);
            this.Person.Name = "Person";
            this.Person.OrientationMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Orientation.horizontal;
            this.Person.SearchMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Search.All;
            this.Person.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.search_editable_with_editbutton;
            this.Person.Size = new System.Drawing.Size(446, 100);
            this.Person.TabIndex = 0;
            this.Person.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.Info;
            // 
            // VorgangNummerLbl
            // 
            this.VorgangNummerLbl.AutoSize = true;
            this.VorgangNummerLbl.Location = new System.Drawing.Point(560, 12);
            this.VorgangNummerLbl.Name = "VorgangNummerLbl";
            this.VorgangNummerLbl.Text = "Nummer:";
            // 
            // VorgangNummer
            // 
            this.VorgangNummer.Location = new System.Drawing.Point(630, 8);
            this.VorgangNummer.Name = "VorgangNummer";
            this.VorgangNummer.Size = new System.Drawing.Size(150, 22);
            this.VorgangNummer.TabIndex = 1;
            // 
            // DatumLbl
            // 
            this.DatumLbl.AutoSize = true;
            this.DatumLbl.Location = new System.Drawing.Point(560, 40);
            this.DatumLbl.Name = "DatumLbl";
            this.DatumLbl.Text = "Datum:";
            // 
            // Datum
            // 
            this.Datum.Location = new System.Drawing.Point(630, 36);
            this.Datum.Name = "Datum";
            this.Datum.Size = new System.Drawing.Size(100, 20);
            this.Datum.TabIndex = 2;
            // 
            // DGVArtikel
            // 
            this.DGVArtikel.AllowUserToAddRows = true;
            this.DGVArtikel.AllowUserToDeleteRows = true;
            this.DGVArtikel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVArtikel.Name = "DGVArtikel";
            this.DGVArtikel.TabIndex = 3;
            // 
            // AGH
            // 
            this.AGH.StandardVorgangDetailTyp = IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgangDetailTyp_FixedChoice.ID.Artikel;
            this.AGH.okGridRowSortingArtikel = this.RowSorting;
            // 
            // RowSorting
            // 
            this.RowSorting.SortingColumnName = "Sorting";
            this.RowSorting.Activated = true;
            this.RowSorting.Owner = this.DGVArtikel;
            // 
            // ArtikelImportButton
            // 
            this.ArtikelImportButton = new IxvoTia.Wo5.GUITools.OKButton();
            this.ArtikelImportButton.Location = new System.Drawing.Point(560, 84);
            this.ArtikelImportButton.Name = "ArtikelImportButton";
            this.ArtikelImportButton.Size = new System.Drawing.Size(220, 28);
            this.ArtikelImportButton.TabIndex = 4;
            this.ArtikelImportButton.Values.Text = "Artikel importieren...";
            this.ArtikelImportButton.Click += new System.EventHandler(this.ArtikelImportButton_Click);
            this.PanelKopf.Controls.Add(this.ArtikelImportButton);
            // 
            // PanelSummen
            // 
            this.PanelSummen.Controls.Add(this.SummenLbl);
            this.PanelSummen.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelSummen.Name = "PanelSummen";
            this.PanelSummen.Size = new System.Drawing.Size(800, 30);
            // 
            // SummenLbl
            // 
            this.SummenLbl.AutoSize = true;
            this.SummenLbl.Location = new System.Drawing.Point(8, 8);
            this.SummenLbl.Name = "SummenLbl";
            this.SummenLbl.Text = "";
            // 
            // OkPanelContent
            // 
            this.OkPanelContent.Controls.Add(this.DGVArtikel);
            this.OkPanelContent.Controls.Add(this.PanelSummen);
            this.OkPanelContent.Controls.Add(this.PanelKopf);
            // 
            // VorgangDiskret
            // 
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.CreateTabPagesMenu = false;
            this.MaskViewMode = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
            this.Name = "VorgangDiskret";
            this.Text = "Vorgang";
            ((System.ComponentModel.ISupportInitialize)(this.Person)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVArtikel)).EndInit();
            this.PanelKopf.ResumeLayout(false);
            this.PanelKopf.PerformLayout();
            this.PanelSummen.ResumeLayout(false);
            this.PanelSummen.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
