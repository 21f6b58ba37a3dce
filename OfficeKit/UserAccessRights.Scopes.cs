/*
 * Maps the scope names the program uses onto the ten scope rows of the user database.
 * StandardScopesDb holds the row ids 1 to 10 in the order DbScopeEnumProp writes them.
 * StandardScopes gives every program-side name the integer value of one of those ids, so casting
 * between the two enums converts directly. Names in the same group are indistinguishable at run
 * time; only the stored id matters for rights checks.
 */
namespace IxvoTia.OfficeKit
{
    public static partial class UserAccessRights
    {
        /// <summary>
        /// The scopes stored in the user database (TScope_Choice). The value is the row id: the
        /// rows are written in this order (DbScopeEnumProp.GetAll), so the first one, Global, is
        /// the scope granted to the first user.
        /// </summary>
        public enum StandardScopesDb
        {
            /// <summary>
            /// Values start at 1, so default(StandardScopesDb), which is 0, names no scope, and
            /// DbScopeEnumProp.Get throws for it.
            /// </summary>
            Global = 1,
            Personen = 2,
            Artikel = 3,
            Vorgaenge = 4,
            Korrespondenz = 5,
            Finanzen = 6,
            Administration = 7,
            Einstellungen = 8,
            Inventur = 9,
            /// <summary>
            /// Entwicklung is the highest id. A new id needs an entry in DbScopeEnumProp's table,
            /// or Get and every right description for that scope throw.
            /// </summary>
            Entwicklung = 10,
        }

        /// <summary>
        /// The scopes the program asks for. Each name stands for the stored scope of the same
        /// value; the many names are the ones the parts of the program use.
        /// </summary>
        public enum StandardScopes
        {
            // Global: the whole program, company-wide
            Global = (int)StandardScopesDb.Global,
            /// <summary>
            /// Every alias in this group is the integer 1, so comparing or storing any of them is
            /// the same as using Global. Two names from one group cannot both be case labels in one
            /// switch, because the values repeat. ToString on such a value returns one of the
            /// group's names, not necessarily the one written in the code.
            /// </summary>
            Wo5_Global = (int)StandardScopesDb.Global,
            GlobalHost = (int)StandardScopesDb.Global,
            GlobalCollab = (int)StandardScopesDb.Global,
            Permission_All = (int)StandardScopesDb.Global,
            Allgemein = (int)StandardScopesDb.Global,
            Common = (int)StandardScopesDb.Global,
            Base = (int)StandardScopesDb.Global,
            IxvoTia = (int)StandardScopesDb.Global,
            KIT = (int)StandardScopesDb.Global,
            Company = (int)StandardScopesDb.Global,
            LocalCompany = (int)StandardScopesDb.Global,
            LocalCompanyLocalUser = (int)StandardScopesDb.Global,
            Unternehmen_ProMandant = (int)StandardScopesDb.Global,
            Domain = (int)StandardScopesDb.Global,
            Owner = (int)StandardScopesDb.Global,
            Self = (int)StandardScopesDb.Global,
            Private = (int)StandardScopesDb.Global,
            EigeneDaten = (int)StandardScopesDb.Global,
            EmployeeAccessOnly = (int)StandardScopesDb.Global,
            /// <summary>
            /// This User is a scope alias of Global. It has no tie to the Right.User flag
            /// combination; the two enums only share the name.
            /// </summary>
            User = (int)StandardScopesDb.Global,
            UserClient = (int)StandardScopesDb.Global,
            UserGroup = (int)StandardScopesDb.Global,
            Benutzerstandard = (int)StandardScopesDb.Global,
            SubModul = (int)StandardScopesDb.Global,
            WithoutPlugin = (int)StandardScopesDb.Global,
            Allow_HistorieView = (int)StandardScopesDb.Global,
            INTERNET = (int)StandardScopesDb.Global,
            Exotic = (int)StandardScopesDb.Global,

            // Personen: addresses, customers, suppliers
            Personen = (int)StandardScopesDb.Personen,
            /// <summary>
            /// Cast to StandardScopesDb, each name in this group gives Personen (2). For example,
            /// (StandardScopesDb)StandardScopes.Kunden equals StandardScopesDb.Personen.
            /// </summary>
            Person = (int)StandardScopesDb.Personen,
            Persons = (int)StandardScopesDb.Personen,
            PersonenEigen = (int)StandardScopesDb.Personen,
            PersonenMitAdresse = (int)StandardScopesDb.Personen,
            PersonenWorkspace = (int)StandardScopesDb.Personen,
            Alle_Adressen = (int)StandardScopesDb.Personen,
            Eigene_Adressen = (int)StandardScopesDb.Personen,
            Customer = (int)StandardScopesDb.Personen,
            Kunden = (int)StandardScopesDb.Personen,
            ScopeLieferanten = (int)StandardScopesDb.Personen,
            ScopeLiveAdressen = (int)StandardScopesDb.Personen,

            // Artikel: articles and their prices
            Artikel = (int)StandardScopesDb.Artikel,
            ArtikelDB = (int)StandardScopesDb.Artikel,
            ArtikelInformation = (int)StandardScopesDb.Artikel,
            ArtikelVonLieferant = (int)StandardScopesDb.Artikel,
            An_Artikel = (int)StandardScopesDb.Artikel,
            /// <summary>
            /// Charge and Kalkulation count as article scope (3), so rights granted on Artikel
            /// cover them too.
            /// </summary>
            Charge = (int)StandardScopesDb.Artikel,
            Kalkulation = (int)StandardScopesDb.Artikel,

            // Vorgaenge: business transactions (offers, orders, invoices)
            Vorgaenge = (int)StandardScopesDb.Vorgaenge,
            VorgaengeEinesKunden = (int)StandardScopesDb.Vorgaenge,
            VorgangArtikel = (int)StandardScopesDb.Vorgaenge,
            Verkauf = (int)StandardScopesDb.Vorgaenge,
            VerkaufRechnung = (int)StandardScopesDb.Vorgaenge,
            VerkaufteArtikel = (int)StandardScopesDb.Vorgaenge,
            Orders = (int)StandardScopesDb.Vorgaenge,
            ScopeAuftrag = (int)StandardScopesDb.Vorgaenge,
            Assignment = (int)StandardScopesDb.Vorgaenge,
            Task = (int)StandardScopesDb.Vorgaenge,
            RS_Eing_Rechnung = (int)StandardScopesDb.Vorgaenge,
            /// <summary>
            /// Incoming invoices and Wawibox resolve to Vorgaenge (4), not Finanzen, so finance
            /// rights alone do not reach them.
            /// </summary>
            Wawibox = (int)StandardScopesDb.Vorgaenge,

            // Korrespondenz: letters, e-mail, fax
            Korrespondenz = (int)StandardScopesDb.Korrespondenz,

            // Finanzen: accounting, cash book, payments, open items
            Finanzen = (int)StandardScopesDb.Finanzen,
            /// <summary>
            /// Both the creditor and debitor names, spelling included, resolve to Finanzen (6).
            /// </summary>
            Finance = (int)StandardScopesDb.Finanzen,
            Buchhaltung = (int)StandardScopesDb.Finanzen,
            Rechnungswesen = (int)StandardScopesDb.Finanzen,
            Account = (int)StandardScopesDb.Finanzen,
            CreditorAccouting = (int)StandardScopesDb.Finanzen,
            DebitorAccounting = (int)StandardScopesDb.Finanzen,
            Kassenbuch = (int)StandardScopesDb.Finanzen,
            Umsaetze = (int)StandardScopesDb.Finanzen,

            // Administration: users, clients (Mandanten), databases, system
            Administration = (int)StandardScopesDb.Administration,
            Administration_Backoffice = (int)StandardScopesDb.Administration,
            /// <summary>
            /// In_WORT resolves to Administration (7). The In_WORT rights class pairs it with
            /// Right.Admin, so that check looks for the Admin flag in the Administration scope.
            /// </summary>
            In_WORT = (int)StandardScopesDb.Administration,
            OKWO5Administration = (int)StandardScopesDb.Administration,
            Verwaltung = (int)StandardScopesDb.Administration,
            GruppenAdmin = (int)StandardScopesDb.Administration,
            Installation = (int)StandardScopesDb.Administration,
            Mandant = (int)StandardScopesDb.Administration,
            ScopeMandanten = (int)StandardScopesDb.Administration,
            Tenant = (int)StandardScopesDb.Administration,
            MonitorInstance = (int)StandardScopesDb.Administration,
            Office = (int)StandardScopesDb.Administration,
            Organisation = (int)StandardScopesDb.Administration,
            Organization = (int)StandardScopesDb.Administration,
            Pfad = (int)StandardScopesDb.Administration,
            ServerEngine = (int)StandardScopesDb.Administration,
            Servers = (int)StandardScopesDb.Administration,
            SysConstants = (int)StandardScopesDb.Administration,
            /// <summary>
            /// System as a member name here refers to this scope. Inside this enum, a reference to
            /// the System namespace would need the global:: qualifier.
            /// </summary>
            System = (int)StandardScopesDb.Administration,

            // Einstellungen: settings and basic data
            Einstellungen = (int)StandardScopesDb.Einstellungen,
            /// <summary>
            /// Grundeinstellungen through Anlage all equal Einstellungen (8). That is the scope for
            /// which the Einstellungen class's Datei_Optionen constant (Right.Configure) is
            /// described.
            /// </summary>
            Grundeinstellungen = (int)StandardScopesDb.Einstellungen,
            Grunddaten = (int)StandardScopesDb.Einstellungen,
            Basicdata = (int)StandardScopesDb.Einstellungen,
            BaseObjects = (int)StandardScopesDb.Einstellungen,
            /// <summary>
            /// Only single names follow. Inventur is reached only through ArbeitMitInventurlisten
            /// (9) and Entwicklung only through Developer (10), so StandardScopes has no member
            /// named Inventur or Entwicklung.
            /// </summary>
            Anlage = (int)StandardScopesDb.Einstellungen,

            // Inventur: stock-taking lists
            ArbeitMitInventurlisten = (int)StandardScopesDb.Inventur,

            // Entwicklung: developer tools (external plug-in folders)
            Developer = (int)StandardScopesDb.Entwicklung,
        }
    }
}
