// Stand-in for the customer pole display: each line queued for it is written to a text file in the devices' folder
// (setting "DossierPeripheriques").
using Port;

namespace ImpressionDirect.Afficheur
{
    /// <summary>
    /// L'afficheur client du poste
    /// </summary>
    public class GestionAfficheur : Peripherique
    {
        /// <summary>
        /// La file des lignes à afficher : chacune est montrée dès qu'elle y entre
        /// </summary>
        public class FileAffichage
        {
            private readonly GestionAfficheur _Afficheur;

            public FileAffichage(GestionAfficheur Afficheur)
            {
                _Afficheur = Afficheur;
            }

            public void Enqueue(DonneeVente DonneeVente)
            {
                _Afficheur.Ecrire("ligne", string.Format("{0}{1} {2:0.00} {3}", DonneeVente.Total ? "TOTAL " : "", DonneeVente.Text,
                    DonneeVente.PrixTotal, DonneeVente.Symbole));
            }
        }

        public static GestionAfficheur AfficheurEnCours = new GestionAfficheur();

        public bool ModeVente;
        public readonly FileAffichage QueueVente;

        public GestionAfficheur()
        {
            QueueVente = new FileAffichage(this);
        }
    }
}
