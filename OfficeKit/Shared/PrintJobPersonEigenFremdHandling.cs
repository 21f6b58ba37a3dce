/*
 * Finds the own-person (Eigen) and foreign-person (Fremd) supplementary tables that are related to
 * the first table of a DataSet. It loads their rows from the database on demand and hands them to
 * a print job as system variables under "Dokument.Eigendaten" and "Dokument.Fremddaten". The
 * constructor must run first, because it sets the tables and key columns that every instance
 * method reads. Database access goes through three lazily created static sessions that all
 * instances share. Static helpers build the same variables as dictionaries. They also create a
 * PersonEigenHistorie record for a person in one transaction and link it from that person's
 * TPerson row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Framework.Shared.Helpers;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Shared;
using SettingsDictionaryContainer = IxvoTia.OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer;

namespace IxvoTia.OfficeKit.Shared
{
	/// <summary>
	/// An instance holds the Eigen and Fremd tables found in one DataSet, their key columns in the
	/// first table, and a per-instance cache of the own-person id. Any of these stays null when no
	/// matching relation exists.
	/// </summary>
	public sealed class PrintJobPersonEigenFremdHandling
	{
		public const string cPersonEigenHistorieID = "PersonEigenHistorieID";
		public const string tTPersonEigenHistorie = "TPersonEigenHistorie";
		public const string cPersonID = "PersonID";
		public const string tTPerson = "TPerson";
		public const string cTouchDate = "TouchDate";

		DataColumn _PersonEigenKeyColumn;
		DataTable _PersonEigen;
		DataColumn _PersonFremdKeyColumn;
		DataTable _PersonFremd;

		/// <summary>
		/// Created on first use by the matching properties and then kept for the rest of the
		/// process, so every instance queries through the same session objects.
		/// </summary>
		static DbManager.ISession _PersonFremdSession;
		static DbManager.ISession _PersonEigenSession;
		static DbManager.ISession _PersonEigenHistorieSession;

		/// <summary>
		/// The relation search in the constructor compares table names against these two names.
		/// </summary>
		static string EigenTableName = new TPersonEigenZusaetze().Name;
		static string FremdTableName = new TPersonFremdZusaetze().Name;
        
        public PrintJobPersonEigenFremdHandling(DataSet Set) : this(Set, false) { ;}

        /// <summary>
        /// Parent relations of the first table are searched first, where the key column is the
        /// first table's child column. Only a side that is not found there is looked up among the
        /// child relations, where the key is the first table's parent column. When several
        /// relations match, the last one wins. Only relations found among the child relations are
        /// queued for replacement.
        /// </summary>
        public PrintJobPersonEigenFremdHandling(DataSet Set, bool ReplaceRelations)
        {
		    // The state is captured before any relation work, so that changes raised during
		    // construction can be accepted at the end without hiding edits the caller already had.
		    bool HasChanges = Set.HasChanges();
            Stack<DataRelation> Stak = new Stack<DataRelation>();
			bool hasFremd = false;
			bool hasEigen = false;
			foreach(DataRelation DR in Set.Tables[0].ParentRelations)
			{
				if (DR.ParentTable.TableName.Equals(EigenTableName))
				{
					hasEigen = true;
					_PersonEigenKeyColumn = DR.ChildColumns[0];
					_PersonEigen = DR.ParentTable;
				}
				else if (DR.ParentTable.TableName.Equals(FremdTableName))
				{
					hasFremd = true;
					_PersonFremdKeyColumn = DR.ChildColumns[0];
					_PersonFremd = DR.ParentTable;
				}
			}
			// Neither table hangs above the first table, so both are looked up among its child
			// relations.
			if (!hasEigen && !hasFremd)
			{
				foreach(DataRelation DR in Set.Tables[0].ChildRelations)
				{
					if (DR.ChildTable.TableName.Equals(EigenTableName))
					{
                        Stak.Push(DR);

						_PersonEigenKeyColumn = DR.ParentColumns[0];
						_PersonEigen = DR.ChildTable;
					}
					else if (DR.ChildTable.TableName.Equals(FremdTableName))
					{
                        Stak.Push(DR);

						_PersonFremdKeyColumn = DR.ParentColumns[0];
						_PersonFremd = DR.ChildTable;
					}
				}
			}
			else if (!hasEigen)
			{
				foreach(DataRelation DR in Set.Tables[0].ChildRelations)
				{
					if (DR.ChildTable.TableName.Equals(EigenTableName))
					{
						Stak.Push(DR);

						_PersonEigenKeyColumn = DR.ParentColumns[0];
						_PersonEigen = DR.ChildTable;
					}
				}

			}
			else if (!hasFremd)
			{
				foreach(DataRelation DR in Set.Tables[0].ChildRelations)
				{
					if (DR.ChildTable.TableName.Equals(FremdTableName))
					{
						Stak.Push(DR);

						_PersonFremdKeyColumn = DR.ParentColumns[0];
						_PersonFremd = DR.ChildTable;
					}
				}

			}

			// Each queued relation is re-added under the same name with parent and child columns
			// swapped and createConstraints false. The Eigen or Fremd table becomes the parent,
			// and no new foreign key constraint is created.
			if (ReplaceRelations)
              while (Stak.Count > 0)
                        {
                            DataRelation d = Stak.Pop();
                            // removing a relation leaves its foreign key on the child table
                            ForeignKeyConstraint fk = d.ChildKeyConstraint;
                            Set.Relations.Remove(d);
                            if (fk != null)
                                d.ChildTable.Constraints.Remove(fk);
                            Set.Relations.Add(new DataRelation(d.RelationName,d.ChildColumns, d.ParentColumns, false));
                        }

            // Accepting only applies when the set was clean on entry, so pre-existing pending
            // edits are never committed here.
            if (!HasChanges && Set.HasChanges())
                Set.AcceptChanges();
        }

        public DataTable PersonEigen
        {
            get {return _PersonEigen; }
        }

        public DataTable PersonFremd
        {
            get {return _PersonFremd; }
        }
     
        /// <summary>
        /// A side with no table found by the constructor is skipped. When a history id is given,
        /// the own data comes from that history record instead of the person's current record.
        /// </summary>
        public void AddToPrintJob(PrintJob PJ, SettingsDictionaryContainer GlobalSettings, int? PersonEigenHistorieID = null)
        {
            if (PersonEigen != null)
            {
                PrintJobHelpers.AddSystemVars(PJ, "Dokument.Eigendaten", GetPersonEigenRow(PersonEigenHistorieID), GlobalSettings);
            }

            if (PersonFremd != null)
            {
                PrintJobHelpers.AddSystemVars(PJ, "Dokument.Fremddaten", GetPersonFremdRow(), GlobalSettings);
            }
        }

        /// <summary>
        /// A session is created on the first read. The DbManager plugin for the selected database
        /// is loaded, and the session URI points to the named on-demand definition in the shared
        /// assembly storage folder. The two properties below follow the same pattern with their own
        /// definitions.
        /// </summary>
        static DbManager.ISession PersonFremdSession
        {
            get {
                    
                    if (_PersonFremdSession == null)
                    {
                        DbManager Db = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", PrincipalAccess.SelectedDataBase) as DbManager;
                        _PersonFremdSession = DbManager.CreateSession(Db,OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.URI, System.IO.Path.Combine(OfficeKitHelpers.GetSharedAssemblyStorageFolder(),"KIT.PersonFremd.OnDemand")), null);
                    }
                    return _PersonFremdSession;
                }
        }


        static DbManager.ISession PersonEigenSession
        {
            get {
                    
                    if (_PersonEigenSession == null)
                    {
                        DbManager Db = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", PrincipalAccess.SelectedDataBase) as DbManager;
                        _PersonEigenSession = DbManager.CreateSession(Db, OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.URI, System.IO.Path.Combine(OfficeKitHelpers.GetSharedAssemblyStorageFolder(), "KIT.PersonEigen.OnDemand")), null);
                    }
                    return _PersonEigenSession;
                }
        }

        static DbManager.ISession PersonEigenHistorieSession
        {
            get
            {

                if (_PersonEigenHistorieSession == null)
                {
                    DbManager Db = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", PrincipalAccess.SelectedDataBase) as DbManager;
                    _PersonEigenHistorieSession = DbManager.CreateSession(Db, OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.URI, System.IO.Path.Combine(OfficeKitHelpers.GetSharedAssemblyStorageFolder(), "KIT.PersonEigenHistorie.OnDemand")), null);
                }
                return _PersonEigenHistorieSession;
            }
        }

        static DataSet GetPersonFremdDataSetOnDemand(int FremdID)
        {
            return PersonFremdSession.GetDataSet(new EQUAL<int>(
                new FULLYQUALIFIEDFIELD<int>("[TPersonFremdZusaetze].[PersonID]"), 
                new LITERAL<int>(FremdID)
                ));
        }

        /// <summary>
        /// Returns the Fremd row for the person id held in the first row of the DataSet's first
        /// table. When the database has no such row, a new detached row is returned: NewRow is not
        /// added, so the table stays empty and the next call queries again. LandLang is refreshed
        /// on every return path.
        /// </summary>
        public DataRow GetPersonFremdRow()
        {
            // The database is only read while the table is empty; a row already present is reused
            // as it is, unless it is another person's (the recipient before a change, which a
            // background refresh of the stored record brings back).
            if (PersonFremd.Rows.Count > 0 && !object.Equals(PersonFremd.Rows[0][cPersonID], GetPersonID_Fremd()))
                PersonFremd.Clear();
            if (PersonFremd.Rows.Count == 0)
            {
                int key = GetPersonID_Fremd();
                DataSet Set = PersonFremdSession.GetDataSet(new EQUAL<int>(
                    new FULLYQUALIFIEDFIELD<int>("[TPersonFremdZusaetze].[PersonID]"), 
                    new LITERAL<int>(key)
                ));
                DataTable SrcTableFremd = Set.Tables[0];
                if (SrcTableFremd.Rows.Count > 0)
                {
                    // ImportRow copies the first result row into PersonFremd together with its
                    // values and row state. Any further result rows are ignored.
                    PersonFremd.ImportRow(Set.Tables[0].Rows[0]);
                }
                if (PersonFremd.Rows.Count == 0)
                {
                    DataRow dr = PersonFremd.NewRow();
                    RefreshLandLangIfNeeded(dr);
                    return dr;// return empty row
                }
                RefreshLandLangIfNeeded(PersonFremd.Rows[0]);
                return PersonFremd.Rows[0];
            }
            else
            {
                RefreshLandLangIfNeeded(PersonFremd.Rows[0]);
                return PersonFremd.Rows[0];
            }
        }

        /// <summary>
        /// Touches only rows whose table has both Land and LandLang. For any Land other than DE,
        /// compared case-insensitively, LandLang is overwritten with the lookup table's Bezeichnung
        /// for that Kuerzel. An empty Land also triggers the lookup. When the lookup returns no
        /// row, LandLang keeps its current value.
        /// </summary>
        public void RefreshLandLangIfNeeded(DataRow dr)
        {
            if (dr.Table.Columns.Contains("Land") && dr.Table.Columns.Contains("LandLang"))// not in regular Fremd set!
            {
                string land = dr["Land"].ToString();

                if (String.Compare(land,"DE",true) != 0)
                {
                    string landlang = dr["LandLang"].ToString();
                    // valid country key? ("LandLang" is for process of information only here and has not to be correct when "land" is specified!)
                    string CountrySel = String.Format("SELECT TPersonLand_LookUp.Bezeichnung, TPersonLand_LookUp.Kuerzel FROM TPersonLand_LookUp WHERE (TPersonLand_LookUp.Kuerzel)= '{0}'", land.Replace("'", "''"));

                    DataTable LandTable = new DataTable("dtLand");
                    using (IDbAccessHelpers IHL = DbManager.CreateMainDbAccess("PJ_EFH"))
                    {
                        IHL.FillTable(LandTable, CountrySel);
                        if (LandTable != null && LandTable.Rows.Count > 0)
                        {
                            dr["LandLang"] = LandTable.Rows[0]["Bezeichnung"];
                        }
                    }
                }
            }
        
        }



        /// <summary>
        /// The key column belongs to the DataSet's first table, so this reads that table's first
        /// row. DBNull gives 0, and the query then runs for PersonID 0. An empty table throws on
        /// Rows[0], and a value that is not an int throws on the unboxing cast.
        /// </summary>
        int GetPersonID_Fremd()
        {
            object personId = _PersonFremdKeyColumn.Table.Rows[0][_PersonFremdKeyColumn];
            if (personId != null && !(personId is DBNull))
            { 
                return (int)(personId) ; 
            }
            return 0;
        }

        static DataSet GetPersonEigenDataSetOnDemand(int EigenID)
        {
            return PersonEigenSession.GetDataSet(new EQUAL<int>(
                new FULLYQUALIFIEDFIELD<int>("[TPersonEigenZusaetze].[PersonID]"), 
                new LITERAL<int>(EigenID)
                ));
        }

        static DataSet GetPersonEigenHistorieDataSetOnDemand(int EigenHistorieID)
        {
            return PersonEigenHistorieSession.GetDataSet(new EQUAL<int>(
                new FULLYQUALIFIEDFIELD<int>("[TPersonEigenHistorie].[PersonEigenHistorieID]"),
                new LITERAL<int>(EigenHistorieID)
                ));
        }

        /// <summary>
        /// Records whether the row currently in PersonEigen came from a history record. Switching
        /// between history and current data in GetPersonEigenRow then forces a reload.
        /// </summary>
        bool PersonEigenHistorieIDApplied = false;
        DataRow GetPersonEigenRow(int? PersonEigenHistorieID)
        {
            // A reload happens when the table is empty, or when the requested kind of data
            // (history id given or not) differs from the kind that was last loaded successfully.
            if (PersonEigen.Rows.Count == 0 || (PersonEigenHistorieID.HasValue && !PersonEigenHistorieIDApplied) || (!PersonEigenHistorieID.HasValue && PersonEigenHistorieIDApplied))
            {
                int key;
                DataSet Set;

                if (!PersonEigenHistorieID.HasValue)
                {
                    key = GetPersonID_Eigen();
                    Set = GetPersonEigenDataSetOnDemand(key);
                }
                else
                {
                    Set = GetPersonEigenHistorieDataSetOnDemand(PersonEigenHistorieID.Value);
                }
                DataTable SrcTableEigen = Set.Tables[0];
                // Clearing first keeps the table to at most one row. The flag changes only when a
                // row was actually found.
                PersonEigen.Rows.Clear();
                if (SrcTableEigen.Rows.Count > 0)
                {
                    PersonEigen.ImportRow(Set.Tables[0].Rows[0]);
                    PersonEigenHistorieIDApplied = PersonEigenHistorieID.HasValue;
                }
                if (PersonEigen.Rows.Count == 0)
                {
                    // When there is no data, a message box is shown and a blank row is added to
                    // the table. Later calls therefore reuse that blank row and do not query again
                    // unless the history/current choice changes.
                    System.Windows.Forms.MessageBox.Show("Keine Eigenpersonen Daten gefunden!");
                    PersonEigen.Rows.Add(PersonEigen.NewRow());
                    return PersonEigen.Rows[0];// return empty row
                }
                return PersonEigen.Rows[0];
            }
            else
            {
                    return PersonEigen.Rows[0];
            }
        }

        /// <summary>
        /// Per-instance cache of the own-person id, read from the global IdEigenperson setting on
        /// the first call.
        /// </summary>
        int? _EigenID;
        int GetPersonID_Eigen()
        {
            if (!_EigenID.HasValue)
            {
                _EigenID = (int?)SettingsManager.GetSetting(SettingsManager.GlobalSetting.IdEigenperson);
            }
            // A missing setting or the value -1 falls back to the first person found with
            // PersonTyp_FixedChoiceID 7. The result is cached per instance; when no such person
            // exists -1 stays, and GetPersonEigenRow finds no data for it.
            if (!_EigenID.HasValue || _EigenID == -1)
            {
                DbManager Db = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", PrincipalAccess.SelectedDataBase) as DbManager;

                DataSet Set = GetFirstPersonEigenOnDemand(Db);
                _EigenID = Set.Tables[0].Rows.Count > 0 ? Set.Tables[0].Rows[0][cPersonID] as Int32? : -1;

            }
            return _EigenID.Value;
        }

        /// <summary>
        /// Uses a short-lived top session, disposed after the query, on the PersonEigen on-demand
        /// definition. The trailing argument 1 limits the result to at most one person with
        /// PersonTyp_FixedChoiceID 7.
        /// </summary>
        public static DataSet GetFirstPersonEigenOnDemand(DbManager DBM)
        {
            using (DbManager.ITopSession DBS = DbManager.CreateTopSession(DBM, OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.URI, System.IO.Path.Combine(OfficeKitHelpers.GetSharedAssemblyStorageFolder(), "KIT.PersonEigen.OnDemand")), null))
            {
                return DBS.GetDataSet(new EQUAL<int>(
                    new FULLYQUALIFIEDFIELD<int>(new TPerson().Name, "PersonTyp_FixedChoiceID"), 
                    new LITERAL<int>(7)
                    ), 1);
            }
        }

        /// <summary>
        /// Static counterpart of the Eigen part of AddToPrintJob: the variables go into a fresh
        /// dictionary instead of a print job. Returns null when the person has no Eigen record or
        /// when AddSystemVarsImpl returns false.
        /// </summary>
        public static Dictionary<string, object> GetEigenDatenDic(int EigenID, SettingsDictionaryContainer GlobalSettings)
        {
            DataSet set = GetPersonEigenDataSetOnDemand(EigenID);
            if (set != null && set.Tables.Count > 0 && set.Tables[0].Rows.Count > 0)
            {
                DataRow SrcRowEigen = set.Tables[0].Rows[0];
                Dictionary<string, object> values = new Dictionary<string, object>();
                if (PrintJobHelpers.AddSystemVarsImpl(values, "Dokument.Eigendaten", SrcRowEigen, GlobalSettings))
                {
                    return values;
                }
            }
            return null;
        }

        /// <summary>
        /// Same as GetEigenDatenDic, but the row is selected by PersonEigenHistorieID from the
        /// history definition.
        /// </summary>
        public static Dictionary<string, object> GetEigenHistorieDatenDic(int EigenHistorieID, SettingsDictionaryContainer GlobalSettings)
        {
            DataSet set = GetPersonEigenHistorieDataSetOnDemand(EigenHistorieID);
            if (set != null && set.Tables.Count > 0 && set.Tables[0].Rows.Count > 0)
            {
                DataRow SrcRowEigen = set.Tables[0].Rows[0];
                Dictionary<string, object> values = new Dictionary<string, object>();
                if (PrintJobHelpers.AddSystemVarsImpl(values, "Dokument.Eigendaten", SrcRowEigen, GlobalSettings))
                {
                    return values;
                }
            }
            return null;
        }

        /// <summary>
        /// A history id takes precedence over EigenID. The result is stored under
        /// Dokument.Eigendaten in ExtraSettings even when it is null.
        /// </summary>
        public static void AddEigenDatenDic2PrintJob(int EigenID, int? EigenHistorieID, PrintJob PJ, SettingsDictionaryContainer GlobalSettings)
        {
            Dictionary<string, object> values;
            if (EigenHistorieID.HasValue)
            {
                values = GetEigenHistorieDatenDic(EigenHistorieID.Value, GlobalSettings);
            }
            else
            {
                values = GetEigenDatenDic(EigenID, GlobalSettings);
            }
            PJ.ExtraSettings["Dokument.Eigendaten"] = values;
        }

        /// <summary>
        /// Writes the Fremd variables into PJ through AddSystemVars. Returns null when no row is
        /// found for FremdID or when AddSystemVars returns false.
        /// </summary>
        public static Dictionary<string, object> GetFremdDatenDic(PrintJob PJ, int FremdID, SettingsDictionaryContainer GlobalSettings)
        {
            DataSet set = GetPersonFremdDataSetOnDemand(FremdID);
            if (set != null && set.Tables.Count > 0 && set.Tables[0].Rows.Count > 0)
            {
                DataRow SrcRowFremd = set.Tables[0].Rows[0];
                Dictionary<string, object> values = new Dictionary<string, object>();
                if (PrintJobHelpers.AddSystemVars(PJ, "Dokument.Fremddaten", SrcRowFremd, GlobalSettings))
                {
                    return values;
                }
            }
            return null;
        }

       /// <summary>
       /// Returns the PersonEigenHistorieID of the person's current Eigen record when it already
       /// holds an int. Otherwise the current record is copied into a new history row. In one
       /// transaction, that row is inserted and its new id is written to the person's TPerson row.
       /// The result is null when the person has no Eigen record or when any step fails.
       /// </summary>
       public static int? GetPersistedPersonIDForCurrent(int PersonID)
       {
           DataSet set = GetPersonEigenDataSetOnDemand(PersonID);
           object currentHistorieID = set.Tables[0].Rows.Count > 0 ? set.Tables[0].Rows[0][cPersonEigenHistorieID] : null;
           if(currentHistorieID is int)
           { return new Nullable<int>((int)currentHistorieID); } 

           // The condition is the constant false literal, so the table comes back with the history
           // columns but no rows. It serves only as the target for the new row.
           DataSet DSNew = PersonEigenHistorieSession.GetDataSet(CONST_LITERAL.FALSE_BOOL);
           DataTable SrcTablePersonDetail = set.Tables[0];
           if(SrcTablePersonDetail.Rows.Count>0)
           {
               object[] values = SrcTablePersonDetail.Rows[0].ItemArray;
               // All values except the last column are copied by position, so the history table's
               // columns must line up in the same order as the Eigen columns.
               object[] vAlt = new object[values.Length - 1];
               Array.Copy(values, vAlt, values.Length - 1);
               // the first column is the person's (still empty) history link: the new history row's key comes from its auto increment
               vAlt[0] = null;
               // With acceptChanges false the loaded row is left in the Added state, which makes
               // UpdateDataTable insert it.
               DataRow dr = DSNew.Tables[0].LoadDataRow(vAlt,false);
                               using (IDbAccessHelpers DAHL = DbManager.CreateMainDbAccess("PersHist"))
                {
                    DAHL.OpenTransaction();
                    try
                    {
                        int? ID = null;
                        // The SELECT text stored in the table's ExtendedProperties drives the
                        // update. The callback captures the key the database generated for the
                        // inserted row.
                        DAHL.UpdateDataTable(dr.Table, dr.Table.ExtendedProperties["SELECT"] as string, delegate(object s, DbAccessHelpers.KITRowUpdatedEventArgs e) { ID = e.DbPrimaryKeyAfterInsert as int?; });


                        if (ID.HasValue)
                        {
                            // Exactly one TPerson row must change. Zero or several rows throw,
                            // which rolls back the insert as well.
                            int rows = DAHL.UpdateData(tTPerson, "WHERE [PersonID] = " + PersonID, new string[] {cPersonEigenHistorieID}, new object[]{ID}, null);
                            if(rows !=1 )
                            {
                                throw new System.IO.InvalidDataException("PersonEigen Historie konnte nicht erzeugt werden");
                            }
                        }
                        else
                        {
                            throw new System.IO.InvalidDataException("PersonEigen Historie konnte nicht erzeugt werden");
                        }
                        DAHL.CloseTransaction(true);
                        return ID;
                    }
                    catch (Exception)
                    {
                        // The exception is not passed on, so execution continues to the final
                        // return of null.
                        DAHL.CloseTransaction(false);
                    }

                }
           }

           return null;
         }

        /// <summary>
        /// Makes sure the first row of the first table in dataSet references a persisted
        /// PersonEigenHistorie record; one is created in the database when it is missing (without own
        /// data none can be, and the row keeps no history, as one stored before the history).
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="ColumnName_PersonEigenID">Column holding the person id, defaults to PersonID</param>
        /// <param name="ColumnName_PersonEigenHistorieID">Column holding the history id, defaults to PersonEigenHistorieID</param>
        public static void PersistPersonEigen(DataSet dataSet, string ColumnName_PersonEigenID = null, string ColumnName_PersonEigenHistorieID = null)
        {
            if (String.IsNullOrEmpty(ColumnName_PersonEigenHistorieID))
            {
                ColumnName_PersonEigenHistorieID = cPersonEigenHistorieID;
            }
            if (String.IsNullOrEmpty(ColumnName_PersonEigenID))
            {
                ColumnName_PersonEigenID = cPersonID;
            }
            // Only the first row of the first table is handled; any other rows are left as they
            // are, and an empty table throws on Rows[0].
            DataTable dt = dataSet.Tables[0];
            DataRow dr = dt.Rows[0];

            // prüfen dr["PersonEigenHistorieID"] nicht null ist
            if (dr[ColumnName_PersonEigenHistorieID] is int)    
            {
                return;
            }
            // The person column must hold an int; a DBNull there throws on the unboxing cast
            // before any database work starts.
            int personId = (int) dr[ColumnName_PersonEigenID];

            dr[ColumnName_PersonEigenHistorieID] = GetPersistedPersonIDForCurrent(personId) ?? (object)DBNull.Value;
        }
	}
}
