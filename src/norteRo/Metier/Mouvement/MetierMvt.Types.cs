using System;
using System.Collections.Generic;
using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierMvt
    {
        /// <summary>
        /// Sous-type d'un mouvement (mvtmagasin.soustype) : la nature du mouvement dans les 16 bits bas,
        /// les options de calcul au-dessus.
        /// </summary>
        public enum TypeUniversalMvt
        {
            Aucun = 0,
            EmissionRet = 1,
            ReceptionRet = 2,
            RetrocessionAvoir = 3,
            ReceptionAchTra = 4,
            ReceptionAchCdeTra = 5,
            PrepaVteCdeTra = 6,
            EmissionVteTra = 7,
            EmissionVteCdeTra = 8,
            EmissionTra = 9,
            ReceptionTra = 10,
            CommandInterne = 11,
            PrepaTra = 12,
            CommandInterneVte = 13,
            PrepaTraVte = 14,
            AcceptePrixPublicSaisi = 0x10000,
            CalculsCoefficientsSur5Decimales = 0x20000
        }

        /// <summary>Nature seule d'un sous-type, sans ses options.</summary>
        public const int MasqueNature = 0xFFFF;

        public enum PolitiqueDeSaisie
        {
            Aucune,
            Saisie
        }

        public enum CloneType
        {
            Annule,
            CollectionMagasin,
            Brouillon
        }

        /// <summary>
        /// Nature réelle d'une entête de mouvement d'un magasin (mvtmagasin.typeent).
        /// </summary>
        public enum TypeRealMvt
        {
            ReceptionFournisseur = 1,
            AjustementStock = 2,
            CommandeFournisseur = 3,
            EmissionStock = 4,
            ReceptionStock = 5,
            CommmandeClient = 6,
            VenteClient = 7
        }

        [Flags]
        public enum SaisiePrix
        {
            FixePc = 1,
            FixePv = 2
        }

        /// <summary>
        /// Une ligne à importer dans un bon de transfert : un modèle/critère envoyé d'un magasin à un autre, par taille.
        /// </summary>
        public class LigneTra
        {
            public class CTailles
            {
                public int Ordre;
                public int Qte;
                public long No_LibTaille;

                public CTailles(int Ordre)
                {
                    this.Ordre = Ordre;
                }
            }

            public string No_MagasinE = "";
            public string No_MagasinR = "";
            public string No_CritMod = "";
            public string No_Collection = "";
            public DateTime DateTra = DateTime.Today;
            /// <summary>Quantités par taille, par article.</summary>
            public Dictionary<string, CTailles> Tailles = new Dictionary<string, CTailles>();
            /// <summary>Tag des commandes clients liées.</summary>
            public string TagCde = "";
            /// <summary>Tag des entêtes de transfert créées.</summary>
            public string TagTra = "";
            public TypeUniversalMvt TypeUniversalMvt = TypeUniversalMvt.Aucun;
            public int PolitiquePrixCession = -1;
            public int PolitiquePrixBoutique = -1;
            /// <summary>Ligne dont le bon est lié à celui de cette ligne.</summary>
            public LigneTra LienLigneTra = null;
            /// <summary>Entêtes des magasins auxquelles lier le bon de cette ligne.</summary>
            public List<MagicField> No_MvtMagasinsLien = new List<MagicField>();

            public LigneTra()
            {
            }
        }
    }
}
