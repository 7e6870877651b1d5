/*
 * Reads the vendors into a collection that finds them by vendor number. Each vendor is tied to a
 * store object taken from a store collection loaded beforehand, so Magasins must be read first,
 * for example by InfosMagasin.CreateFromBase.
 */
using RepGestionSQL;

namespace InfosReaders
{
    /// <summary>
    /// A vendor (table vendeur): his number, his names and his store.
    /// </summary>
    public class InfosVendeur
    {
        public string NoVendeur;
        public string Nom;
        public string Prenom;
        public InfosMagasin Magasin;

        /// <summary>
        /// The vendors of the database, each with his store among Magasins.
        /// </summary>
        public static InfosReaderCollection<InfosVendeur> CreateFromBase(ISqlConnectionsPool Pool, InfosReaderCollection<InfosMagasin> Magasins)
        {
            // GetByNo compares numbers as exact strings, so a vendor number must be looked up
            // exactly as the database stores it.
            InfosReaderCollection<InfosVendeur> l = new InfosReaderCollection<InfosVendeur>(v => v.NoVendeur);
            SQLDirectReader r = new SQLDirectReader(Pool, "SELECT no_vendeur, nom, prenom, no_magasin FROM vendeur ORDER BY no_vendeur");
            r.DatasTraitment += (lecteur, res) =>
            {
                // A null no_magasin leaves Magasin null, and so does a number missing from
                // Magasins, since GetByNo uses List.Find.
                while (res.DataReader.Read())
                    l.Add(new InfosVendeur
                    {
                        NoVendeur = res.DataReader.GetString(0),
                        Nom = res.DataReader.IsDBNull(1) ? "" : res.DataReader.GetString(1),
                        Prenom = res.DataReader.IsDBNull(2) ? "" : res.DataReader.GetString(2),
                        Magasin = res.DataReader.IsDBNull(3) ? null : Magasins.GetByNo(res.DataReader.GetString(3))
                    });
            };
            r.Execute(null);
            return l;
        }
    }
}
