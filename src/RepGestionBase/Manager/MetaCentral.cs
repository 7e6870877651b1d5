// Stand-in for the client of the Méta-Central, the central reference server that supplies shared reference data
// (size grids, ...) with its own ids. It gives the state of the server (EtatServeur: the licence id of this
// installation and the prefix of imported labels) and the tags that name the central rows in this database.
namespace RepGestionBase.Manager
{
    public static class MetaCentral
    {
        /// <summary>
        /// What the Méta-Central tells of this installation.
        /// </summary>
        public class EtatServeur
        {
            public class Comportement
            {
                /// <summary>
                /// Put before the labels of imported rows.
                /// </summary>
                public string Prefix = "";
            }

            public string ServeurLicenceID = "";
            public Comportement MetaComportement = new Comportement();
        }

        /// <summary>
        /// The tag naming the central row of the given id for this installation ("" without id).
        /// </summary>
        public static string GetTag(long? No, string ServeurLicenceID)
        {
            return No.HasValue ? ("mc-" + ServeurLicenceID + "-" + No.Value).ToLower() : "";
        }

        /// <summary>
        /// Whether the tag names a central row.
        /// </summary>
        public static bool TagExiste(string Tag)
        {
            return !string.IsNullOrWhiteSpace(Tag) && Tag.StartsWith("mc-");
        }
    }
}
