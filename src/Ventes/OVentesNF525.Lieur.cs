using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using evroBex;
using Gestion;
using ImpressionDirect.Afficheur;
using LienSGBDM;
using norteRo;
using piu_iCatalog.GestionCdes;
using RepCommon;
using Ventes.GestionVente.LigneVente;

namespace Ventes
{
    /// <summary>
    /// Le lieur de l'écran de vente NF525 : la vente en cours de la journée et ses lignes, montrées dans la fenêtre de vente
    /// </summary>
    public partial class OVentesNF525
    {
        public MetierJourneeVente _MetierJourneeVente;
        public MetierDebit _MetierDebit;
        public FenetreVenteNF525 _FenetreVente;

        /// <summary>
        /// La commande client dont viennent les lignes de la vente
        /// </summary>
        public string no_entcdecli = "";

        private readonly List<LigneVente> _Lignes = new List<LigneVente>();

        public OVentesNF525(FenetreVenteNF525 FenetreVente, MetierJourneeVente MetierJourneeVente)
        {
            _FenetreVente = FenetreVente;
            _MetierJourneeVente = MetierJourneeVente;
            InitNewDebit(null, null, false, "", null);
        }

        public TicketVente Ticket_Vente
        {
            get { return _FenetreVente.TicketVente; }
        }

        /// <summary>
        /// Commence une nouvelle vente vide (panier vide)
        /// </summary>
        public void InitNewDebit(object MetierCarteClient, object Retour, bool Exterieur, string Message, object Source)
        {
            _MetierDebit = new MetierDebit(_MetierJourneeVente) { MetierCarteClient = (MetierCarteClient)MetierCarteClient };
            _Lignes.Clear();
            no_entcdecli = "";
            CreateCarts.NosCdestypes.Clear();
            _FenetreVente.Vente.CurrentRecord = null;
        }

        public void AfficheDebit()
        {
            _FenetreVente.Affiche(_MetierDebit, _Lignes);
            ResteAPayer();
        }

        /// <summary>
        /// Sans vente en cours : en commence une
        /// </summary>
        public void _Run(Form Form, Listes.ListeAvecBouton Liste)
        {
            InitNewDebit(null, null, false, "", null);
            AfficheDebit();
        }

        /// <summary>
        /// La monnaie à rendre
        /// </summary>
        public decimal RenduMonnaies
        {
            get { return Math.Max(0, _MetierDebit.LesRegs.SommeReglee - _MetierDebit.GetTotalTTC()); }
        }

        public bool _IsAfficheur()
        {
            return GestionAfficheur.AfficheurEnCours != null;
        }

        public MetierDebit getMetierDebitAvantVente()
        {
            return _MetierDebit;
        }

        /// <summary>
        /// Met le membre (sa carte) sur la vente
        /// </summary>
        public void ChangeClient(long No_Membre)
        {
            object carte = RequeteSQL.Valeur("SELECT min(no_carte) FROM carte WHERE no_membre = @p0", No_Membre);
            if (carte != null)
                _MetierDebit.MetierCarteClient = MetierCarteClient.LoadFromCarteClient(null, (long)carte);
            AfficheDebit();
        }

        /// <summary>
        /// Ajoute une ligne de l'article de ce code (faux si le code est inconnu), celui du critère et de la taille choisis
        /// s'ils sont donnés ; la ligne d'une réservation garde le numéro de sa commande ; LigneCreee est appelé, la ligne
        /// créée étant la ligne en cours
        /// </summary>
        public bool Scan(string Code, bool Reservation, bool Retour, object Quantite, EventHandler LigneCreee, long? No_CritMod = null, long? No_LibTaille = null)
        {
            MetierArticle art = MetierArticle.LoadFromCode(Code, _MetierJourneeVente.GetEntVteNoMagasin(), No_CritMod, No_LibTaille);
            if (art == null)
                return false;
            LigneVente l = new LigneVente(_MetierDebit.AddArticle(art, 1, art.GetArtPrix(), Reservation ? Convert.ToInt64(no_entcdecli) : (long?)null));
            _Lignes.Add(l);
            _FenetreVente.Vente.CurrentRecord = new Enregistrement(l);
            if (LigneCreee != null)
                LigneCreee(this, EventArgs.Empty);
            AfficheDebit();
            return true;
        }

        /// <summary>
        /// Vend la carte prépayée (carte interne) trouvée par la recherche, à sa valeur
        /// </summary>
        public void AddCarteInterne(RetourCarteInterne Carte)
        {
            _Lignes.Add(new LigneVente(_MetierDebit.AddCarteInterne(MetierCPCarte.LoadFromCPCarte(null, Carte.No_CarteInterne), Carte.Valeur)));
            AfficheDebit();
        }

        /// <summary>
        /// Ajoute une ligne de la commande client noCde (critère, taille, code, quantité, prix unitaire TTC)
        /// </summary>
        public void AddArticle(long No_CritMod, long No_LibTaille, string Code, QueVeuxTu.TAction Action, int Qte, decimal Pvuttc, string NoCde,
            TypeQuarantaine Quarantaine)
        {
            MetierArticle art = MetierArticle.Load(No_CritMod, No_LibTaille, Code, _MetierJourneeVente.GetEntVteNoMagasin());
            _Lignes.Add(new LigneVente(_MetierDebit.AddArticle(art, Qte, Pvuttc, Convert.ToInt64(NoCde))));
            no_entcdecli = NoCde;
            AfficheDebit();
        }

        /// <summary>
        /// Recalcule le total de chaque ligne (prix unitaire x quantité)
        /// </summary>
        public void RecaculLesLignes()
        {
            foreach (LigneVente l in _Lignes.Where(l => l.DetVte.Article != null))
                _MetierDebit.SetArtQte(null, l.DetVte.Article, l.DetVte.QT_Vte);
        }

        /// <summary>
        /// Montre la vente et ses commandes client
        /// </summary>
        public void AfficheCde(ContexteFrontEnd ContexteFrontEnd)
        {
            _FenetreVente.Invoke(new MethodInvoker(AfficheDebit));
        }

        /// <summary>
        /// Montre le reste à payer
        /// </summary>
        public void ResteAPayer()
        {
            _FenetreVente.AfficheReste(_MetierDebit.GetTotalTTC() - _MetierDebit.LesRegs.SommeReglee);
        }

        /// <summary>
        /// Montre le total de la vente sur l'afficheur client
        /// </summary>
        public void _AddAfficheurTotal()
        {
            if (!_IsAfficheur())
                return;
            GestionAfficheur.AfficheurEnCours.QueueVente.Enqueue(new DonneeVente
            {
                Total = true,
                Symbole = _MetierJourneeVente.GetSymboleMonnaire(),
                PrixTotal = _MetierDebit.GetTotalTTC(),
                Text = LoadResources.LoadPack.Translate("Total")
            });
        }
    }
}
