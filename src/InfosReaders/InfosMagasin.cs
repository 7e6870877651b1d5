/*
 * Reads the stores of the database into a collection that finds them by store number.
 * SGBDM.Magasins runs this read again on each access, and InfosVendeur links each vendor to one of
 * these stores.
 */
using RepGestionSQL;
using TemplateObjet.API;
using TemplateObjet.ParamsControl;

namespace InfosReaders
{
    /// <summary>
    /// A store (table magasin): its number, its name, its currency and its opening days.
    /// </summary>
    public class InfosMagasin
    {
        public string NoMagasin;
        public string Nom;
        public Monnaie Monnaie = new Monnaie();
        /// <summary>
        /// Every store gets the same default opening days, matching Globales.CurrentTypeMagasin;
        /// the query does not read them from the table.
        /// </summary>
        public FormatDate.JourBase JourOuvertures = FormatDate.JourBase.Ouvrable | FormatDate.JourBase.Dimanche;

        public string ToString(IParamsValues UserParams)
        {
            return Nom;
        }

        /// <summary>
        /// The stores of the database.
        /// </summary>
        public static InfosReaderCollection<InfosMagasin> CreateFromBase(ISqlConnectionsPool Pool)
        {
            InfosReaderCollection<InfosMagasin> l = new InfosReaderCollection<InfosMagasin>(m => m.NoMagasin);
            SQLDirectReader r = new SQLDirectReader(Pool, "SELECT no_magasin, nom FROM magasin ORDER BY no_magasin");
            r.DatasTraitment += (lecteur, res) =>
            {
                // A null name becomes an empty string, so ToString returns a non-null name for
                // every store read here.
                while (res.DataReader.Read())
                    l.Add(new InfosMagasin { NoMagasin = res.DataReader.GetString(0), Nom = res.DataReader.IsDBNull(1) ? "" : res.DataReader.GetString(1) });
            };
            r.Execute(null);
            return l;
        }
    }
}
