using IxvoTia.InstallKeyHandling;
using static IxvoTia.OfficeKit.Remoting.FrameworkSecurity;
using IxvoTia.OfficeKit.Security;
using System;
using System.Security.Cryptography;
using System.Text;

namespace IxvoTia.OfficeKit.Logon
    {
    /// <summary>
    /// Enthält die Information über einen Installationsschlüssel.
    /// </summary>
    internal class InstallKeyInfo
        {
        /// <summary>
        /// Der Schlüssel selbst
        /// </summary>
        internal byte[] InstallKeyBytes;
        private static RandomNumberGenerator _rnd;
        private static RandomNumberGenerator rnd
            {
            get
                {
                // Created lazily and shared by all instances. The unsynchronised check can create
                // more than one generator under concurrent first use.
                if (_rnd == null)
                    {
                    _rnd = new RNGCryptoServiceProvider();
                    }
                return _rnd;
                }
            }

        /// <summary>
        /// Konstruktor, der einen neuen gültigen Schlüssel erstellt.
        /// </summary>
        public InstallKeyInfo()
            {
            // A new key is 15 random bytes, which is 120 bits (see InstallKeyBits). The setter of
            // InstallKey decodes to the same length.
            InstallKeyBytes = new byte[15];
            rnd.GetBytes(InstallKeyBytes);
            }

        /// <summary>
        /// Der Schlüssel - für die GUIs etc.
        /// </summary>
        public string InstallKey
            {
            get
                {
                return SecurityCodeNumbers.ToString(InstallKeyBytes ?? new byte[0], 24);
                }
            set
                {
                // The input is upper-cased and trimmed before decoding, so case and surrounding
                // spaces do not matter. A null value is treated like an empty string.
                InstallKeyBytes = SecurityCodeNumbers.ToBytes((value ?? string.Empty).ToUpper().Trim(), 15);
                }
            }

        /// <summary>
        /// Die Anzahl der Benutzer
        /// </summary>
        private int _UserCount;
        public int UserCount
            {
            get { return _UserCount; }
            set { _UserCount = value; }
            }

        /// <summary>
        /// Die Anzahl der Rechnern, die mit diesem Schlüssel authentifiziert werden können
        /// </summary>
        private int _ComputerCount;
        public int ComputerCount
            {
            get { return _ComputerCount; }
            set { _ComputerCount = value; }
            }

        /// <summary>
        /// Die Länge des Schlüssels in Bits.
        /// </summary>
        public int InstallKeyBits
            {
            get
                {
                if (InstallKeyBytes != null)
                    {
                    return InstallKeyBytes.Length * 8;
                    }
                return 0;
                }
            }

        private DateTime _FixedEndDate = DateTime.MinValue;
        /// <summary>
        /// Das ablaufdatum (ab dem das teil kracht) - kann auch ohne seriennummer genutzt werden.
        /// </summary>
        public DateTime FixedEndDate
            {
            get
                {
                return _FixedEndDate;
                }
            set
                {
                _FixedEndDate = value;
                }
            }

        private int _AdditionalTestDays;
        /// <summary>
        /// Zusätzliche Testtage
        /// </summary>
        public int AdditionalTestDays
            {
            get
                {
                // Test days only count when a fixed end date is set. Without one, the getter also
                // resets the stored value to 0.
                if (_FixedEndDate != DateTime.MinValue)
                    {
                    return _AdditionalTestDays;
                    }
                _AdditionalTestDays = 0;
                return 0;
                }
            set
                {
                if (FixedEndDate != DateTime.MinValue)
                    {
                    _AdditionalTestDays = value;
                    }
                else
                    {
                    _AdditionalTestDays = 0;
                    }
                }
            }

        private int _AdditionalGraceDays = 10;
        /// <summary>
        /// Die Nachkulanzfrist
        /// </summary>
        public int AdditionalGraceDays
            {
            get
                {
                // Without a fixed end date the getter reports 0 grace days but restores the stored
                // default of 10. That way the default applies again once an end date is set.
                if (_FixedEndDate != DateTime.MinValue)
                    {
                    return _AdditionalGraceDays;
                    }
                _AdditionalGraceDays = 10;
                return 0;
                }
            set
                {
                if (FixedEndDate != DateTime.MinValue)
                    {
                    _AdditionalGraceDays = value;    
                    }
                else
                    {
                    _AdditionalGraceDays = 10;
                    }
                }
            }



        private string _Beschreibung;
        /// <summary>
        /// Ein Jux, der eigentlich nichts zu suchen hat auf dem Schlüssel - er kann aber intern erweitert werden
        /// </summary>
        public string Beschreibung
            {
            get
                {
                return _Beschreibung;
                }
            set
                {
                _Beschreibung = value;
                }
            }

        /// <summary>
        /// Der Schlüssel ohne aktuelle Services (Challange) - für die GUIs etc.
        /// </summary>
        public string InstallKeyChallange
            {
            get
                {
                return SecurityCodeNumbers.ToString(InstallKeyBytes == null ? new byte[0] : GetChallange(InstallKeyBytes), 24);
                }
            }

        internal byte[] GetChallange(byte[] InstallKeyBytes)
            {
            // The key bytes are reversed before hashing. For example, 15 bytes b0..b14 become
            // b14..b0.
            var lenm1 = InstallKeyBytes.Length - 1;
            var toHA = new byte[InstallKeyBytes.Length];
            var i = 0;
            var j = lenm1;
            while (i < InstallKeyBytes.Length)
                {
                toHA[j] = InstallKeyBytes[i];
                i++;
                j--;
                }

            var arr = CryptingHelpers.CreateSHAHash(toHA, InstallKeyHandling.InstallKeyHandling.Salt);
            // The hash is truncated to 15 bytes so the challenge has the same length and string
            // form as the key itself. A shorter hash is returned as it is.
            if (arr.Length >= 15)
                {
                var ay = new byte[15];
                Array.Copy(arr, ay, 15);
                return ay;
                }
            return arr;
            }
        }
    }
