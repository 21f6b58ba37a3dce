using System;
using System.Data;
using System.Diagnostics;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Security;

namespace IxvoTia.OfficeKit.Logon.NetworkSharing
{
    /// <summary>
    /// Hands data (a licence) from one computer to the other computers of the network through
    /// the user database (TNetzwerkverteilung): the sharing computer stores an offer, every other
    /// computer takes it over once and stores a receipt (State 1, NetzwerkverteilungID_Owner =
    /// the offer) under its own identity.
    /// </summary>
    internal static class NetworkSharingTools
    {
        private const int StateOffered = 0;
        private const int StateReceived = 1;

        private const string GetOffers = "SELECT NetzwerkverteilungID, IdentityCode, Typ, Daten FROM TNetzwerkverteilung WHERE State = @State ORDER BY ShareTimeStamp DESC, NetzwerkverteilungID DESC";
        private const string GetReceipts = "SELECT NetzwerkverteilungID_Owner FROM TNetzwerkverteilung WHERE State = @State AND IdentityCode = @ID";

        internal enum NetworkShareType
        {
            License,
        }

        internal delegate void ShareDataHandler(byte[] Data, NetworkShareType Type);

        /// <summary>
        /// Offers the data to the other computers.
        /// </summary>
        internal static void ShareWithNetwork(IDbAccessHelpers Db, byte[] ComputerIdentity, byte[] Data, string TempPath, NetworkShareType Type)
        {
            bool wasOpen = Db.Open();
            try
            {
                Db.InsertData("TNetzwerkverteilung",
                    new string[] { "IdentityCode", "ShareTimeStamp", "Typ", "State", "Daten" },
                    new object[] { ComputerIdentity, DateTime.Now, Type.ToString(), StateOffered, Data });
            }
            finally
            {
                Db.Close(wasOpen);
            }
        }

        /// <summary>
        /// Takes over the newest offer of another computer that this computer has not taken over
        /// yet: Handler gets its data, and the receipt is stored. False when there is none.
        /// </summary>
        internal static bool HandleShareWithNetworkData(IDbAccessHelpers Db, byte[] ComputerIdentity, ShareDataHandler Handler, string TempPath)
        {
            bool wasOpen = Db.Open();
            try
            {
                using (DataTable offers = Db.DbQueryTable(GetOffers, Db.CreateParameter(StateOffered, "State")))
                using (DataTable receipts = Db.DbQueryTable(GetReceipts, Db.CreateParameter(StateReceived, "State"), Db.CreateParameter(ComputerIdentity, "ID")))
                {
                    foreach (DataRow offer in offers.Rows)
                    {
                        if (CryptingHelpers.ByteArraysEqual(offer["IdentityCode"] as byte[], ComputerIdentity))
                            continue;

                        int offerId = Convert.ToInt32(offer["NetzwerkverteilungID"]);
                        bool received = false;
                        foreach (DataRow receipt in receipts.Rows)
                        {
                            if (!(receipt[0] is DBNull) && Convert.ToInt32(receipt[0]) == offerId)
                            {
                                received = true;
                                break;
                            }
                        }
                        if (received)
                            continue;

                        NetworkShareType type;
                        if (!Enum.TryParse(offer["Typ"] as string, out type))
                            continue;

                        Handler(offer["Daten"] as byte[], type);
                        Db.InsertData("TNetzwerkverteilung",
                            new string[] { "IdentityCode", "ShareTimeStamp", "Typ", "State", "NetzwerkverteilungID_Owner" },
                            new object[] { ComputerIdentity, DateTime.Now, type.ToString(), StateReceived, offerId });
                        return true;
                    }
                }
                return false;
            }
            catch (Exception x)
            {
                Trace.TraceWarning("Netzwerkverteilung: {0}: {1}", x.GetType().Name, x.Message);
                return false;
            }
            finally
            {
                Db.Close(wasOpen);
            }
        }
    }
}
