/*
 * Pairs each stored scope id and right id with the name written to the user database and a German
 * display text, held in two fixed static tables. DbScopeEnumProp.Get and DbRightEnumProp.Get find
 * an entry by linear search over their table and throw for an id that has no entry. GetAll hands
 * out a whole table in row order. A right's description for a scope is built on demand: the scope
 * entry's display text goes into the right's format string, so the right lookup depends on the
 * scope table.
 */
using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit
{
    public static partial class UserAccessRights
    {
        /// <summary>
        /// Name (as stored in TScope_Choice) and display text of a stored scope.
        /// </summary>
        public sealed class DbScopeEnumProp
        {
            /// <summary>
            /// Entries stand in id order, Global (1) to Entwicklung (10), and GetAll exposes this
            /// order as the row order of TScope_Choice.
            /// </summary>
            private static readonly DbScopeEnumProp[] All = new DbScopeEnumProp[]
            {
                new DbScopeEnumProp(StandardScopesDb.Global, "Global", "Alle Bereiche"),
                new DbScopeEnumProp(StandardScopesDb.Personen, "Personen", "Adressen, Kunden und Lieferanten"),
                new DbScopeEnumProp(StandardScopesDb.Artikel, "Artikel", "Artikel und Kalkulation"),
                new DbScopeEnumProp(StandardScopesDb.Vorgaenge, "Vorgaenge", "Vorgänge (Angebote, Aufträge, Rechnungen)"),
                new DbScopeEnumProp(StandardScopesDb.Korrespondenz, "Korrespondenz", "Korrespondenz (Briefe, E-Mail, Fax)"),
                new DbScopeEnumProp(StandardScopesDb.Finanzen, "Finanzen", "Finanzen (Kassenbuch, Zahlungsverkehr, Offene Posten)"),
                new DbScopeEnumProp(StandardScopesDb.Administration, "Administration", "Verwaltung (Benutzer, Mandanten, Datenbanken)"),
                new DbScopeEnumProp(StandardScopesDb.Einstellungen, "Einstellungen", "Einstellungen und Grunddaten"),
                new DbScopeEnumProp(StandardScopesDb.Inventur, "Inventur", "Inventurlisten"),
                new DbScopeEnumProp(StandardScopesDb.Entwicklung, "Entwicklung", "Entwicklung (externe Plugins)"),
            };

            /// <summary>
            /// The constructor is private, so these ten entries are the only instances, and two
            /// lookups of the same scope return the same object.
            /// </summary>
            private DbScopeEnumProp(StandardScopesDb Scope, string DbName, string Display)
            {
                this.Scope = Scope;
                this.DbName = DbName;
                this.Display = Display;
            }

            public StandardScopesDb Scope { get; private set; }
            public string DbName { get; private set; }
            public string Display { get; private set; }

            /// <summary>
            /// All stored scopes in row order of TScope_Choice.
            /// </summary>
            public static IEnumerable<DbScopeEnumProp> GetAll()
            {
                // Returns the static array itself, typed only as an enumeration.
                return All;
            }

            /// <summary>
            /// Each entry is checked in turn. An enum value cast from an int that has no entry,
            /// such as 0 or 11, throws ArgumentOutOfRangeException carrying that value.
            /// </summary>
            public static DbScopeEnumProp Get(StandardScopesDb Scope)
            {
                foreach (DbScopeEnumProp p in All)
                {
                    if (p.Scope == Scope)
                        return p;
                }
                throw new ArgumentOutOfRangeException("Scope", Scope, "Unbekannter Anwendungsbereich");
            }

            public override string ToString()
            {
                // Formatting or concatenating an entry therefore shows the German display text,
                // not DbName.
                return Display;
            }
        }

        /// <summary>
        /// Name (as stored in TRight_FixedChoice), display text and, per scope, a description of
        /// a stored right.
        /// </summary>
        public sealed class DbRightEnumProp
        {
            /// <summary>
            /// Entries follow the RightDb ids 1 to 10. Each format string has exactly one {0}
            /// placeholder, which receives a scope's display text.
            /// </summary>
            private static readonly DbRightEnumProp[] All = new DbRightEnumProp[]
            {
                new DbRightEnumProp(RightDb.All, "All", "Alle Rechte", "Alle Rechte im Bereich {0}."),
                new DbRightEnumProp(RightDb.Read, "Read", "Lesen", "Daten im Bereich {0} ansehen, suchen und auflisten."),
                new DbRightEnumProp(RightDb.Write, "Write", "Bearbeiten", "Vorhandene Daten im Bereich {0} ändern."),
                new DbRightEnumProp(RightDb.Create, "Create", "Neu anlegen", "Neue Daten im Bereich {0} anlegen."),
                new DbRightEnumProp(RightDb.Delete, "Delete", "Löschen", "Daten im Bereich {0} löschen."),
                new DbRightEnumProp(RightDb.Execute, "Execute", "Ausführen", "Funktionen im Bereich {0} ausführen, öffnen und drucken."),
                new DbRightEnumProp(RightDb.Configure, "Configure", "Einstellen", "Voreinstellungen und Ansichten im Bereich {0} ändern."),
                new DbRightEnumProp(RightDb.Manage, "Manage", "Verwalten", "Den Bereich {0} verwalten (Grundeinstellungen, Reorganisation)."),
                new DbRightEnumProp(RightDb.Admin, "Admin", "Administrieren", "Den Bereich {0} administrieren."),
                new DbRightEnumProp(RightDb.Special, "Special", "Sonderrechte", "Besondere Rechte im Bereich {0}."),
            };

            /// <summary>
            /// Callers reach this only through the scope indexer, which fills in the placeholder.
            /// </summary>
            private readonly string DescriptionFormat;

            private DbRightEnumProp(RightDb Right, string DbName, string Display, string DescriptionFormat)
            {
                this.Right = Right;
                this.DbName = DbName;
                this.Display = Display;
                this.DescriptionFormat = DescriptionFormat;
            }

            public RightDb Right { get; private set; }
            public string DbName { get; private set; }
            public string Display { get; private set; }

            /// <summary>
            /// The description of this right in the given scope.
            /// </summary>
            public string this[StandardScopesDb Scope]
            {
                // For example, Get(RightDb.Delete)[StandardScopesDb.Finanzen] yields "Daten im
                // Bereich Finanzen (Kassenbuch, Zahlungsverkehr, Offene Posten) löschen.". An
                // unknown scope makes DbScopeEnumProp.Get throw before any formatting takes place.
                get { return String.Format(DescriptionFormat, DbScopeEnumProp.Get(Scope).Display); }
            }

            /// <summary>
            /// All stored rights in row order of TRight_FixedChoice.
            /// </summary>
            public static IEnumerable<DbRightEnumProp> GetAll()
            {
                return All;
            }

            /// <summary>
            /// This is the same linear search as the scope lookup. RightDb has no member with value
            /// 0, so default(RightDb) throws here.
            /// </summary>
            public static DbRightEnumProp Get(RightDb Right)
            {
                foreach (DbRightEnumProp p in All)
                {
                    if (p.Right == Right)
                        return p;
                }
                throw new ArgumentOutOfRangeException("Right", Right, "Unbekanntes Recht");
            }

            public override string ToString()
            {
                return Display;
            }
        }
    }
}
