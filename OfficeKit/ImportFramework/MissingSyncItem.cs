using System;
using System.Data;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.OfficeKit.ImportFramework {
    public class MissingSyncItem {
        #region Properties
        private DataColumn SyncColumn;
        #endregion // Properties

        #region Functions
        /// <summary>
        /// Returns missing items for the specified sync columns.
        /// </summary>
        /// <param name="SyncColumns">The sync columns to create default items for.</param>
        /// <returns>An array of missing items.</returns>
        public static MissingSyncItem[] MissingItemsFor(DataColumn[] SyncColumns) {
            // The result always matches the input length and order, one item per column, so an
            // empty array gives an empty result.
            MissingSyncItem[] Items = new MissingSyncItem[SyncColumns.Length];
            for (int i = 0; i < SyncColumns.Length; i++) {
                Items[i] = new MissingSyncItem(SyncColumns[i]);
            }
            return Items;
        }

        /// <summary>
        /// Creates a new item with the given parameters.
        /// </summary>
        /// <param name="SyncColumn">The column of the item to create.</param>
        private MissingSyncItem(DataColumn SyncColumn) {
            // The column is held as given and never checked, so a null column makes Equals and
            // GetHashCode throw.
            this.SyncColumn = SyncColumn;
        }
        public override bool Equals(object obj) {
            MissingSyncItem Item = (obj as MissingSyncItem);
            if (Item == null) {
                return false;
            }
            return this.SyncColumn.Equals(Item.SyncColumn);
        }
        public override int GetHashCode() {
            // The hash depends only on the column, so items built for the same column share a
            // hash.
            return SyncColumn.GetHashCode();
        }
        #endregion // Functions
    }
}
