using System;

namespace IxvoTia.OfficeKit
{
    public static partial class UserAccessRights
    {
        /// <summary>
        /// The rights stored in the user database (TRight_FixedChoice). The value is the row id:
        /// the rows are written in this order (DbRightEnumProp.GetAll), so the first one, All, is
        /// the right granted to the first user. From Read on each right stands for one flag of
        /// Right (see ToRight).
        /// </summary>
        public enum RightDb
        {
            All = 1,
            Read = 2,
            Write = 3,
            Create = 4,
            Delete = 5,
            Execute = 6,
            Configure = 7,
            Manage = 8,
            Admin = 9,
            Special = 10,
        }

        /// <summary>
        /// The rights the program asks for, as flags. The names are the ones the parts of the
        /// program use; each stands for the flags its name describes.
        /// </summary>
        [Flags]
        public enum Right
        {
            NoAccess = 0,

            // lesen / ansehen
            Read = 1,
            READ = Read,
            Lesen = Read,
            Ansehen = Read,
            Seeing = Read,
            View = Read,
            ShowView = Read,
            CanSee = Read,
            Select = Read,
            SelectListed = Read,
            SelectSearched = Read,
            ReadAccess = Read,
            InventurlistenBetrachten = Read,
            UseInBuildSELECT = Read,
            UseInBuildORDERBY = Read,
            UseInBuildTABLE = Read,

            // bearbeiten / ändern
            Write = 2,
            Edit = Write,
            Editing = Write,
            Bearbeiten = Write,
            Change = Write,
            ChangeIt = Write,
            Modify = Write,
            Update = Write,
            AdvancedWrite = Write,
            WritePrice = Write,

            // neu anlegen
            Create = 4,
            Insert = Create,
            ObjektNeu = Create,
            ShowCreate = Create,
            Addendum = Create,

            // löschen
            Delete = 8,
            Deleting = Delete,
            Loeschen = Delete,
            ObjektLoeschenEinfach = Delete,
            Right__DROP = Delete,

            // ausführen / benutzen
            Execute = 16,
            ExecuteAccess = Execute,
            Open = Execute,
            USE_RIGHT = Execute,
            UseEditorPlugin = Execute,
            Dashboard = Execute,
            u_PrintData = Execute,

            // einstellen
            Configure = 32,
            ChangeUserSettings = Configure,
            EditScheme = Configure,

            // verwalten
            Manage = 64,
            ManageBasics = Manage,
            Verwalten = Manage,
            Verwaltung = Manage,
            Supervisor = Manage,
            Reorganize = Manage,
            Install = Manage,
            LicenseManager = Manage,
            ChangeSystemSettings = Manage,
            ProcessSensitive = Manage,
            InventurlistenVerwalten = Manage,

            // administrieren
            Admin = 128,
            AdminMode = Admin,
            AdminRight = Admin,
            FirstStartAdmin = Admin,
            OVERRIDE = Admin,
            SkipAccess = Admin,

            // besondere Rechte eines Bereichs
            Special = 256,
            Individual = Special,
            Individual03 = Special,
            StandardRight_Special1 = Special,
            AccountingBookingProceedingsTotalDocumentPreview = Special,
            Finance_Overhaul_Allow = Special,

            // combinations
            Right_RW = Read | Write,
            ReadAndUpdate = Read | Write,
            VO_READ_WRITE = Read | Write,
            VO_READ_DELETE_WRITE = Read | Write | Delete,
            UpdateInsert = Write | Create,
            DeleteUpdateInsert = Write | Create | Delete,
            ObjektEditierenLoeschen = Write | Delete,
            NeuLoeschenPDFZuweisen = Write | Create | Delete,
            NeuLoeschenAlles = Read | Write | Create | Delete,
            ChangeAll = Read | Write | Create | Delete,
            _7_ob_neu_alle_ob_gelesen_geliebt_geloescht = Read | Write | Create,
            User = Read | Write | Create | Delete | Execute,
            ReadWriteUse = Read | Write | Execute,
            Bearbeiten_Lesen_Export = Read | Write | Execute,
            InventurlistenAufrufen = Read | Execute,
            AnsehenEinAusBlendenAendern = Read | Write | Configure,
            AnsehenEinAusBlendenBearbeitenLoeschenUndAendern = Read | Write | Delete | Configure,
            Finance_Overhaul_Edit = Write | Special,
            Finance_Overhaul_Full = Manage | Special,

            All = Read | Write | Create | Delete | Execute | Configure | Manage | Admin | Special,
            Yes_Can_Do_Everything = All,
        }

        /// <summary>
        /// Rights of the settings scope (StandardScopes.Einstellungen).
        /// </summary>
        public static class Einstellungen
        {
            /// <summary>Change the program options (File / Options).</summary>
            public const Right Datei_Optionen = Right.Configure;
        }

        /// <summary>
        /// Rights of the database maintenance (StandardScopes.In_WORT).
        /// </summary>
        public static class In_WORT
        {
            /// <summary>Test and complete the database structure.</summary>
            public const Right Administration_In_WORT = Right.Admin;
        }

        /// <summary>
        /// The levels of the user administration (Benutzerverwaltung), as the right flags they
        /// need: all users and logons, the users of the own clients, or only the own data.
        /// </summary>
        public enum UserRights
        {
            edit_MandAliasLst_Anmelden = (int)Right.Admin,
            edit_MandByBenutzer = (int)Right.Manage,
            edit_PersonsByBenutzer = (int)Right.Write,
        }
    }
}
