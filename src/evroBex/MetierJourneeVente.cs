using System;
using LienSGBDM;
using LoadResources;
using RepGestionBase;
using RepGestionBase.Replication;

namespace evroBex
{
    /// <summary>
    /// Une journée de ventes d'une caisse d'un magasin (entvte) : sa date, sa caisse, son magasin, son ouverture et sa clôture.
    /// </summary>
    public class MetierJourneeVente
    {
        public const int ClotureLignesNonMisesAJour = 1;
        public const int ClotureDebitsEnAttente = 2;

        private long _No_EntVte;
        private long _No_Magasin;
        private DateTime _DateVte;
        private int _Caisse;
        private DateTime? _Ouverture;
        private bool _Cloture;
        private int _CodeMagasin;

        /// <summary>
        /// Charge la journée ; ChargeMagasin lit aussi son magasin, ChargeLignes vérifie aussi qu'elle existe (exception sinon).
        /// </summary>
        public static MetierJourneeVente LoadEntVte(ContexteMetier ContexteMetier, long No_EntVte, bool ChargeMagasin, bool ChargeLignes)
        {
            MetierJourneeVente j = null;
            ContexteMetier.SQLReader("SELECT e.no_entvte, e.no_magasin, e.date_vte, e.caisse, e.ouverture, e.cloture, m.code_magasin FROM entvte AS e LEFT JOIN magasin AS m ON(m.no_magasin = e.no_magasin) WHERE e.no_entvte = @p0", data =>
            {
                j = new MetierJourneeVente();
                j._No_EntVte = data.DataReader.GetInt64(0);
                j._No_Magasin = data.DataReader.GetInt64(1);
                j._DateVte = data.DataReader.GetDateTime(2);
                j._Caisse = data.DataReader.GetInt32(3);
                j._Ouverture = data.DataReader.IsDBNull(4) ? (DateTime?)null : data.DataReader.GetDateTime(4);
                j._Cloture = data.DataReader.GetBoolean(5);
                if (ChargeMagasin && !data.DataReader.IsDBNull(6))
                    j._CodeMagasin = data.DataReader.GetInt32(6);
            }, No_EntVte);
            if (j == null && ChargeLignes)
                throw new ArgumentException(LoadPack.StringFormat("Journée de ventes {0} inconnue", No_EntVte));
            return j;
        }

        public DateTime? GetEntVteOuverture() { return _Ouverture; }
        public DateTime GetEntVteDateVte() { return _DateVte; }
        public int GetEntVteCaisse() { return _Caisse; }
        public long GetEntVteNoMagasin() { return _No_Magasin; }
        public int GetCodeMagasin() { return _CodeMagasin; }

        public long GetEntVteNoEntVte() { return _No_EntVte; }

        public System.Globalization.NumberFormatInfo GetNumberFormatInfo()
        {
            return System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
        }

        public string GetSymboleMonnaire()
        {
            return GetNumberFormatInfo().CurrencySymbol;
        }

        private string GetMagasin(string Colonne)
        {
            return Convert.ToString(RequeteSQL.Valeur("SELECT " + Colonne + " FROM magasin WHERE no_magasin = @p0", _No_Magasin));
        }

        /// <summary>
        /// L'ordre des chèques : la société du magasin
        /// </summary>
        public string GetOrdreCheque() { return GetMagasin("t_nomsociete"); }

        public string GetVilleMagasin() { return GetMagasin("ville"); }

        /// <summary>
        /// Le code du prochain débit de la journée sur ce poste ((numéro &lt;&lt; 14) | NUR)
        /// </summary>
        public long CalculMaxDebit(ContexteFrontEnd ContexteFrontEnd)
        {
            object max = RequeteSQL.Valeur("SELECT max(n_debit >> 14) FROM ligvte WHERE no_entvte = @p0 AND (n_debit & 16383) = @p1",
                _No_EntVte, (long)ContexteFrontEnd.NUR);
            return ((max == null ? 0L : Convert.ToInt64(max)) + 1) << 14 | (long)ContexteFrontEnd.NUR;
        }

        /// <summary>
        /// Charge le débit de ce code dans la journée (null s'il n'existe pas)
        /// </summary>
        public MetierDebit LoadNDebit(ContexteFrontEnd ContexteFrontEnd, long Code)
        {
            object no = RequeteSQL.Valeur("SELECT no_ligvte FROM ligvte WHERE no_entvte = @p0 AND n_debit = @p1", _No_EntVte, Code);
            return no == null ? null : LoadDebit(ContexteFrontEnd, (long)no);
        }

        public MetierDebit LoadDebit(ContexteFrontEnd ContexteFrontEnd, long No_LigVte)
        {
            return MetierDebit.LoadFromLigVte(ContexteFrontEnd, No_LigVte);
        }

        /// <summary>
        /// Le libellé de la journée pour le journal des autorisations
        /// </summary>
        public string GetUMsgLogEntVte()
        {
            return string.Format("Journée du {0:d} caisse {1}", _DateVte, _Caisse);
        }

        /// <summary>
        /// Clôture la journée quand toutes ses lignes sont mises à jour et qu'aucun débit n'est en attente.
        /// Retourne 0, ou le code de ce qui l'empêche (voir DescriptionErreurCloture).
        /// </summary>
        public int Cloture(ContexteMetier ContexteMetier)
        {
            if (_Cloture)
                return 0;
            if (Convert.ToInt32(ContexteMetier.SqlQueryValue("SELECT n_detail - n_maj FROM entvte WHERE no_entvte = @p0", _No_EntVte)) != 0)
                return ClotureLignesNonMisesAJour;
            if (Convert.ToInt64(ContexteMetier.SqlQueryValue("SELECT count(*) FROM ligvte WHERE no_entvte = @p0 AND (flag & @p1) <> 0", _No_EntVte, (int)TypesLigne.IsRefoundDeferred)) != 0)
                return ClotureDebitsEnAttente;

            ContexteMetier.SendToReplicateur(new InsUpdateMagic("entvte", new Field[] { new Field("cloture", true), new Field("findejournee", true) }, _No_EntVte));
            _Cloture = true;
            return 0;
        }

        public static string DescriptionErreurCloture(int Erreur)
        {
            switch (Erreur)
            {
                case ClotureLignesNonMisesAJour:
                    return LoadPack.Translate("Clôture impossible : des lignes de ventes ne sont pas mises à jour");
                case ClotureDebitsEnAttente:
                    return LoadPack.Translate("Clôture impossible : des débits sont en attente");
                default:
                    return LoadPack.StringFormat("Clôture impossible : erreur {0}", Erreur);
            }
        }
    }
}
