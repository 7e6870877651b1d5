using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AvForm;
using evroBex;
using LienSGBDM;
using Listes;
using norteRo;
using piu_iCatalog.GestionCdes;
using RepGestionBase.Replication;
using solsaVex.ExternalApi;
using VegaControl;
using Ventes.GestionVente;
using Ventes.GestionVente.LigneVente;

namespace Ventes
{
    /// <summary>
    /// La fenêtre de vente NF525 de la journée : la recherche d'articles, le ticket, les règlements ; son lieur
    /// (OVentesNF525) mène la vente. F8 ouvre l'utilitaire de caisse.
    /// </summary>
    public class FenetreVenteNF525 : VForm
    {
        public readonly OVentesNF525 Lieur;
        public readonly MetierJourneeVente MetierJourneeVente;
        public readonly LectureCodeBarres.ControlCode ControlRecherche = new LectureCodeBarres.ControlCode();
        public readonly TicketVente TicketVente = new TicketVente();
        public readonly ListeReglements ListReglement = new ListeReglements();
        public readonly SaisieVente Vente = new SaisieVente();
        private readonly ComboBox _Ticket = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly VLabel _Total = new VLabel { AutoSize = true, Font = new Font("Arial", 12F, FontStyle.Bold) };
        private readonly VLabel _Reste = new VLabel { AutoSize = true, Font = new Font("Arial", 12F, FontStyle.Bold) };
        private decimal _ResteAPayer;

        /// <summary>
        /// La vente de la journée de la caisse 1 du magasin du poste, ouverte aujourd'hui si elle ne l'est pas
        /// </summary>
        public FenetreVenteNF525()
            : this(JourneeDuJour())
        {
        }

        public FenetreVenteNF525(MetierJourneeVente MetierJourneeVente)
        {
            this.MetierJourneeVente = MetierJourneeVente;
            Text = "Vente";
            ClientSize = new Size(720, 480);
            KeyPreview = true;
            ControlRecherche.TypeRecherche = norteRo.TypeRecherche.Toute;
            ControlRecherche.StyleRecherche = () => Lieur._GetRechercheStyle(null, new RepGestionBase.AvRecherche());
            ControlRecherche.SetBounds(8, 8, 300, 22);
            TicketVente.SetBounds(8, 40, 460, 390);
            ListReglement.SetBounds(476, 40, 236, 200);
            ListReglement.Columns.AddRange(new BColumnHeader[] { new BColumnHeader { Text = "Règlement", Width = 120 }, new BColumnHeader { Text = "Montant", Width = 100 } });
            _Ticket.Items.AddRange(new object[] { "Sans ticket", "Ticket", "Facture membre", "Ticket + sans prix", "Ticket + forcé" });
            _Ticket.SelectedIndex = 1;
            _Ticket.SetBounds(476, 8, 236, 22);
            _Total.Location = new Point(476, 250);
            _Reste.Location = new Point(476, 276);
            Controls.AddRange(new Control[] { ControlRecherche, TicketVente, ListReglement, _Ticket, _Total, _Reste });
            int y = 310;
            foreach (KeyValuePair<string, EventHandler> b in new Dictionary<string, EventHandler>
            {
                { "Espèces", delegate { Espece(); } },
                { "Chèque", delegate { Regle("CHE"); } },
                { "Carte", delegate { Regle("CB"); } },
                { "Chèque différé", delegate { Regle("CHE_DIFF"); } },
                { "Bon", delegate { Bon(); } },
                { "Défectueux", delegate { Defectueux(); } },
                { "Acompte", delegate { Lieur.AcompteReserve(); } },
                { "Réservation", delegate { Lieur._ImpressionReservation(this, this, null, false); } },
                { "Commandes", delegate { Commandes(); } },
                { "Encaisser", delegate { Encaisser(); } },
            })
            {
                VButton v = new VButton { Text = b.Key, Bounds = new Rectangle(476 + (y - 310) / 34 % 2 * 120, 310 + (y - 310) / 68 * 34, 116, 30) };
                v.Click += b.Value;
                Controls.Add(v);
                y += 34;
            }
            ControlRecherche.EvRechercheTerminee += (s, e) =>
            {
                RetourArticle a = e.Parametre as RetourArticle;
                if (a != null && a.Code != "" && !Lieur.Scan(a.Code, false, false, null, null, a.No_CritMod, a.No_LibTaille))
                    new VCtrlHotSpot(ControlRecherche, 150994959);
                if (e.Parametre is RetourCarteInterne carte)
                    Lieur.AddCarteInterne(carte);
                ControlRecherche.Text = "";
                ControlRecherche.Focus();
            };
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F8)
                    new UtilitaireCaisseNF525(MetierJourneeVente) { _MetierDebit = Lieur._MetierDebit }.ShowOwned(this);
            };
            Lieur = new OVentesNF525(this, MetierJourneeVente);
            Lieur.AfficheDebit();
        }

        /// <summary>
        /// La journée de vente d'aujourd'hui de la caisse 1 du magasin du poste (ouverte si besoin)
        /// </summary>
        private static MetierJourneeVente JourneeDuJour()
        {
            using (ContexteFrontEnd c = new ContexteFrontEnd(null))
            {
                long magasin = SGBDM.Replicateur.CurrentService.NoMagasin;
                object no = RequeteSQL.Valeur("SELECT min(no_entvte) FROM entvte WHERE no_magasin = @p0 AND date_vte = current_date AND caisse = 1 AND NOT cloture", magasin);
                if (no == null)
                {
                    RepGestionBase.Replication.MagicNumber m = new RepGestionBase.Replication.MagicNumber();
                    c.SendToReplicateur(new RepGestionBase.Replication.InstructionInsert("entvte", m, new RepGestionBase.Replication.Field("no_magasin", magasin),
                        new RepGestionBase.Replication.Field("date_vte", DateTime.Today), new RepGestionBase.Replication.Field("caisse", 1),
                        new RepGestionBase.Replication.Field("ouverture", DateTime.Now)));
                    no = m.Id;
                }
                return MetierJourneeVente.LoadEntVte(c, (long)no, true, true);
            }
        }

        public Form GetForm()
        {
            return this;
        }

        /// <summary>
        /// Le mode d'impression en fin de vente : 0 sans ticket, 1 ticket, 2 facture au membre, 3 ticket et ticket sans prix, 4 ticket et ticket forcé
        /// </summary>
        public int Ticket
        {
            get { return _Ticket.SelectedIndex; }
        }

        /// <summary>
        /// La détaxe SolPay de la vente : la demande, le choix de la condition et du mode de remboursement, puis
        /// l'adresse du formulaire en ligne ("" si aucun n'est choisi, ou si le service refuse : le caissier en est averti)
        /// </summary>
        public object GetUrlSolPay(MetierDebit MetierDebit)
        {
            try
            {
                return Detaxe(MetierDebit);
            }
            catch (WebException e)
            {
                MessageBox.Show(this, "La détaxe SolPay est refusée : " + e.Message, "Détaxe", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
        }

        /// <summary>
        /// La détaxe de la vente enregistrée ; le jeton de détaxe va à son dernier règlement
        /// </summary>
        private string Detaxe(MetierDebit MetierDebit)
        {
            using (ContexteFrontEnd c = new ContexteFrontEnd(null))
            {
                SolPayApi.POSSoftBeginRequestDetaxResult offre;
                string token = SolPayApi.AddDetaxe(c, MetierDebit, out offre);
                List<SolPayApi.POSSoftBeginRequestDetaxResult.ConditionMode> choix = offre.GetListeDetaxe();
                using (AvTextBox.FenetreRecherche f = new AvTextBox.FenetreRecherche("Détaxe", new[] { "Condition", "Mode", "Remboursement" },
                    choix.Select((cm, i) => new object[] { i, cm.LabelCondition, cm.LabelMode, cm.RefundAmount }).ToList(), Size.Empty))
                {
                    if (f.ShowDialog(this) != DialogResult.OK)
                        return "";
                    SolPayApi.POSSoftBeginRequestDetaxResult.ConditionMode cm = choix[(int)f.Choisi[0]];
                    MetierDebit.ModReg r = MetierDebit.LesRegs.Last();
                    string url = SolPayApi.FinaliseDetaxe(c, MetierDebit, token, r, cm.IdCondition.ToString(), cm.IdMode);
                    c.SendToReplicateur(new InstructionUpdate("modreg", new[] { new Field("transacid", r.TransacId) }, r.No_ModReg.ToString()));
                    return url;
                }
            }
        }

        /// <summary>
        /// Montre les lignes, les règlements et le total de la vente
        /// </summary>
        public void Affiche(MetierDebit MetierDebit, List<LigneVente> Lignes)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => Affiche(MetierDebit, Lignes)));
                return;
            }
            MetierTicket.TypeDuTri[] tris;
            using (ContexteFrontEnd c = new ContexteFrontEnd(null))
                tris = Lieur._GetTypesTriPrepVente(c, null);
            TicketVente.GetListeTickNb().Affiche(tris == null ? Lignes : Lignes.OrderBy(l => Array.IndexOf(tris, l.GetTypeDuTri())).ToList());
            ListReglement.Affiche(MetierDebit.LesRegs);
            _Total.Text = string.Format("Total : {0:0.00}", MetierDebit.GetTotalTTC());
        }

        public void AfficheReste(decimal Reste)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => AfficheReste(Reste)));
                return;
            }
            _ResteAPayer = Reste;
            _Reste.Text = string.Format("Reste : {0:0.00}", Reste);
        }

        /// <summary>
        /// Règle le reste en espèces
        /// </summary>
        private void Espece()
        {
            Regle("ESP");
        }

        /// <summary>
        /// Règle le reste dans ce mode (le code du règlement, TypeModReg)
        /// </summary>
        private void Regle(string Code)
        {
            if (_ResteAPayer <= 0)
                return;
            Lieur._MetierDebit.AddModReg(Code, _ResteAPayer);
            Lieur.AfficheDebit();
        }

        /// <summary>
        /// Règle par un bon donné par son code : le bon rendu par le client règle sa valeur ; si la vente doit au client
        /// (reste négatif), le bon lui est émis pour ce reste
        /// </summary>
        private void Bon()
        {
            string code;
            if (_ResteAPayer == 0 || (code = Saisir("Code du bon")) == null || code == "")
                return;
            object valeur = _ResteAPayer < 0 ? _ResteAPayer : RequeteSQL.Valeur("SELECT montant FROM bon WHERE code = @p0", code);
            if (valeur == null)
                new VCtrlHotSpot(ControlRecherche, 150994959);
            else
                Lieur._MetierDebit.AddModReg("BON", (decimal)valeur).Bon = new GestionVte.Bons.MetierBon { Code = code, Montant = Math.Abs((decimal)valeur) };
            Lieur.AfficheDebit();
        }

        /// <summary>
        /// Marque la ligne en cours défectueuse, avec le message saisi (imprimé en fin de vente) ; sans ligne en cours, rien
        /// </summary>
        private void Defectueux()
        {
            LigneVente l = Vente.CurrentRecord == null ? null : Vente.CurrentRecord.Metier as LigneVente;
            string message;
            if (l == null || (message = Saisir("Article défectueux")) == null)
                return;
            l.DetVte.Defectueux = true;
            l.DetVte.MessageDefectueux = message;
            l.DetVte.IsMessageDefectueux = message != "";
        }

        /// <summary>
        /// Le texte saisi dans une petite fenêtre de ce titre (null si elle est fermée sans être validée)
        /// </summary>
        private string Saisir(string Titre)
        {
            using (VForm f = new VForm { Text = Titre, ClientSize = new Size(240, 64), StartPosition = FormStartPosition.CenterParent })
            {
                VTextBox t = new VTextBox { Bounds = new Rectangle(8, 8, 224, 22) };
                VegaControl.Templates.VButtonTemplate ok = new VegaControl.Templates.VButtonTemplate
                    { ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Valider, Location = new Point(136, 34), DialogResult = DialogResult.OK };
                f.Controls.AddRange(new Control[] { t, ok });
                f.AcceptButton = ok;
                return f.ShowDialog(this) == DialogResult.OK ? t.Text.Trim() : null;
            }
        }

        /// <summary>
        /// Les devis et commandes client à charger dans le panier (ceux qui ont des lignes à livrer)
        /// </summary>
        private void Commandes()
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT e.no_entcdecli, e.type FROM entcdecli AS e JOIN detcdecli AS d USING(no_entcdecli) " +
                "WHERE e.type IN (@p0, @p1) GROUP BY e.no_entcdecli HAVING sum(d.qte - d.qte_livree) > 0 ORDER BY e.no_entcdecli",
                (int)TypeCdeClient.DEVIS, (int)TypeCdeClient.COMMANDE);
            using (AvTextBox.FenetreRecherche f = new AvTextBox.FenetreRecherche("Devis et commandes client", new[] { "Commande", "Type" },
                l.Select(d => new object[] { d["no_entcdecli"], d["no_entcdecli"], (TypeCdeClient)(int)d["type"] }).ToList(), Size.Empty))
                if (f.ShowDialog(this) == DialogResult.OK)
                    Lieur.RechercheCodeScan(this, new BrowseEventDataArgs(new object[] { f.Choisi[0] }));
        }

        /// <summary>
        /// Enregistre la vente réglée puis passe à l'impression de fin de vente
        /// </summary>
        private void Encaisser()
        {
            if (_ResteAPayer > 0 || !Lieur._MetierDebit.GetDetVtes().Any())
                return;
            MetierDebit md = Lieur._MetierDebit;
            SGBDM.Action(this, c => md.Sauvegarde(c), t => Lieur._PreVidage(this, null));
        }
    }

    /// <summary>
    /// La saisie des lignes de la vente : la ligne en cours
    /// </summary>
    public class SaisieVente
    {
        public Enregistrement CurrentRecord;
    }

    /// <summary>
    /// Un enregistrement de la saisie : son objet métier
    /// </summary>
    public class Enregistrement
    {
        public readonly object Metier;

        public Enregistrement(object Metier)
        {
            this.Metier = Metier;
        }
    }

    /// <summary>
    /// Le ticket de la vente
    /// </summary>
    public class TicketVente : UserControl
    {
        private readonly ListeTickNb _Liste = new ListeTickNb { Dock = DockStyle.Fill };

        public TicketVente()
        {
            Controls.Add(_Liste);
        }

        public ListeTickNb GetListeTickNb()
        {
            return _Liste;
        }
    }

    /// <summary>
    /// Les lignes du ticket : code, quantité, prix, total, message ; la ligne de ticket est la référence de chaque ligne
    /// </summary>
    public class ListeTickNb : BListView
    {
        private List<LigneVente> _Lignes = new List<LigneVente>();

        public ListeTickNb()
        {
            Columns.AddRange(new BColumnHeader[] { new BColumnHeader { Text = "Code", Width = 110 }, new BColumnHeader { Text = "Qté", Width = 40 },
                new BColumnHeader { Text = "Prix", Width = 70 }, new BColumnHeader { Text = "Total", Width = 70 }, new BColumnHeader { Text = "", Width = 160 } });
        }

        public void Affiche(List<LigneVente> Lignes)
        {
            _Lignes = new List<LigneVente>(Lignes);
            Items.Clear();
            foreach (LigneVente l in _Lignes)
            {
                Items.Add(new BListViewItem(Columns.Count + 1));
                RowEditMetier(Items.Count - 1, l.GetMetierDetTicket());
            }
            Rafraichir();
        }

        /// <summary>
        /// Le numéro de la ligne de cette ligne de ticket (-1 si elle n'y est pas)
        /// </summary>
        public int GetNoEnreg(object Metier)
        {
            return _Lignes.FindIndex(l => l.GetMetierDetTicket() == Metier);
        }

        /// <summary>
        /// Remontre la ligne Idx avec sa ligne de ticket
        /// </summary>
        public void RowEditMetier(int Idx, object Metier)
        {
            if (Idx < 0 || Idx >= Items.Count)
                return;
            BListViewItem i = Items[Idx];
            MetierDebit.DetVte dv = _Lignes[Idx].DetVte;
            i.data[0].donnee = dv.Code;
            i.data[1].donnee = dv.QT_Vte;
            i.data[2].donnee = string.Format("{0:0.00}", dv.PVTSaisie);
            i.data[3].donnee = string.Format("{0:0.00}", dv.PVTTTC_Reel);
            i.data[4].donnee = ((MetierDetTicket)Metier).MessageReservation;
            i.data[5].donnee = Metier;
            Invalidate();
        }
    }

    /// <summary>
    /// Les règlements de la vente ; SelectReference choisit la ligne d'un règlement
    /// </summary>
    public class ListeReglements : BListView
    {
        private List<MetierDebit.ModReg> _Regs = new List<MetierDebit.ModReg>();

        public void Affiche(List<MetierDebit.ModReg> Regs)
        {
            _Regs = new List<MetierDebit.ModReg>(Regs);
            Items.Clear();
            foreach (MetierDebit.ModReg r in _Regs)
            {
                BListViewItem i = new BListViewItem(3);
                i.data[0].donnee = r.Code;
                i.data[1].donnee = string.Format("{0:0.00}", r.Rg);
                i.data[2].donnee = r;
                Items.Add(i);
            }
            Rafraichir();
        }

        public object SelectReference
        {
            set { SelectedIndex = _Regs.IndexOf(value as MetierDebit.ModReg); }
        }

        /// <summary>
        /// Donne la main à la liste (ou la lui retire)
        /// </summary>
        public bool ActiveFocus
        {
            set
            {
                if (value)
                    Focus();
            }
        }
    }
}
