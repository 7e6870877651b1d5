using System;
using System.Configuration;
using System.Windows.Forms;
using LienSGBDM;

namespace Enterprise
{
    /// <summary>
    /// The start of the program: connects to the database, loads the plugins and opens the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            SGBDM.Connecter(ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString);
            Application.EnableVisualStyles();
            Application.Run(new FenetrePrincipale(PlugIns.Plugin.LoadAll(typeof(Program).Assembly)));
            return 0;
        }
    }
}
