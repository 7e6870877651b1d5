/*
 * For each given critmod that has no type 3 code yet, creates a code "code_modele-no_critmod",
 * links it through critcode, and sends all the inserts to the replicator in one batch.
 */
using System.Collections.Generic;
using RepGestionBase;
using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Les codes de recherche des critères : le code du modèle suivi du numéro du critère, lié à chacune de ses tailles.
    /// </summary>
    public static class SearchCodeGenerator
    {
        public static void CreateSearchCodeWithSQL(ContexteMetier ContexteMetier, List<long> No_CritMods)
        {
            Instructions ins = new Instructions();
            // Critmods that already have a type 3 code are filtered out, so repeated calls add
            // nothing new. For example, model "AB12" and critmod 45 give "AB12-45".
            ContexteMetier.SQLReader("SELECT c.no_critmod, m.code_modele || '-' || c.no_critmod FROM critmod AS c JOIN modele AS m ON(m.no_modele = c.no_modele) "
                + "WHERE c.no_critmod = ANY(@p0) AND NOT EXISTS(SELECT 1 FROM code AS s JOIN critcode AS cc ON(cc.no_code = s.no_code) WHERE cc.no_critmod = c.no_critmod AND s.type = 3)", d =>
            {
                // The same MagicNumber is used in both instructions, so the critcode row refers to
                // the code inserted just before it.
                MagicNumber code = new MagicNumber();
                ins.Add(new InstructionInsert("code", code, new Field("code", d.DataReader.GetString(1)), new Field("type", 3)));
                ins.Add(new InstInsertLienMagic("critcode", new Field[] { new MagicField("no_code", "code", code), new Field("no_critmod", d.DataReader.GetInt64(0)) }));
            }, No_CritMods.ToArray());
            // Nothing is sent when no critmod needed a code.
            if (ins.Count > 0)
                ContexteMetier.SendToReplicateur(ins);
        }
    }
}
