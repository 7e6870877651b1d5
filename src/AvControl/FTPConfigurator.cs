using System;
using System.Drawing;
using System.Windows.Forms;
using LoadResources;
using VegaControl;

namespace AvControl
{
    /// <summary>
    /// An FTP location: server, port, user, password and folder, given and taken as one URL
    /// (ftp://user:password@server:port/folder).
    /// </summary>
    public class FTPConfigurator : VUserControl
    {
        private readonly VTextBox vServeur = new VTextBox();
        private readonly VNumericUpDown vPort = new VNumericUpDown();
        private readonly VTextBox vUtilisateur = new VTextBox();
        private readonly VTextBox vMotDePasse = new VTextBox();
        private readonly VTextBox vDossier = new VTextBox();

        public FTPConfigurator()
        {
            vPort.Maximum = 65535;
            vPort.Value = 21;
            vMotDePasse.UseSystemPasswordChar = true;
            string[] libelles = { "Serveur FTP", "Port", "Utilisateur", "Mot de passe", "Dossier" };
            Control[] champs = { vServeur, vPort, vUtilisateur, vMotDePasse, vDossier };
            for (int i = 0; i < champs.Length; i++)
            {
                Controls.Add(new VLabel { Text = LoadPack.Translate(libelles[i]), Location = new Point(0, 6 + i * 26), AutoSize = true });
                champs[i].SetBounds(160, 3 + i * 26, i == 1 ? 80 : 220, 20);
                Controls.Add(champs[i]);
            }
        }

        public string URL
        {
            get
            {
                if (vServeur.Text.Trim() == "")
                    return "";
                UriBuilder u = new UriBuilder("ftp", vServeur.Text.Trim(), (int)vPort.Value, vDossier.Text.Trim());
                u.UserName = Uri.EscapeDataString(vUtilisateur.Text);
                u.Password = Uri.EscapeDataString(vMotDePasse.Text);
                return u.Uri.AbsoluteUri;
            }
            set
            {
                Uri u;
                if (string.IsNullOrEmpty(value) || !Uri.TryCreate(value, UriKind.Absolute, out u))
                {
                    vServeur.Text = vUtilisateur.Text = vMotDePasse.Text = vDossier.Text = "";
                    vPort.Value = 21;
                    return;
                }
                string[] compte = u.UserInfo.Split(new[] { ':' }, 2);
                vServeur.Text = u.Host;
                vPort.Value = u.Port < 0 ? 21 : u.Port;
                vUtilisateur.Text = Uri.UnescapeDataString(compte[0]);
                vMotDePasse.Text = compte.Length > 1 ? Uri.UnescapeDataString(compte[1]) : "";
                vDossier.Text = Uri.UnescapeDataString(u.AbsolutePath.TrimStart('/'));
            }
        }
    }
}
