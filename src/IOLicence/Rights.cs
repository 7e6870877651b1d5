using System.Collections.Generic;

namespace IOLicence
{
    /// <summary>
    /// The rights that the licence grants to the current user. There is no licence key: none is granted.
    /// </summary>
    public class Rights
    {
        private readonly HashSet<CSTRights> _Granted = new HashSet<CSTRights>();

        public bool this[CSTRights Right]
        {
            get { return _Granted.Contains(Right); }
        }

        public bool ContainsAll(CSTRights[] Demandes)
        {
            foreach (CSTRights r in Demandes)
                if (!this[r])
                    return false;
            return true;
        }
    }
}
