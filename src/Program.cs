using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LienSGBDM;
using ralrifen_Systeme.Utilitaire;
using RepGestionBase;

namespace Enterprise
{
    /// <summary>
    /// The start of the program: connects to the database, loads the user's parameters, loads the plugins and opens the main window.
    /// With "--cron Task [args.xml]", runs the scheduled task once instead; with "--exemple Type", opens the example
    /// window of that name among <see cref="Exemples"/> (the library pieces that no window of the program places).
    /// </summary>
    public static class Program
    {
        /// <summary>The example windows that "--exemple" opens (README): those of the library pieces that no screen places.</summary>
        public static readonly string[] Exemples = { "AvTextBox.ExempleAvTextBox", "Referencier.Utilitaires.ExempleBMarque", "PlugIn.ExempleIEClient" };

        [STAThread]
        public static int Main(string[] args)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = LoadResources.LoadPack.CurrentCulture;
            SGBDM.Connecter(ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString);
            Parametre.CurrentUser.Params = new Parametre.ParamsValues(Parametre.Params.UserLocal);
            if (args.Length >= 2 && args[0] == "--cron")
                return Cron(args[1], args.Length > 2 ? args[2] : null);
            Application.EnableVisualStyles();
            if (args.Length >= 2 && args[0] == "--exemple")
            {
                if (!Exemples.Contains(args[1]))
                {
                    Console.Error.WriteLine("Fenêtre d'exemple inconnue : " + args[1]);
                    return 2;
                }
                Application.Run((Form)Activator.CreateInstance(typeof(Program).Assembly.GetType(args[1], true)));
                return 0;
            }
            Application.Run(new FenetrePrincipale(PlugIns.Plugin.LoadAll(typeof(Program).Assembly)));
            return 0;
        }

        /// <summary>
        /// The scheduler's part of one run: the task found by name, its arguments read from the XML file, a context on
        /// the database, then its message mailed and printed with its error flag.
        /// </summary>
        public static int Cron(string Tache, string FichierArgs)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(CronTache).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == Tache || t.FullName == Tache));
            if (type == null)
            {
                Console.Error.WriteLine("Tâche inconnue : " + Tache);
                return 2;
            }
            CronTache tache = (CronTache)Activator.CreateInstance(type);
            if (FichierArgs != null)
                tache.ChargerArguments(File.ReadAllText(FichierArgs));
            CronTache.CronTacheRunOutArgs OutArgs;
            using (ContexteReplicateur ctx = new ContexteReplicateur(SGBDM.ListeConnexions, new TemplateObjet.ProgressTraitment()))
                OutArgs = tache.Executer(ctx);
            string mail = Courrier.Envoyer(type.Name + (OutArgs.IsError ? " : erreur" : ""), OutArgs.Message);
            Console.WriteLine(OutArgs.Message);
            Console.WriteLine("IsError : " + OutArgs.IsError);
            Console.WriteLine("Mail : " + mail);
            return OutArgs.IsError ? 1 : 0;
        }
    }
}
