/*
 * Loads customer orders by number from entcdecli (the header) and detcdecli (the details). Detail
 * rows are grouped into one LigneCommandeClient per no_critmod, and each line keeps one
 * DetailLigneCommandeClient per detail row with the quantity still to deliver and the unit price.
 * Each loaded order's type is also recorded in the shared static CreateCarts.NosCdestypes.
 * Enumerating an order yields its lines in the order their first detail was read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DesignProgress;
using LienSGBDM;
using RepGestionSQL;
using TemplateObjet.ParamsControl;

namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Une commande client (devis, commande, réservation) : son client et ses lignes, une par produit (critère)
    /// </summary>
    public class CommandeClient : IEnumerable<LigneCommandeClient>
    {
        /// <summary>
        /// Le client de la commande
        /// </summary>
        public class ClientCommande
        {
            public string NoMembre = "";
        }

        public string NoCde;
        public TypeCdeClient CdeClient;
        public ClientCommande Client = new ClientCommande();
        private readonly List<LigneCommandeClient> _Lignes = new List<LigneCommandeClient>();

        /// <summary>
        /// Charge les commandes de ces numéros ; elles sont mises dans le panier en cours (CreateCarts)
        /// </summary>
        public static CommandeClient[] CreateFromNoCdesClient(Traitment Source, ISqlConnectionsPool Pool, IParamsValues Params, string[] NoCdes)
        {
            List<CommandeClient> l = new List<CommandeClient>();
            // Each number goes through long.Parse, so a non-numeric string throws. A number with
            // no header row adds nothing, so the returned array can be shorter than NoCdes.
            foreach (string no in NoCdes)
                foreach (Dictionary<string, object> e in RequeteSQL.Lire("SELECT no_entcdecli, no_membre, type FROM entcdecli WHERE no_entcdecli = @p0", long.Parse(no)))
                {
                    // Cancellation is checked once per order header when a Source is given; a null
                    // Source is allowed.
                    if (Source != null)
                        Source.CancelCheck();
                    // The int type column is cast straight to the enum, e.g. 1 gives COMMANDE.
                    // NoCde keeps the number as it was passed in.
                    CommandeClient cc = new CommandeClient { NoCde = no, CdeClient = (TypeCdeClient)(int)e["type"] };
                    cc.Client.NoMembre = e["no_membre"] == null ? "" : e["no_membre"].ToString();
                    // reste is qte - qte_livree, so a size ordered 5 times with 2 delivered gives
                    // 3. Ordering by no_detcdecli fixes the order in which lines are created.
                    foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT no_detcdecli, no_critmod, no_libtaille, qte - qte_livree AS reste, pvuttc " +
                        "FROM detcdecli WHERE no_entcdecli = @p0 ORDER BY no_detcdecli", long.Parse(no)))
                    {
                        string critmod = d["no_critmod"].ToString();
                        // This is a linear search over the lines so far: details with critmod A,
                        // B, A give two lines, with A holding two details.
                        LigneCommandeClient lc = cc._Lignes.FirstOrDefault(x => x.Produit.NoCritmod == critmod);
                        if (lc == null)
                            cc._Lignes.Add(lc = new LigneCommandeClient(critmod));
                        lc.Details.Add(new DetailLigneCommandeClient((int)d["reste"], d["no_libtaille"].ToString(), (decimal)d["pvuttc"]));
                    }
                    // The indexer overwrites, so loading the same number twice leaves one entry.
                    // The dictionary is static and is not cleared here, so it builds up across
                    // calls.
                    CreateCarts.NosCdestypes[no] = cc.CdeClient;
                    l.Add(cc);
                }
            return l.ToArray();
        }

        public IEnumerator<LigneCommandeClient> GetEnumerator() { return _Lignes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
