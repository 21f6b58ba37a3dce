using System;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using SimmoTech.Utils.Data;

namespace IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces_and_Classes
{
     /// <summary>
    /// Represents any Windows.Form's location data.
    /// </summary>
    [Serializable]
    public sealed class WrappedWindowHistory : ISerializable
    {
        /// <summary>
        /// Never null: the public constructor rejects null, and deserialization fills it from the
        /// stored bytes.
        /// </summary>
        private WindowHistoryDataSet windowHistory;

        #region Implicit Operators
        //These are implicit operators that we can use to type a little easier in the code (no casting/conversion):
        public static implicit operator WindowHistoryDataSet(WrappedWindowHistory wrappedWindowHistory)
        { return wrappedWindowHistory.WindowHistory; }
        //----------------------------------------------------------------------------------
        public static implicit operator WrappedWindowHistory(WindowHistoryDataSet WindowHistory)
        { return new WrappedWindowHistory(WindowHistory); }
        #endregion
        //==================================================================================
        //==================================================================================

        #region Constructors
        public WrappedWindowHistory(WindowHistoryDataSet WindowHistory)
        {
            // The implicit conversion from WindowHistoryDataSet also ends here, so converting a
            // null data set throws too.
            if (WindowHistory == null)
                throw new ArgumentNullException("WindowHistory");
            this.windowHistory = WindowHistory;
        }
        #endregion

        //==================================================================================
        //==================================================================================

        #region Public Properties
        public WindowHistoryDataSet WindowHistory { get { return this.windowHistory; } }
        #endregion

        //==================================================================================
        //==================================================================================

        #region Custom Serialization/Deserialization (The remainder of this file)
        //These two custom serialization/deserialization functions and constructor are necessary to speed up the serialization/deserialization
        //process. When the WindowHistoryDataSet is inspected directly by the GenericSerializer, it thinks that 
        //all of its members are also serializable, which they're not. By making WindowHistoryDataSet serializable (even though we 
        //don't serialize it), the GenericSerializer still does a bunch of work inspecting it for serializability and really slows down
        //the serialization process. By serializing it ourselves in the following two functions, we sidestep all of that extra work.
        //This is all taken care of in the functions below:

        /// <summary>
        /// Custom deserialization constructor.
        /// </summary>
        protected WrappedWindowHistory(
            SerializationInfo info, StreamingContext context)
        {
            // Reads the same "_" key that GetObjectData writes; the two names must stay identical
            // or deserialization fails.
            this.windowHistory = (WindowHistoryDataSet)AdoNetHelper.DeserializeTypedCompressedDataSet(typeof(WindowHistoryDataSet), (byte[])info.GetValue("_", typeof(byte[])));
        }

        /// <summary>
        /// Custom serialization function.
        /// </summary>
        public void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            // The whole data set goes in as one compressed byte array under a single entry, so the
            // serializer never inspects its members.
            byte[] x = AdoNetHelper.SerializeTypedDataSetCompressed(this.windowHistory);
            info.AddValue("_", x);
        }
        #endregion
    }
}
