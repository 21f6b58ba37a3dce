using System.ComponentModel;
using SimmoTech.Utils;
using SimmoTech.Utils.Data;
using SimmoTech.Utils.Serialization;
using System.Data;
using System.Windows.Forms;
using System;
using System.IO;
using System.Runtime.Serialization;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Remoting;
using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
using System.Collections.Generic;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Collections.Specialized;

namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    public partial class ArtikelGridHelper : Component, ISupportInitialize, IMementoOwner, INeedOwnedSearchDefinitionExtender
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Lookup_MWSt = new IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.Lookup_MWSt_Definition = new IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup();
            this.searchTrigger_MWStLookup = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly();
            this.Lokup_Einheit = new IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.Lookup_Einheit_Definition = new IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup();
            this.searchTrigger_EinheitLookup = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly();
            this.searchTrigger_ArtikelNummer = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly();
            this.SearchDataSetDefinition_ArtikelFastDrop = new IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned();
            this.SearchDataSetDefinition_ArtikelFast = new IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned();
            this.searchTrigger_ArtikelBezeichnung = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional();
            this.searchTrigger_ArtikelFull = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command();
            this.DataBaseSearchArtikel = new IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.SearchDataSetDefinitionArtikelFull = new IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned();
            this.searchTrigger_ArtikelFull_Single = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command();
            this.searchTrigger_ArtikelFull_Combi = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command();
            this.SearchDataSetDefinition_ArtikelCombiFast = new IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned();
            this.searchTrigger_ArtikelPreis = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional();
            this.SearchDataSetDefinitionArtikelPreisFull = new IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned();
            this.DataBaseSearch_ArtikelPreis = new IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.searchTrigger_ArtikelPreisNetto = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional();
            this.searchTrigger_ArtikelPreisBrutto = new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional();
            ((System.ComponentModel.ISupportInitialize)(this.Lookup_MWSt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lokup_Einheit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearchArtikel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_ArtikelPreis)).BeginInit();

            // Lookup_MWSt
            this.Lookup_MWSt.SearchDataSetConfig_Full = this.Lookup_MWSt_Definition;
            this.Lookup_MWSt.Settings.SearchType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.Behavior.Lookup;
            this.Lookup_MWSt.Trigger.Add(this.searchTrigger_MWStLookup);

            // Lookup_MWSt_Definition
            this.Lookup_MWSt_Definition.DataSetKey = "MWSt";
            this.Lookup_MWSt_Definition.DisplayName = null;
            this.Lookup_MWSt_Definition.Sorting = new string[] {
        "TArtikelMWSt_FixedChoice.Wert, A"};
            // searchTrigger_MWStLookup
            this.searchTrigger_MWStLookup.DropDown_MaxWidth = 200;
            this.searchTrigger_MWStLookup.SearchColumn = "Wert";
            this.searchTrigger_MWStLookup.TriggerColumnName = "MWSt";
            // Lokup_Einheit
            this.Lokup_Einheit.SearchDataSetConfig_Full = this.Lookup_Einheit_Definition;
            this.Lokup_Einheit.Settings.SearchType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.Behavior.Lookup;
            this.Lokup_Einheit.Trigger.Add(this.searchTrigger_EinheitLookup);

            // Lookup_Einheit_Definition
            this.Lookup_Einheit_Definition.DataSetKey = "Einheit";
            this.Lookup_Einheit_Definition.DisplayName = null;
            this.Lookup_Einheit_Definition.Sorting = new string[] {
        "TArtikelEinheit_FixedChoice.Bezeichnung, A"};
            // searchTrigger_EinheitLookup
            this.searchTrigger_EinheitLookup.SearchColumn = "Einheit";
            this.searchTrigger_EinheitLookup.TriggerColumnName = "Einheit";
            // searchTrigger_ArtikelNummer
            this.searchTrigger_ArtikelNummer.FastSearch = this.SearchDataSetDefinition_ArtikelFastDrop;
            this.searchTrigger_ArtikelNummer.SearchColumn = "Nummer,MatchCode,EANCode";
            this.searchTrigger_ArtikelNummer.TriggerColumnName = "Artikel Nr";
            this.searchTrigger_ArtikelNummer.UseFullSearch = false;
            this.searchTrigger_ArtikelNummer.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.SearchResultDataAvailable_ArtikelDropDown);
            this.searchTrigger_ArtikelNummer.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.BeforeSearchCall_Artikel);
            this.searchTrigger_ArtikelNummer.RequestNewPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestNewPluginID_Artikel);

            // SearchDataSetDefinition_ArtikelFastDrop
            this.SearchDataSetDefinition_ArtikelFastDrop.DisplayName = null;
            this.SearchDataSetDefinition_ArtikelFastDrop.SearchSessionName = "ArtikelSearch_FastDrop";
            this.SearchDataSetDefinition_ArtikelFastDrop.Sorting = new string[] {
        "TArtikel.Nummer,asc"};
            // SearchDataSetDefinition_ArtikelFast
            this.SearchDataSetDefinition_ArtikelFast.DisplayName = null;
            this.SearchDataSetDefinition_ArtikelFast.SearchSessionName = "ArtikelSearch_Fast";
            this.SearchDataSetDefinition_ArtikelFast.Sorting = new string[] {
        "TArtikel.Nummer,asc"};
            // searchTrigger_ArtikelBezeichnung
            this.searchTrigger_ArtikelBezeichnung.FastSearch = this.SearchDataSetDefinition_ArtikelFastDrop;
            this.searchTrigger_ArtikelBezeichnung.SearchColumn = "Bezeichnung";
            this.searchTrigger_ArtikelBezeichnung.TriggerColumnName = "Bezeichnung";
            this.searchTrigger_ArtikelBezeichnung.UseFullSearch = false;
            this.searchTrigger_ArtikelBezeichnung.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.SearchResultDataAvailable_ArtikelDropDown);
            this.searchTrigger_ArtikelBezeichnung.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.BeforeSearchCall_Artikel);
            this.searchTrigger_ArtikelBezeichnung.RequestNewPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestNewPluginID_Artikel);
            // searchTrigger_ArtikelFull
            this.searchTrigger_ArtikelFull.FastSearch = this.SearchDataSetDefinition_ArtikelFast;
            this.searchTrigger_ArtikelFull.SearchColumn = "Nummer,Bezeichnung";
            this.searchTrigger_ArtikelFull.UseFullSearch = false;
            this.searchTrigger_ArtikelFull.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.SearchResultDataAvailable_Artikel);
            this.searchTrigger_ArtikelFull.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.BeforeSearchCall_Artikel);
            this.searchTrigger_ArtikelFull.RequestNewPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestNewPluginID_Artikel);
            this.searchTrigger_ArtikelFull.RequestEditPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestEditPluginID_Artikel);
            // DataBaseSearchArtikel
            this.DataBaseSearchArtikel.SearchDataSetConfig_Full = this.SearchDataSetDefinitionArtikelFull;
            this.DataBaseSearchArtikel.Settings.CombiSearchColumns = new string[] {
        "Nummer,MatchCode,EANCode",
        "MatchCode,Nummer,EANCode"};
            this.DataBaseSearchArtikel.Settings.DropDown_Description = "";
            this.DataBaseSearchArtikel.Settings.DropDown_NewButtonText = "";
            this.DataBaseSearchArtikel.Settings.ExtraSelectionControlType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.ExtraSelection.Radiogroup;
            this.DataBaseSearchArtikel.Settings.ExtraSelectionSettings.Selections = new string[] {
        "keine",
        "Preisgruppe 1",
        "Preisgruppe 2",
        "Preisgruppe 3",
        "Preisgruppe 4",
        "Preisgruppe 5"};
            this.DataBaseSearchArtikel.Settings.ExtraSelectionSettings.Title = "Preisübernahme aus";
            this.DataBaseSearchArtikel.Settings.HeaderText = "";
            this.DataBaseSearchArtikel.Settings.SearchType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.Behavior.Full;
            this.DataBaseSearchArtikel.Trigger.Add(this.searchTrigger_ArtikelFull);
            this.DataBaseSearchArtikel.Trigger.Add(this.searchTrigger_ArtikelFull_Single);
            this.DataBaseSearchArtikel.Trigger.Add(this.searchTrigger_ArtikelFull_Combi);
            this.DataBaseSearchArtikel.Trigger.Add(this.searchTrigger_ArtikelBezeichnung);
            this.DataBaseSearchArtikel.Trigger.Add(this.searchTrigger_ArtikelNummer);
            // SearchDataSetDefinitionArtikelFull
            this.SearchDataSetDefinitionArtikelFull.DisplayName = null;
            this.SearchDataSetDefinitionArtikelFull.SearchSessionName = "ArtikelSearch";
            this.SearchDataSetDefinitionArtikelFull.Sorting = null;
            // searchTrigger_ArtikelFull_Single
            this.searchTrigger_ArtikelFull_Single.FastSearch = this.SearchDataSetDefinition_ArtikelFast;
            this.searchTrigger_ArtikelFull_Single.SearchColumn = "Nummer,Bezeichnung";
            this.searchTrigger_ArtikelFull_Single.UseFullSearch = false;
            this.searchTrigger_ArtikelFull_Single.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.SearchResultDataAvailable_Artikel);
            this.searchTrigger_ArtikelFull_Single.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.BeforeSearchCall_Artikel);
            this.searchTrigger_ArtikelFull_Single.RequestNewPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestNewPluginID_Artikel);
            this.searchTrigger_ArtikelFull_Single.RequestEditPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestEditPluginID_Artikel);
            // searchTrigger_ArtikelFull_Combi
            this.searchTrigger_ArtikelFull_Combi.FastSearch = this.SearchDataSetDefinition_ArtikelCombiFast;
            this.searchTrigger_ArtikelFull_Combi.SearchColumn = "Nummer,Bezeichnung";
            this.searchTrigger_ArtikelFull_Combi.UseFullSearch = false;
            this.searchTrigger_ArtikelFull_Combi.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.SearchResultDataAvailable_Artikel);
            this.searchTrigger_ArtikelFull_Combi.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.BeforeSearchCall_Artikel);
            this.searchTrigger_ArtikelFull_Combi.RequestNewPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestNewPluginID_Artikel);
            this.searchTrigger_ArtikelFull_Combi.RequestEditPluginCreationID += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(this.RequestEditPluginID_Artikel);
            // SearchDataSetDefinition_ArtikelCombiFast
            this.SearchDataSetDefinition_ArtikelCombiFast.DisplayName = null;
            this.SearchDataSetDefinition_ArtikelCombiFast.SearchSessionName = "ArtikelSearch_CombiFast";
            this.SearchDataSetDefinition_ArtikelCombiFast.Sorting = new string[] {
        "TArtikel.Nummer,asc"};
            // searchTrigger_ArtikelPreis
            this.searchTrigger_ArtikelPreis.SearchColumn = "Preisgruppe";
            this.searchTrigger_ArtikelPreis.TriggerColumnName = "Preis";
            this.searchTrigger_ArtikelPreis.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_ArtikelPreis_SearchResultDataAvailable);
            this.searchTrigger_ArtikelPreis.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_ArtikelPreis_BeforeSearchCall);
            // SearchDataSetDefinitionArtikelPreisFull
            this.SearchDataSetDefinitionArtikelPreisFull.DisplayName = null;
            this.SearchDataSetDefinitionArtikelPreisFull.SearchSessionName = "ArtikelPreisSearch";
            this.SearchDataSetDefinitionArtikelPreisFull.Sorting = new string[] {
            "TArtikelPreisVK.ArtikelPreisGruppe_FixedChoiceID, ASC"};
            // DataBaseSearch_ArtikelPreis
            this.DataBaseSearch_ArtikelPreis.SearchDataSetConfig_Full = this.SearchDataSetDefinitionArtikelPreisFull;
            this.DataBaseSearch_ArtikelPreis.Settings.Description = "";
            this.DataBaseSearch_ArtikelPreis.Settings.DropDown_Description = "";
            this.DataBaseSearch_ArtikelPreis.Settings.SearchType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.Behavior.Lookup;
            this.DataBaseSearch_ArtikelPreis.Trigger.Add(this.searchTrigger_ArtikelPreis);
            this.DataBaseSearch_ArtikelPreis.Trigger.Add(this.searchTrigger_ArtikelPreisNetto);
            this.DataBaseSearch_ArtikelPreis.Trigger.Add(this.searchTrigger_ArtikelPreisBrutto);
            // searchTrigger_ArtikelPreisNetto
            this.searchTrigger_ArtikelPreisNetto.SearchColumn = "Netto";
            this.searchTrigger_ArtikelPreisNetto.TriggerColumnName = "Netto Preis";
            this.searchTrigger_ArtikelPreisNetto.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_ArtikelPreisNetto_SearchResultDataAvailable);
            this.searchTrigger_ArtikelPreisNetto.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_ArtikelPreis_BeforeSearchCall);
            // searchTrigger_ArtikelPreisBrutto
            this.searchTrigger_ArtikelPreisBrutto.SearchColumn = "Brutto";
            this.searchTrigger_ArtikelPreisBrutto.TriggerColumnName = "Brutto Preis";
            this.searchTrigger_ArtikelPreisBrutto.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_ArtikelPreisBrutto_SearchResultDataAvailable);
            this.searchTrigger_ArtikelPreisBrutto.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_ArtikelPreis_BeforeSearchCall);
            
            ((System.ComponentModel.ISupportInitialize)(this.Lookup_MWSt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lokup_Einheit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearchArtikel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_ArtikelPreis)).EndInit();
        }

        #region Cut operation

        [Serializable]
        private sealed class ClipboardRowData : ISerializable, IOwnedDataSerializableAndRecreatable
        {
            public bool Netto = true;
            public bool Einkauf;
            public DataTable SourceTable;
            private const int DefaultPreisgruppe = 1;
            public int Preisgruppe = DefaultPreisgruppe;
            private const int HasData = 0x01;
            private const int IsEK = 0x02;
            private const int IsNetto = 0x04;
            private const int HasPreisgruppe = 0x08;

            public ClipboardRowData()
            {
            }

            private BitVector32 GetContext()
            {
                return new BitVector32
                {
                    [HasData] = SourceTable != null && SourceTable.Select().Length > 0,
                    [IsEK] = Einkauf,
                    [IsNetto] = Netto,
                    [HasPreisgruppe] = Preisgruppe != DefaultPreisgruppe
                };
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                var c = GetContext();
                writer.WriteOptimized(c);
                if (c[HasData])
                {
                    writer.WriteOptimized(SourceTable.TableName);
                    AdoNetHelper.SerializeDataSet(SourceTable.DataSet, writer);
                }
                if (c[HasPreisgruppe])
                    writer.WriteOptimized(Preisgruppe);
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                var c = reader.ReadOptimizedBitVector32();
                Netto = c[IsNetto];
                Einkauf = c[IsEK];
                if (c[HasData])
                {
                    string s = reader.ReadOptimizedString();
                    var ds = AdoNetHelper.DeserializeDataSet(new FastSerializableDataSet(), reader);
                    SourceTable = ds.Tables[s];
                }

                if (c[HasPreisgruppe])
                    Preisgruppe = reader.ReadOptimizedInt32();
            }

            /// <summary>
            /// Constructor for deserialization.
            /// </summary>
            /// <param name="info">An object containing all the serialized data for the class.</param>
            /// <param name="context">An object containing any additional streaming context for this operation.</param>
            private ClipboardRowData(SerializationInfo info, StreamingContext context)
            {
                using (SerializationReader reader = new SerializationReader((byte[])info.GetValue("_", typeof(byte[]))))
                    DeserializeOwnedData(reader, context);
            }

            /// <summary>
            /// Gets information about that object for serialization.
            /// </summary>
            /// <param name="info">An object that holds all the data needed to serialize or deserialize the current System.Runtime.Serialization.ISerializable object.</param>
            /// <param name="context">Describes the source and destination of the serialized that is specified by <paramref name="info" />.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                using (SerializationWriter writer = new SerializationWriter())
                {
                    SerializeOwnedData(writer, context);
                    info.AddValue("_", writer.ToArray());
                }
            }
        }
        #endregion

        #region SearchGridConfigs
        private sealed partial class SearchGridConfigs : Memento, IOwnedDataSerializableAndRecreatable
        {
            #region Serialization
            private const int HasArtikelSearch = 0x1;
            private const int HasArtikelSearch_ExtraView = 0x2;
            private const int HasEinzelArtikelSearch = 0x4;
            private const int HasEinzelArtikelSearch_ExtraView = 0x8;
            private const int HasKombiArtikelSearch = 0x10;
            private const int HasKombiArtikelSearch_ExtraView = 0x20;
            private const int HasEinheitSearch = 0x40;
            private const int HasArtikelDropDownSearch = 0x80;
            private const int HasFreitextDropDownSearch = 0x100;
            private const int HasMWStSearch = 0x200;
            private const int HasPreisSearch = 0x400;
            private const int DoKombiArtikelSearch_InitWithFullSet = 0x800;
            private const int DoEinzelArtikelSearch_InitWithFullSet = 0x1000;
            private const int DoArtikelSearch_InitWithFullSet = 0x2000;
            private const int HasArtikel_SearchColumn = 0x4000;
            private const int HasEinzelArtikel_SearchColumn = 0x8000;
            private const int HasKombiArtikel_SearchColumn = 0x10000;

            internal byte[] ArtikelSearch;
            internal byte[] ArtikelSearch_ExtraView;
            internal bool ArtikelSearch_InitWithFullSet;
            internal string ArtikelSearch_SearchColumn;
            internal byte[] EinzelArtikelSearch;
            internal byte[] EinzelArtikelSearch_ExtraView;
            internal bool EinzelArtikelSearch_InitWithFullSet;
            internal string EinzelArtikelSearch_SearchColumn;
            internal byte[] KombiArtikelSearch;
            internal byte[] KombiArtikelSearch_ExtraView;
            internal bool KombiArtikelSearch_InitWithFullSet;
            internal string KombiArtikelSearch_SearchColumn;
            internal byte[] EinheitSearch;
            internal byte[] ArtikelDropDownSearch;
            internal byte[] FreitextDropDownSearch;
            internal byte[] MWStSearch;
            internal byte[] PreisSearch;

            public SearchGridConfigs() { }

            private BitVector32 GetSerializationContext(object context)
            {
                return new BitVector32
                {
                    [HasArtikelSearch] = ArtikelSearch != null && ArtikelSearch.Length > 0,
                    [HasArtikelSearch_ExtraView] = ArtikelSearch_ExtraView != null && ArtikelSearch_ExtraView.Length > 0,
                    [HasEinzelArtikelSearch] = EinzelArtikelSearch != null && EinzelArtikelSearch.Length > 0,
                    [HasEinzelArtikelSearch_ExtraView] = EinzelArtikelSearch_ExtraView != null && EinzelArtikelSearch_ExtraView.Length > 0,
                    [HasKombiArtikelSearch] = KombiArtikelSearch != null && KombiArtikelSearch.Length > 0,
                    [HasKombiArtikelSearch_ExtraView] = KombiArtikelSearch_ExtraView != null && KombiArtikelSearch_ExtraView.Length > 0,
                    [HasEinheitSearch] = EinheitSearch != null && EinheitSearch.Length > 0,
                    [HasArtikelDropDownSearch] = ArtikelDropDownSearch != null && ArtikelDropDownSearch.Length > 0,
                    [HasFreitextDropDownSearch] = FreitextDropDownSearch != null && FreitextDropDownSearch.Length > 0,
                    [HasMWStSearch] = MWStSearch != null && MWStSearch.Length > 0,
                    [HasPreisSearch] = PreisSearch != null && PreisSearch.Length > 0,
                    [DoArtikelSearch_InitWithFullSet] = ArtikelSearch_InitWithFullSet,
                    [DoEinzelArtikelSearch_InitWithFullSet] = EinzelArtikelSearch_InitWithFullSet,
                    [DoKombiArtikelSearch_InitWithFullSet] = KombiArtikelSearch_InitWithFullSet,
                    [HasArtikel_SearchColumn] = !string.IsNullOrEmpty(ArtikelSearch_SearchColumn),
                    [HasEinzelArtikel_SearchColumn] = !string.IsNullOrEmpty(EinzelArtikelSearch_SearchColumn),
                    [HasKombiArtikel_SearchColumn] = !string.IsNullOrEmpty(KombiArtikelSearch_SearchColumn),
                };
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                var c = GetSerializationContext(context);
                writer.WriteOptimized(c);
                if (c[HasArtikelSearch])
                    ((BinaryWriter)writer).Write(ArtikelSearch);
                if (c[HasArtikelSearch_ExtraView])
                    ((BinaryWriter)writer).Write(ArtikelSearch_ExtraView);
                if (c[HasEinzelArtikelSearch])
                    ((BinaryWriter)writer).Write(EinzelArtikelSearch);
                if (c[HasEinzelArtikelSearch_ExtraView])
                    ((BinaryWriter)writer).Write(EinzelArtikelSearch_ExtraView);
                if (c[HasKombiArtikelSearch])
                    ((BinaryWriter)writer).Write(KombiArtikelSearch);
                if (c[HasKombiArtikelSearch_ExtraView])
                    ((BinaryWriter)writer).Write(KombiArtikelSearch_ExtraView);
                if (c[HasEinheitSearch])
                    ((BinaryWriter)writer).Write(EinheitSearch);
                if (c[HasArtikelDropDownSearch])
                    ((BinaryWriter)writer).Write(ArtikelDropDownSearch);
                if (c[HasFreitextDropDownSearch])
                    ((BinaryWriter)writer).Write(FreitextDropDownSearch);
                if (c[HasMWStSearch])
                    ((BinaryWriter)writer).Write(MWStSearch);
                if (c[HasPreisSearch])
                    ((BinaryWriter)writer).Write(PreisSearch);
                if (c[HasArtikel_SearchColumn])
                    writer.WriteOptimized(ArtikelSearch_SearchColumn);
                if (c[HasEinzelArtikel_SearchColumn])
                    writer.WriteOptimized(EinzelArtikelSearch_SearchColumn);
                if (c[HasKombiArtikel_SearchColumn])
                    writer.WriteOptimized(KombiArtikelSearch_SearchColumn);

            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                var c = reader.ReadOptimizedBitVector32();
                if (c[HasArtikelSearch])
                    ArtikelSearch = reader.ReadByteArray();
                if (c[HasArtikelSearch_ExtraView])
                    ArtikelSearch_ExtraView = reader.ReadByteArray();
                if (c[HasEinzelArtikelSearch])
                    EinzelArtikelSearch = reader.ReadByteArray();
                if (c[HasEinzelArtikelSearch_ExtraView])
                    EinzelArtikelSearch_ExtraView = reader.ReadByteArray();
                if (c[HasKombiArtikelSearch])
                    KombiArtikelSearch = reader.ReadByteArray();
                if (c[HasKombiArtikelSearch_ExtraView])
                    KombiArtikelSearch_ExtraView = reader.ReadByteArray();
                if (c[HasEinheitSearch])
                    EinheitSearch = reader.ReadByteArray();
                if (c[HasArtikelDropDownSearch])
                    ArtikelDropDownSearch = reader.ReadByteArray();
                if (c[HasFreitextDropDownSearch])
                    FreitextDropDownSearch = reader.ReadByteArray();
                if (c[HasMWStSearch])
                    MWStSearch = reader.ReadByteArray();
                if (c[HasPreisSearch])
                    PreisSearch = reader.ReadByteArray();
                ArtikelSearch_InitWithFullSet = c[DoArtikelSearch_InitWithFullSet];
                EinzelArtikelSearch_InitWithFullSet = c[DoEinzelArtikelSearch_InitWithFullSet];
                KombiArtikelSearch_InitWithFullSet = c[DoKombiArtikelSearch_InitWithFullSet];
                if (c[HasArtikel_SearchColumn])
                    ArtikelSearch_SearchColumn = reader.ReadOptimizedString();
                if (c[HasEinzelArtikel_SearchColumn])
                    EinzelArtikelSearch_SearchColumn = reader.ReadOptimizedString();
                if (c[HasKombiArtikel_SearchColumn])
                    KombiArtikelSearch_SearchColumn = reader.ReadOptimizedString();
            }
            #endregion

            #region IExposedMementoData members

            public override Type MementoOwnerType
            {
                get { return typeof(ArtikelGridHelper); }
            }

            public override IEnumerable<Accessor> GetInternalData()
            {
                return Accessors;
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                yield break;
            }

            private byte[] PackagedArtikelSearch()
            {
                return ArtikelSearch;
            }

            private void SetPackagedArtikelSearch(byte[] data)
            {
                ArtikelSearch = data;
            }

            private byte[] PackagedArtikelSearch_ExtraView()
            {
                return ArtikelSearch_ExtraView;
            }

            private void SetPackagedArtikelSearch_ExtraView(byte[] data)
            {
                ArtikelSearch_ExtraView = data;
            }

            private byte[] PackagedEinzelArtikelSearch()
            {
                return EinzelArtikelSearch;
            }

            private void SetPackagedEinzelArtikelSearch(byte[] data)
            {
                EinzelArtikelSearch = data;
            }

            private byte[] PackagedEinzelArtikelSearch_ExtraView()
            {
                return EinzelArtikelSearch_ExtraView;
            }

            private void SetPackagedEinzelArtikelSearch_ExtraView(byte[] data)
            {
                EinzelArtikelSearch_ExtraView = data;
            }

            private byte[] PackagedKombiArtikelSearch()
            {
                return KombiArtikelSearch;
            }

            private void SetPackagedKombiArtikelSearch(byte[] data)
            {
                KombiArtikelSearch = data;
            }

            private byte[] PackagedKombiArtikelSearch_ExtraView()
            {
                return KombiArtikelSearch_ExtraView;
            }

            private void SetPackagedKombiArtikelSearch_ExtraView(byte[] data)
            {
                KombiArtikelSearch_ExtraView = data;
            }

            private byte[] PackagedEinheitSearch()
            {
                return EinheitSearch;
            }

            private void SetPackagedEinheitSearch(byte[] data)
            {
                EinheitSearch = data;
            }

            private byte[] PackagedArtikelDropDownSearch()
            {
                return ArtikelDropDownSearch;
            }

            private void SetPackagedArtikelDropDownSearch(byte[] data)
            {
                ArtikelDropDownSearch = data;
            }

            private byte[] PackagedFreitextDropDownSearch()
            {
                return FreitextDropDownSearch;
            }

            private void SetPackagedFreitextDropDownSearch(byte[] data)
            {
                FreitextDropDownSearch = data;
            }

            private byte[] PackagedMWStSearch()
            {
                return MWStSearch;
            }

            private void SetPackagedMWStSearch(byte[] data)
            {
                MWStSearch = data;
            }

            private byte[] PackagedPreisSearch()
            {
                return PreisSearch;
            }

            private void SetPackagedPreisSearch(byte[] data)
            {
                PreisSearch = data;
            }
            #endregion
        }
        #endregion
    }
}
