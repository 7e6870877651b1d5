using System.Linq;
using norteRo.Metier.Mouvement;
using Xunit;
using static Enterprise.Tests.Part007Tests;

namespace Enterprise.Tests
{
    public class Part007MouvementTests
    {
        [Fact]
        public void Modele_LoadedWithItsCriteriaOrOneOfThem()
        {
            long mod = (long)Sql("INSERT INTO modele (code_modele) VALUES ('M1') RETURNING no_modele");
            long n1 = (long)Sql("INSERT INTO niveau1 (libelle) VALUES ('Rouge') RETURNING no_niveau1");
            long n2 = (long)Sql("INSERT INTO niveau2 (libelle) VALUES ('Coton') RETURNING no_niveau2");
            long c1 = (long)Sql("INSERT INTO critmod (no_modele, no_niveau1, no_niveau2) VALUES (@p0, @p1, @p2) RETURNING no_critmod", mod, n1, n2);
            long c2 = (long)Sql("INSERT INTO critmod (no_modele, no_niveau1) VALUES (@p0, @p1) RETURNING no_critmod", mod, n1);
            using (var ctx = Ctx())
            {
                var m = MetierModele.LoadFromModele(ctx, mod);
                Assert.Equal(new long?[] { c1, c2 }, m.GetCritMods().Select(c => c.No_CritMod));
                Assert.Equal(new[] { "Rouge", "Coton", "" }, new[] { m.GetCritMods()[0].Niveau1, m.GetCritMods()[0].Niveau2, m.GetCritMods()[1].Niveau2 });
                Assert.Equal(c2, MetierModele.LoadFromCritMod(ctx, c2, false).GetCritMods().Single().No_CritMod);
            }
        }
    }
}
