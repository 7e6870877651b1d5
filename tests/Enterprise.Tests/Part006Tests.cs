/*
 * Exercises tax-free refunds (detaxe) through SolPayApi against a SolPay service that is started
 * for each test. The constructor finds a free local port, starts SolPay.exe under mono on it and
 * waits for its first line of output. Ctx saves the service address, store key, login and password
 * as user settings in a business context. Vente writes a sale of three items at two VAT rates,
 * paid in full with a 'dtx' payment. The tests then cover the full add-and-finalise round trip, a
 * refused password and lines that carry no VAT.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using evroBex;
using LienSGBDM;
using Parametre;
using RepGestionBase;
using solsaVex.ExternalApi;
using Xunit;

namespace Enterprise.Tests
{
    public class Part006Tests : IDisposable
    {
        private readonly Process _SolPay;
        private readonly string _Adresse;

        public Part006Tests()
        {
            SGBDM.Connecter(ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString);
            // Binding to port 0 lets the system pick a free port. The listener is stopped so that
            // SolPay can bind that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolPay.exe");
            _SolPay = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the service writes its first line, so no request is sent before it has
            // started.
            _SolPay.StandardOutput.ReadLine();
            _Adresse = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            // Kills the service started for this test.
            _SolPay.Kill();
            _SolPay.Dispose();
        }

        private ContexteMetier Ctx(string Utilisateur, string MotDePasse)
        {
            // Saves the SolPay settings under the given user name. The context then gets a fresh
            // ParamsValues for the same user, so the settings are read back from what Sauvegarde
            // stored.
            ParamsValues p = new ParamsValues(Utilisateur);
            p.SetValue("ParamsSolPayAdresseServeur", _Adresse);
            p.SetValue("ParamsolPayKeyMagasin", "MAGASIN01");
            p.SetValue("ParamsolPayLogin", "caisse");
            p.SetValue("ParamsolPayPW", MotDePasse);
            ContexteMetier ctx = new ContexteFrontEnd(null);
            p.Sauvegarde(ctx);
            ctx.UserParams = new ParamsValues(Utilisateur);
            return ctx;
        }

        private static long Vente()
        {
            // A sale line with three details: 120 and 60 at rate 1.2, and 42.20 at rate 1.055. The
            // 'dtx' payment of 222.20 equals their sum.
            long lig = Convert.ToInt64(Outils.Sql("INSERT INTO ligvte (n_debit) VALUES (@p0) RETURNING no_ligvte", 601L));
            foreach (var d in new[] { new[] { 1.2m, 120.00m }, new[] { 1.2m, 60.00m }, new[] { 1.055m, 42.20m } })
                Outils.Sql("INSERT INTO detvte (no_ligvte, qt_vte, pvtttc_reel, taxe1) VALUES (@p0, 1, @p1, @p2)", lig, d[1], d[0]);
            Outils.Sql("INSERT INTO modreg (no_ligvte, code, rg) VALUES (@p0, 'dtx', @p1)", lig, 222.20m);
            return lig;
        }

        [Fact]
        public void Detaxe_AddThenFinalise_SendsTheVatTotalsAndKeepsTheDetaxToken()
        {
            using (ContexteMetier ctx = Ctx("essai-solpay", "solpay"))
            {
                MetierDebit debit = MetierDebit.LoadFromLigVte(ctx, Vente());
                SolPayApi.POSSoftBeginRequestDetaxResult offre;
                string token = SolPayApi.AddDetaxe(ctx, debit, out offre);

                // The refund offer is expected to hold exactly one choice in mode ESP.
                var choix = offre.GetListeDetaxe().Single(cm => cm.IdMode == "ESP");
                Assert.Equal(25.76m, choix.RefundAmount);
                MetierDebit.ModReg modreg = debit.LesRegs[0];
                string url = SolPayApi.FinaliseDetaxe(ctx, debit, token, modreg, choix.IdCondition.ToString(), choix.IdMode);

                // FinaliseDetaxe must give back the service page of the transaction whose id it
                // stored in TransacId.
                Assert.Equal(_Adresse + "detaxe/" + modreg.TransacId, url);
                string page = new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(url);
                // Totals per rate: 120 + 60 = 180 at 20%, and 42.20 at 5.5%.
                Assert.Contains("<td>TVA 20%</td><td>180.00</td>", page);
                Assert.Contains("<td>TVA 5.5%</td><td>42.20</td>", page);
                Assert.Contains("(" + choix.IdCondition + ")", page);
                Assert.Contains("(ESP)", page);
            }
        }

        [Fact]
        public void Detaxe_WrongPassword_IsRefusedByTheService()
        {
            using (ContexteMetier ctx = Ctx("essai-solpay-faux", "faux"))
            {
                MetierDebit debit = MetierDebit.LoadFromLigVte(ctx, Vente());
                SolPayApi.POSSoftBeginRequestDetaxResult offre;
                // With the wrong password the service answers 401, which surfaces as a
                // WebException.
                WebException e = Assert.Throws<WebException>(() => SolPayApi.AddDetaxe(ctx, debit, out offre));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)e.Response).StatusCode);
            }
        }

        [Fact]
        public void Detaxe_LinesWithoutTheirVat_GetTheServiceErrorStatus()
        {
            using (ContexteMetier ctx = Ctx("essai-solpay-sans-tva", "solpay"))
            {
                long lig = Vente();
                // With taxe1 set to 0 on every detail, the service answers 500.
                Outils.Sql("UPDATE detvte SET taxe1 = 0 WHERE no_ligvte = @p0", lig);
                MetierDebit debit = MetierDebit.LoadFromLigVte(ctx, lig);
                SolPayApi.POSSoftBeginRequestDetaxResult offre;
                WebException e = Assert.Throws<WebException>(() => SolPayApi.AddDetaxe(ctx, debit, out offre));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)e.Response).StatusCode);
            }
        }
    }
}
