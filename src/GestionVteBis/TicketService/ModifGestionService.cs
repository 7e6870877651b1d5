using System;
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using VegaControl.Templates;

namespace GestionVteBis.TicketService
{
    /// <summary>
    /// La fiche de suivi d'un service vendu : les notes pour le client ; le suivi saisi est Metier, enregistré si la fiche est validée
    /// </summary>
    public class ModifGestionService
    {
        private VForm _Fenetre;
        private readonly TextBox _Notes = new TextBox { Multiline = true, Location = new Point(8, 8), Size = new Size(300, 100) };
        private long?[] _Contexte = new long?[0];
        private MetierTicketService _Service;
        private bool _Again;

        public object Metier { get; private set; }

        public VForm CreateRecordWindow(Form Owner)
        {
            _Fenetre = new VForm { Text = "Suivi du service", ClientSize = new Size(316, 150), Owner = Owner };
            VButtonTemplate ok = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider, Location = new Point(120, 116), DialogResult = DialogResult.OK };
            VButtonTemplate annule = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(216, 116), DialogResult = DialogResult.Cancel };
            _Fenetre.Controls.AddRange(new Control[] { _Notes, ok, annule });
            _Fenetre.AcceptButton = ok;
            _Fenetre.CancelButton = annule;
            _Fenetre.FormClosing += delegate
            {
                MetierSuiviService suivi = new MetierSuiviService { NoteClients = _Notes.Lines };
                if (_Fenetre.DialogResult == DialogResult.OK)
                    suivi.Sauvegarde(_Contexte);
                Metier = suivi;
            };
            return _Fenetre;
        }

        /// <summary>
        /// Le contexte de la fiche : paramètres du service, magasin, membre, prix unitaire (x1000), ligne de vente
        /// </summary>
        public void SetBrowseContext(long?[] Contexte)
        {
            _Contexte = Contexte;
        }

        public void Init(MetierTicketService MetierTicketService)
        {
            _Service = MetierTicketService;
        }

        /// <summary>
        /// Enchaîne ou non une nouvelle fiche après celle-ci
        /// </summary>
        public void SetAgainFlag(bool Again)
        {
            _Again = Again;
        }

        /// <summary>
        /// Montre la fiche (vide pour une nouvelle)
        /// </summary>
        public void LoadData(string No)
        {
            _Fenetre.ShowDialog(_Fenetre.Owner);
        }
    }
}
