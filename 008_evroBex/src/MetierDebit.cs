using System;
using System.Collections.Generic;
using LienSGBDM;
using RepGestionBase;

namespace evroBex
{
    /// <summary>
    /// Un débit (une vente) : la ligne de vente, ses lignes de détail, ses règlements et le client
    /// </summary>
    public class MetierDebit
    {
        /// <summary>
        /// Une ligne de détail de la vente
        /// </summary>
        public class DetVte
        {
            public long? No_DetVte;
            public string Code;
            public int QT_Vte;
            public decimal PVTSaisie;
            public decimal PVTTTC_Reel;
            public decimal Taxe1;

            public long? GetNoDetVte()
            {
                return No_DetVte;
            }
        }

        /// <summary>
        /// Un règlement de la vente
        /// </summary>
        public class ModReg
        {
            public long? No_ModReg;
            public string Code;
            public decimal Rg;
            /// <summary>
            /// L'identifiant de la transaction chez le prestataire (le jeton de détaxe SolPay)
            /// </summary>
            public string TransacId;
        }

        private Dictionary<string, object> _LigVte = new Dictionary<string, object>();
        private readonly List<DetVte> _DetVtes = new List<DetVte>();

        /// <summary>
        /// Les règlements de la vente
        /// </summary>
        public readonly List<ModReg> LesRegs = new List<ModReg>();

        public MetierCarteClient MetierCarteClient;

        /// <summary>
        /// Charge la vente no_ligvte (null si elle n'existe pas)
        /// </summary>
        public static MetierDebit LoadFromLigVte(ContexteMetier ContexteMetier, long No_LigVte)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT * FROM ligvte WHERE no_ligvte = @p0", No_LigVte);
            if (l.Count == 0)
                return null;
            MetierDebit md = new MetierDebit();
            md._LigVte = l[0];
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT * FROM detvte WHERE no_ligvte = @p0 ORDER BY no_detvte", No_LigVte))
                md._DetVtes.Add(new DetVte
                {
                    No_DetVte = (long)d["no_detvte"],
                    Code = (string)d["code"],
                    QT_Vte = Convert.ToInt32(d["qt_vte"] ?? 0),
                    PVTSaisie = Convert.ToDecimal(d["pvt_saisie"] ?? 0m),
                    PVTTTC_Reel = Convert.ToDecimal(d["pvtttc_reel"] ?? 0m),
                    Taxe1 = Convert.ToDecimal(d["taxe1"] ?? 0m),
                });
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT * FROM modreg WHERE no_ligvte = @p0 ORDER BY no_modreg", No_LigVte))
                md.LesRegs.Add(new ModReg
                {
                    No_ModReg = (long)d["no_modreg"],
                    Code = (string)d["code"],
                    Rg = Convert.ToDecimal(d["rg"] ?? 0m),
                    TransacId = (string)d["transacid"],
                });
            if (md._LigVte["no_carte"] != null)
                md.MetierCarteClient = MetierCarteClient.LoadFromCarteClient(ContexteMetier, (long)md._LigVte["no_carte"]);
            return md;
        }

        public long? GetLigVteNoLigVte()
        {
            return _LigVte.TryGetValue("no_ligvte", out object o) ? (long?)o : null;
        }

        public long? GetLigVteNDebit()
        {
            return _LigVte.TryGetValue("n_debit", out object o) ? (long?)o : null;
        }

        public bool IsCreation()
        {
            return !GetLigVteNoLigVte().HasValue;
        }

        public bool IsMembre()
        {
            return MetierCarteClient != null && MetierCarteClient.GetCarteClientNoMembre().HasValue;
        }

        /// <summary>
        /// Le ticket a été envoyé par e-mail
        /// </summary>
        public bool IsPostEMail
        {
            get { return _LigVte.TryGetValue("post_email", out object o) && o is bool b && b; }
        }

        public IEnumerable<DetVte> GetDetVtes()
        {
            return _DetVtes;
        }
    }
}
