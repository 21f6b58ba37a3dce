/*
 * Checks that a freshly deployed installation has a report for every print job the windows offer.
 * Missing first sets up a database and a plug-in host, copies the print manager files into the
 * installation's plug-in folder, deletes their .done files and runs the configuration deployment.
 * It then opens one print session and parses each job string into owner/report pairs. For each
 * pair in turn it points the shared session at the job, loads the default settings and looks the
 * report up by name. The fact passes the job list and expects no pair to come back as missing.
 */
using System;
using System.IO;
using System.Linq;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using Xunit;

namespace IxvoTia.Tests.Part023
{
    public sealed partial class PrintManagerTests
    {
        public sealed partial class Inside
        {
            /// <summary>
            /// A new installation (the start's config deployment stores 023's pack) and, for each print job the windows
            /// name (owner=report, the reports of one owner after it), the report the print session takes for it:
            /// the owners and reports the session finds no report for.
            /// </summary>
            public string[] Missing(string[] Jobs)
            {
                // Each call of Missing works on its own new database; the log-on and the host
                // start that follow both use its connection.
                var db = new Part005.Wo5Database();
                Part005.LogOn.As("Part023", db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                // The host is started before the plug-in files are copied and the deployment runs;
                // the two out values only satisfy the signature.
                Part006.OwnDomainHost.Start(db, new[] { Part.Location }, out dbm, out sm);
                // The target is Plugins/023_IxvoTia below the installation base path;
                // CreateDirectory does nothing when the folder already exists, so a second run
                // goes through.
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "023_IxvoTia");
                Directory.CreateDirectory(to);
                // Only files whose names start with IxvoTia.Wo5.PrintManager. are copied from the
                // built install's folder of the same name; overwrite is true, so a copy left by an
                // earlier run is replaced instead of raising IOException.
                foreach (string f in Directory.GetFiles(Path.Combine(Install, "Plugins", "023_IxvoTia"), "IxvoTia.Wo5.PrintManager.*"))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                // For every .ConfigPack now in the target, the installation base path in its full
                // name is replaced by the application data path and .done is appended, and that
                // file is deleted; the deployment that runs next then finds no .done file for
                // these packs. File.Delete does not throw for a file that is absent, so the first
                // run on a machine passes as well.
                foreach (string pack in Directory.GetFiles(to, "*.ConfigPack"))
                    File.Delete(pack.Replace(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase)) + ".done");
                // The deployment reports through a callback whose handler drops every message; the
                // using block ends only after InvokeService returns, so the deployment has
                // finished before the print session is opened.
                using (var messages = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages(null, (sender, message) => { }))
                    new IxvoTia.Wo5.ConfigurationManager.ConfigDeploymentManager().InvokeService(messages);

                // One session, opened with a zero window handle, serves every job below; its job
                // and setup are overwritten for each job in turn.
                IPrintAdapter pa = PrintManager.GetPrintSession(IntPtr.Zero);
                // The one-string overload of GetReport is looked up on the session's runtime type,
                // so it can be called with the report name and its result compared to null.
                var getReport = pa.GetType().GetMethod("GetReport", Any, null, new[] { typeof(string) }, null);
                // Each entry is split at '=' into owner and report list, and the list at ';' into
                // reports, with one PrintJob per report. For example,
                // "KIT.PersonVerwaltung.ArtikelBezugK=angebotene Artikel;gekaufte Artikel" yields
                // two jobs for the same owner. The query is lazy and ToArray drives it, so the
                // jobs are set on the shared session strictly one after the other, in list order.
                return Jobs.SelectMany(j => j.Split('=')[1].Split(';').Select(r => new PrintJob(j.Split('=')[0], r, null)))
                    .Where(job =>
                    {
                        // as a print does: the new owner's settings, then its report
                        pa.PrintJobInfos = job;
                        Call(pa, "GetDefaultSettings");
                        // A job is kept exactly when GetReport returns null for the ReportName
                        // read from the session's Setup. Each kept job is returned as its owner
                        // and display text joined by '=', which is what the failing assertion
                        // lists.
                        return getReport.Invoke(pa, new[] { Get(Get(pa, "Setup"), "ReportName") }) == null;
                    }).Select(job => job.PrintJobOwner + "=" + job.PrintJobOwnerDisplay).ToArray();
            }
        }

        /// <summary>
        /// On failure, xUnit prints the whole returned array, so one run names every missing report
        /// at once, not only the first.
        /// </summary>
        [Fact]
        public void EveryPrintAWindowOffersHasItsReportOnANewInstallation()
        {
            // Each entry reads owner=report, with several reports of one owner separated by ';'.
            // The comment lines group the entries by the window that offers the print. No owner or
            // report contains '=' or ';', which the splitting in Missing relies on.
            string[] jobs =
            {
                // Adressen (verwalten): Drucken, the detail pages' Drucken; the address windows' Drucken; Eigene Daten's test print
                "KIT.PersonVerwaltung.Adressen=Adressen", "KIT.PersonVerwaltung.Stammdaten=Adress-Stammdaten",
                "KIT.PersonVerwaltung.StammdatenJedesAufSeite=Adress-Stammdaten (jede Adresse eine Seite)",
                "KIT.PersonVerwaltung.Eti70x50_8=Adress-Etiketten (70,0 x 50,8)", "KIT.PersonVerwaltung.Eti70x42_2=Adress-Etiketten (70,0 x 42,2)",
                "KIT.PersonVerwaltung.Eti148x105=Versand-Etiketten (148,0 x 105,0)", "KIT.PersonVerwaltung.Eti70x50_8_mLD=Adress-Etiketten (70,0 x 50,8) mit Lieferdaten",
                "KIT.PersonVerwaltung.Eti70x42_2_mLD=Adress-Etiketten (70,0 x 42,2) mit Lieferdaten",
                "KIT.PersonVerwaltung.Eti148x105_mLD=Versand-Etiketten (148,0 x 105,0) mit Lieferdaten", "KIT.PersonVerwaltung.VKarten=Visitenkarten",
                "KIT.PersonVerwaltung.Vorgaenge=Aufträge", "KIT.PersonVerwaltung.Schriftverkehr=Schriftverkehr", "KIT.PersonVerwaltung.Umsaetze=Umsätze",
                "KIT.PersonVerwaltung.ArtikelBezugK=angebotene Artikel;gekaufte Artikel", "KIT.PersonVerwaltung.ArtikelVonLie=Artikel eines Lieferanten",
                "KIT.PersonVerwaltung.AllePreiseVonLie=Preisliste (alle Preise) eines Lieferanten", "KIT.PersonVerwaltung.KundenVonV=Kunden eines Vertreters",
                "KIT.PersonVerwaltung.OffenePosten=Offene Posten", "Adressen=Stammdatenblatt",
                "KIT.PersonEigen.Print+AktuelleEigeneDaten=EigenDaten-Testdruck", "KIT.PersonEigen.Print+AktuelleEigeneDaten_Konten=EigenDaten-Testdruck",
                "KIT.PersonEigen.Print+AktuelleEigeneDaten_EMail=EigenDaten-Testdruck", "KIT.PersonEigen.Print+EigeneDaten=EigenDaten-Testdruck",
                // Artikel, Artikelfreitexte, Artikelkombinationen (verwalten): Drucken and "in Vorgängen enthalten"
                "KIT.ArtikelVerwaltung.Artikel=Artikel", "KIT.ArtikelVerwaltung.Preise=Preise", "KIT.ArtikelVerwaltung.ArtikelMitAllenPreisen=Artikel mit allen Preisen",
                "KIT.ArtikelVerwaltung.Bestaende=Bestände", "KIT.ArtikelVerwaltung.Etiketten=Etiketten", "KIT.ArtikelVerwaltung.Freitext=Freitext",
                "KIT.ArtikelVerwaltung.Artikelkombination=Artikelkombination", "KIT.ArtikelVerwaltung.enthArtikel=In Vorgängen enthaltene Artikel",
                "KIT.ArtikelVerwaltung.enthFreitexte=In Vorgängen enthaltene Freitexte", "KIT.ArtikelVerwaltung.enthArtikelkombis=In Vorgängen enthaltene Artikelkombinationen",
                // Aufträge (verwalten): the list of each page and of the histories; a document's print (window and list)
                "KIT.VorgangVerwaltung.Vorgaenge=Alle Vorgänge;Angebot;Kostenschätzung;Auftragsbestätigung;Rechnung;Lieferschein;Korrekturrechnung;Bestellung",
                "KIT.VorgangVerwaltung.Historien=Historien",
                "KIT.VorgangDiskret.Print+AngebotNetto=AngebotNetto", "KIT.VorgangDiskret.Print+AngebotBrutto=AngebotBrutto",
                "KIT.VorgangDiskret.Print+KostenschaetzungNetto=KostenschaetzungNetto", "KIT.VorgangDiskret.Print+KostenschaetzungBrutto=KostenschaetzungBrutto",
                "KIT.VorgangDiskret.Print+AuftragsbestätigungNetto=AuftragsbestätigungNetto", "KIT.VorgangDiskret.Print+AuftragsbestätigungBrutto=AuftragsbestätigungBrutto",
                "KIT.VorgangDiskret.Print+RechnungNetto=RechnungNetto", "KIT.VorgangDiskret.Print+RechnungBrutto=RechnungBrutto",
                "KIT.VorgangDiskret.Print+SchlussrechnungNetto=SchlussrechnungNetto", "KIT.VorgangDiskret.Print+SchlussrechnungBrutto=SchlussrechnungBrutto",
                "KIT.VorgangDiskret.Print+GutschriftNetto=GutschriftNetto", "KIT.VorgangDiskret.Print+GutschriftBrutto=GutschriftBrutto",
                "KIT.VorgangDiskret.Print+BestellungNetto=BestellungNetto", "KIT.VorgangDiskret.Print+BestellungBrutto=BestellungBrutto",
                "KIT.VorgangDiskret.Print+Lieferschein=Lieferschein",
                // letters, e-mails, faxes (window, address list, serial letter)
                "KIT.KorrespondenzDiskret.Print+Brief=Brief", "KIT.KorrespondenzDiskret.Print+Kurzbrief=Kurzbrief",
                "KIT.KorrespondenzDiskret.Print+EMail=EMail", "KIT.KorrespondenzDiskret.Print+Fax=Fax",
                // Kassenbücher (verwalten), a cash book, its count protocol and day report; Inventurlisten; Offene Posten; freie Berechnungslisten
                "KIT.KassenbuchVerwaltung.Normal=Monatskassenbücher", "KIT.KassenbuchVerwaltung.Zusatz=Zusatzkassenbücher",
                "KIT.KassenbuchDiskret.Print+Normal=Normal", "KIT.KassenbuchDiskret.Print+Zusatz=Zusatz",
                "Buchhaltung.Zaehlprotokoll=Zählprotokoll", "Buchhaltung.Kassenbericht=Kassenbericht",
                "KIT.InventurlistenVerwaltung.Normal=Inventurlisten", "KIT.InventurlisteDiskret.Print+Normal=Normal",
                "KIT.OffenePosten.OffenePosten=Offene Posten", "KIT.OffenePosten.ZAErinnerung=Zahlungserinnerung", "KIT.OffenePosten.ErsteMahnung=Erste Mahnung",
                "KIT.OffenePosten.ZweiteMahnung=Zweite Mahnung", "KIT.OffenePosten.DritteMahnung=Dritte Mahnung",
                "KIT.FreieBerechnungslisteVerwaltung.FBLStandard=freie Berechnungsliste",
                // Zahlungsvorgänge (verwalten): each page's list; a payment's form (window, list, day list)
                "KIT.ZahlungsverkehrVerwaltung.SEPA_Ueberweisung=SEPA-Überweisung", "KIT.ZahlungsverkehrVerwaltung.Ueberweisung=Überweisung",
                "KIT.ZahlungsverkehrVerwaltung.SEPA_Eigenueberweisung=SEPA-Eigenüberweisung", "KIT.ZahlungsverkehrVerwaltung.EigUeberweisung=Eigenüberweisung",
                "KIT.ZahlungsverkehrVerwaltung.VScheck=Verrechnungsscheck", "KIT.ZahlungsverkehrVerwaltung.Scheckeinreicher=Scheckeinreicher",
                "KIT.ZahlungsverkehrVerwaltung.Nachnahme=Nachnahme",
                "KIT.ZahlungsVorgangDiskret.Print+SEPA-Überweisung=SEPA-Überweisung", "KIT.ZahlungsVorgangDiskret.Print+Überweisung=Überweisung",
                "KIT.ZahlungsVorgangDiskret.Print+SEPA-Eigenüberweisung=SEPA-Eigenüberweisung", "KIT.ZahlungsVorgangDiskret.Print+Eigenüberweisung=Eigenüberweisung",
                "KIT.ZahlungsVorgangDiskret.Print+Verrechnungsscheck=Verrechnungsscheck", "KIT.ZahlungsVorgangDiskret.Print+Scheckeinreicher=Scheckeinreicher",
                "KIT.ZahlungsVorgangDiskret.Print+Nachnahme=Nachnahme", "KIT.ZahlungsVorgangDiskret.Print+EigenüberweisungTagesListe=Eigenüberweisung",
            };
            // without a shipped report a print asks "Angeforderter Bericht existiert nicht. Soll er erstellt werden?"
            Assert.Empty(In.Missing(jobs));
        }
    }
}
