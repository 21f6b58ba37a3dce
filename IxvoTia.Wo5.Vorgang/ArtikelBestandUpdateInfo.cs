/*
 * Turns the article lines of an order table into per-article stock booking entries and decides
 * whether any stock booking is still pending. CreateFromBestellung reads the usable rows, builds
 * one entry per row and sorts them by internal position. Each entry keeps its ordered quantity
 * fixed and a bookable quantity that starts equal to it. The bookable quantity can be edited,
 * reset or zeroed, and each real change raises PropertyChanged so bound views can update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.Vorgang {

    public class ArtikelBestandUpdateInfo : INotifyPropertyChanged {
        decimal _MengeBuchen;

        public static ArtikelBestandUpdateInfo[] CreateFromBestellung(DataTable DSBestellung) {
            // Only rows with both an article ID and a quantity become entries; if none qualify, an
            // empty array is returned rather than null.
            DataRow[] selectedRows=DSBestellung.Select("NOT(ArtikelID IS NULL) AND NOT(Anzahl IS NULL)");
            if (selectedRows.Length > 0) {
                List<ArtikelBestandUpdateInfo> ResultList=new List<ArtikelBestandUpdateInfo>();
                DataColumnParser.ColumnMappingDictionary ColumnMapping=DataColumnParser.GetMappingDictionary(DSBestellung);
                foreach (DataRow Row in selectedRows) {
                    ArtikelBestandUpdateInfo info=new ArtikelBestandUpdateInfo(
                        (int)Row[ColumnMapping["Artikel"]],
                        (decimal)(double)(Double)Row[ColumnMapping["Anzahl"]],
                        Row[ColumnMapping["Nummer"]].ToString(),
                        Row[ColumnMapping["Bezeichnung"]].ToString(),
                        Row[ColumnMapping["Position"]].ToString(),
                        Row[ColumnMapping["PositionIntern"]].ToString()
                        );
                    ResultList.Add(info);
                }
                // Orders by PositionIntern with ordinal comparison, so "10" sorts before "9"
                // because '1' precedes '9'.
                ResultList.Sort(Sort);
                return ResultList.ToArray();
            }
            return new ArtikelBestandUpdateInfo[0];
        }

        private static int Sort(ArtikelBestandUpdateInfo a, ArtikelBestandUpdateInfo b) {
            return String.CompareOrdinal(a.PositionIntern, b.PositionIntern);
        }

        public override string ToString() {
            // With position "3", number "A-100", description "Screw", bookable 2 and ordered 5,
            // this yields "3: A-100 Screw: 2/5".
            return String.Format(
                "{0}: {1} {2}: {3}/{4}",
                Position,
                ArtikelNummer,
                Bezeichnung,
                MengeBuchen,
                Menge
                );
        }

        public static void ResetAll(IEnumerable<ArtikelBestandUpdateInfo> ArtikelInfos) {
            foreach (ArtikelBestandUpdateInfo info in ArtikelInfos) {
                info.Reset();
            }
        }

        public static void SetZeroAll(IEnumerable<ArtikelBestandUpdateInfo> ArtikelInfos) {
            foreach (ArtikelBestandUpdateInfo info in ArtikelInfos) {
                info.SetZero();
            }
        }

        /// <summary>
        /// Returns true as soon as one entry still has a non-zero bookable quantity; an empty
        /// sequence yields false.
        /// </summary>
        public static bool NeedBestandUpdate(IEnumerable<ArtikelBestandUpdateInfo> ArtikelInfos) {
            foreach (ArtikelBestandUpdateInfo info in ArtikelInfos) {
                var val=info.MengeBuchen;
                if (val != 0 || !val.HasValue)
                    return true;
            }
            return false;
        }

        public ArtikelBestandUpdateInfo(int ArtikelID, decimal Menge, string ArtikelNummer, string Bezeichnung, string Position, string PositionIntern) {
            this.ArtikelID=ArtikelID;
            this.ArtikelNummer=ArtikelNummer;
            this.Bezeichnung=Bezeichnung;
            // The bookable quantity starts at the ordered quantity, which Reset later restores.
            this.MengeBuchen=this.Menge=Menge;
            this.Position=Position;
            this.PositionIntern=PositionIntern;
        }

        public int ArtikelID { get; private set; }

        public decimal Menge { get; private set; }

        public String ArtikelNummer { get; private set; }

        public String Bezeichnung { get; private set; }

        public String Position { get; private set; }

        public String PositionIntern { get; private set; }

        public decimal? MengeBuchen {
            get {
                return _MengeBuchen;
            }
            set {
                // A null value is stored as 0, and the event fires only when the stored number
                // actually changes: setting null while it holds 0, or 5 while it holds 5, raises
                // nothing.
                if ((value.HasValue && value.Value!=_MengeBuchen) ||
                    (!value.HasValue && _MengeBuchen!=0)) {
                    _MengeBuchen=value.HasValue ? value.Value : 0;
                    OnPropertyChanged(nameof(MengeBuchen));
                }
            }
        }

        public void Reset() {
            MengeBuchen=Menge;
        }

        public void SetZero() {
            MengeBuchen=0;
        }

        private void OnPropertyChanged(string PropertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
