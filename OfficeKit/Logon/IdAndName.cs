/*
 * Abstract base that pairs an integer ID with a name, both fixed by the constructor and read-only
 * afterwards.
 */
using System;

namespace IxvoTia.OfficeKit.Logon
{
    public abstract class IdAndName
    {
        public IdAndName(Int32 ID, String Name)
        {
            _ID   = ID;
            _Name = Name;
        }

        public  Int32  ID { get { return _ID; } }
        public  String Name { get { return _Name; } }

        private Int32  _ID   = -1;
        private String _Name = String.Empty;
    }
}
