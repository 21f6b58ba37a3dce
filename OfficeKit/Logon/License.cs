using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Memento;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Logon
{
    /// <summary>
    /// A licence: how many users and computers it covers and for how long.
    /// A test licence runs from StartDate for TestPeriod and then for GracePeriod.
    /// A full licence has no end, unless it is a timed one (fixed end date): then StartDate is
    /// its end date, and after it the licence runs on as a test licence for TestPeriod and then
    /// for GracePeriod.
    /// Licences come only from licence packages, online activation or the maker's test licence
    /// (see FirstStartTools); all of them stay closed in this build.
    /// </summary>
    [Serializable]
    public abstract class License : Memento.Memento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
    {
        private DateTime _StartDate;
        private TimeSpan _TestPeriod;
        private TimeSpan _GracePeriod;
        private bool _FullLizence;
        private bool _FixedEndDateLizence;
        private int _UserCount;
        private int _ComputerCount;
        private string _LicenseUID;

        /// <summary>
        /// For recreation from serialized data.
        /// </summary>
        protected License()
        { }

        /// <summary>
        /// A test licence from StartDate on; it covers three users and three computers, as many
        /// as the logon offers under a test licence.
        /// </summary>
        protected License(DateTime StartDate, TimeSpan TestPeriod, TimeSpan GracePeriod)
        {
            _StartDate = StartDate.Date;
            _TestPeriod = TestPeriod;
            _GracePeriod = GracePeriod;
            _UserCount = 3;
            _ComputerCount = 3;
        }

        /// <summary>
        /// Start of a test licence; end date of a timed licence.
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
        }

        public TimeSpan TestPeriod
        {
            get { return _TestPeriod; }
        }

        /// <summary>
        /// What the licence is for: the main licence or the UID of a plug-in licence.
        /// </summary>
        public string LicenseUID
        {
            get { return _LicenseUID; }
        }

        public int UserCount
        {
            get { return _UserCount; }
        }

        public int ComputerCount
        {
            get { return _ComputerCount; }
        }

        /// <summary>
        /// A licence with a fixed end date (timed licence).
        /// </summary>
        public bool IsFixedEndDateLizence
        {
            get { return _FixedEndDateLizence; }
        }

        /// <summary>
        /// A full licence; a timed one only up to and including its end date.
        /// </summary>
        public bool IsFullLizence
        {
            get
            {
                if (!_FullLizence)
                    return false;
                return !_FixedEndDateLizence || DateTime.Compare(DateTime.Today, _StartDate) <= 0;
            }
        }

        /// <summary>
        /// Days left of the test period; 0 when it is over. A full licence counts the days
        /// (today included) until it ends, int.MaxValue when it has no end.
        /// </summary>
        public int TestDays
        {
            get
            {
                if (IsFullLizence)
                {
                    if (!_FixedEndDateLizence)
                        return int.MaxValue;
                    return (_StartDate - DateTime.Today).Days + 1 + _TestPeriod.Days;
                }
                return Math.Max(0, (_StartDate + _TestPeriod - DateTime.Today).Days);
            }
        }

        /// <summary>
        /// Days left until the licence ends, test period and grace period included.
        /// </summary>
        public int GraceDays
        {
            get { return Math.Max(0, (_StartDate + _TestPeriod + _GracePeriod - DateTime.Today).Days); }
        }

        /// <summary>
        /// A licence that may still be used: a full licence, or one whose days are not yet over.
        /// </summary>
        public bool IsValid
        {
            get { return IsFullLizence || GraceDays > 0; }
        }

        /// <summary>
        /// How many users may be offered at logon.
        /// </summary>
        public int GetLogonUserCount()
        {
            return Math.Max(1, _UserCount);
        }

        public virtual void SerializeOwnedData(SerializationWriter writer, object context)
        {
            writer.Write(_StartDate.Ticks);
            writer.Write(_TestPeriod.Ticks);
            writer.Write(_GracePeriod.Ticks);
            writer.Write(_FullLizence);
            writer.Write(_FixedEndDateLizence);
            writer.WriteOptimized(_UserCount);
            writer.WriteOptimized(_ComputerCount);
            writer.WriteOptimized(_LicenseUID);
        }

        public virtual void DeserializeOwnedData(SerializationReader reader, object context)
        {
            _StartDate = new DateTime(reader.ReadInt64());
            _TestPeriod = new TimeSpan(reader.ReadInt64());
            _GracePeriod = new TimeSpan(reader.ReadInt64());
            _FullLizence = reader.ReadBoolean();
            _FixedEndDateLizence = reader.ReadBoolean();
            _UserCount = reader.ReadOptimizedInt32();
            _ComputerCount = reader.ReadOptimizedInt32();
            _LicenseUID = reader.ReadOptimizedString();
        }

        public override IEnumerable<Memento.Memento.Accessor> GetInternalData()
        {
            yield break;
        }

        public override IEnumerable<gnesteddel> GetNestedData()
        {
            yield break;
        }
    }

    /// <summary>
    /// Licence of version 5.1.
    /// </summary>
    [Serializable]
    public abstract class License_51 : License
    {
        protected License_51()
        { }

        protected License_51(DateTime StartDate, TimeSpan TestPeriod, TimeSpan GracePeriod)
            : base(StartDate, TestPeriod, GracePeriod)
        { }
    }

    /// <summary>
    /// Licence of version 5.2: also counts the clients (Mandanten).
    /// </summary>
    [Serializable]
    public abstract class License_52 : License_51
    {
        private int _MandantenCount;

        protected License_52()
        { }

        protected License_52(DateTime StartDate, TimeSpan TestPeriod, TimeSpan GracePeriod)
            : base(StartDate, TestPeriod, GracePeriod)
        {
            _MandantenCount = 3;
        }

        public int MandantenCount
        {
            get { return _MandantenCount; }
        }

        public override void SerializeOwnedData(SerializationWriter writer, object context)
        {
            base.SerializeOwnedData(writer, context);
            writer.WriteOptimized(_MandantenCount);
        }

        public override void DeserializeOwnedData(SerializationReader reader, object context)
        {
            base.DeserializeOwnedData(reader, context);
            _MandantenCount = reader.ReadOptimizedInt32();
        }
    }

    /// <summary>
    /// Licence of version 5.3: also carries its edition, a text and the challenge of the
    /// licence code it was installed with.
    /// </summary>
    [Serializable]
    public abstract class License_53 : License_52
    {
        public enum LicenseEdition
        {
            Standard = 0,
            Professional = 1,
            Premium = 2,
        }

        private LicenseEdition _Edition;
        private string _ExtraLicenseInfo;
        private string _LicenseCodeChallange;

        protected License_53()
        { }

        protected License_53(DateTime StartDate, TimeSpan TestPeriod, TimeSpan GracePeriod)
            : base(StartDate, TestPeriod, GracePeriod)
        { }

        public LicenseEdition Edition
        {
            get { return _Edition; }
        }

        public string ExtraLicenseInfo
        {
            get { return _ExtraLicenseInfo; }
        }

        /// <summary>
        /// The challenge of the licence code (a code number, see SecurityCodeNumbers).
        /// </summary>
        public string LicenseCodeChallange
        {
            get { return _LicenseCodeChallange; }
        }

        public override void SerializeOwnedData(SerializationWriter writer, object context)
        {
            base.SerializeOwnedData(writer, context);
            writer.WriteOptimized((int)_Edition);
            writer.WriteOptimized(_ExtraLicenseInfo);
            writer.WriteOptimized(_LicenseCodeChallange);
        }

        public override void DeserializeOwnedData(SerializationReader reader, object context)
        {
            base.DeserializeOwnedData(reader, context);
            _Edition = (LicenseEdition)reader.ReadOptimizedInt32();
            _ExtraLicenseInfo = reader.ReadOptimizedString();
            _LicenseCodeChallange = reader.ReadOptimizedString();
        }
    }
}
