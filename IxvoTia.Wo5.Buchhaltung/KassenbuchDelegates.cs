using System;
using System.Data;

namespace IxvoTia.Wo5.Buchhaltung
{
    /// <summary>
    /// Fills the daily closing figures of one day of the cash book; false when the day cannot be
    /// evaluated (KassenbuchDiskret.GetValuesForKassenbericht).
    /// </summary>
    internal delegate bool GetTagesabschlussDataHandler(DateTime Datum, out TagesabschlussData Data);

    /// <summary>
    /// Saves the cash book's working data set before a report is locked or printed; false when
    /// saving failed (KassenbuchDiskret.SaveWorkingDataSet4Printing).
    /// </summary>
    internal delegate bool SaveWorkingDataSet4KassenberichtSperrungHandler();

    /// <summary>
    /// Returns the cash book entries of the day a TagesabschlussData describes, in book order.
    /// </summary>
    public delegate DataRow[] GetKassenBuchDetailRowsHandler();
}
