/*
 * Lets the user edit the XML argument file of a scheduled task through that task's own settings
 * control. The task list is built by reflection, and Open creates a fresh control of the chosen
 * type, fills it from the file and only then enables Save. Save asks the control for its XML,
 * writes the file only when that XML is not empty, then calls PostData with the current user's
 * profile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LienSGBDM;
using LoadResources;
using VegaControl;

namespace RepGestionBase.Utilitaire.TacheCron
{
    /// <summary>
    /// The settings of a scheduled task: its settings control opens the task's argument file (the XML that
    /// "Enterprise.exe --cron Task file" reads) and saves it back when its fields are right.
    /// </summary>
    public class FenetreArgumentsTache : AvForm.VForm
    {
        private readonly ComboBox vTache = new ComboBox();
        private readonly VTextBox vFichier = new VTextBox();
        private readonly VButton vParcourir = new VButton();
        private readonly VButton vOuvrir = new VButton();
        private readonly VButton vEnregistrer = new VButton();
        private readonly VPanel vPanel = new VPanel();
        private ICronConfControl _Controle;

        public FenetreArgumentsTache()
        {
            Text = LoadPack.Translate("Arguments d'une tâche planifiée");
            ClientSize = new Size(740, 560);
            vTache.DropDownStyle = ComboBoxStyle.DropDownList;
            // Lists the concrete types of the interface's assembly that are both controls and
            // settings controls, sorted by full name; the names are kept so Open can turn them
            // back into types.
            vTache.Items.AddRange(typeof(ICronConfControl).Assembly.GetTypes()
                .Where(t => typeof(ICronConfControl).IsAssignableFrom(t) && typeof(Control).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => t.FullName).OrderBy(n => n).ToArray());
            // With no such type the list stays without a selection, and Open then does nothing.
            if (vTache.Items.Count > 0)
                vTache.SelectedIndex = 0;
            vTache.SetBounds(12, 12, 300, 21);
            vFichier.SetBounds(12, 40, 560, 20);
            vParcourir.Text = "...";
            vParcourir.SetBounds(576, 39, 30, 22);
            vParcourir.Click += vParcourir_Click;
            vOuvrir.Text = LoadPack.Translate("Ouvrir");
            vOuvrir.SetBounds(612, 39, 116, 22);
            vOuvrir.Click += vOuvrir_Click;
            vPanel.SetBounds(12, 70, 716, 446);
            vPanel.BorderStyle = BorderStyle.FixedSingle;
            vEnregistrer.Text = LoadPack.Translate("Enregistrer");
            vEnregistrer.SetBounds(612, 526, 116, 24);
            // Stays off until Open has created a settings control for Save to use.
            vEnregistrer.Enabled = false;
            vEnregistrer.Click += vEnregistrer_Click;
            Controls.AddRange(new Control[] { vTache, vFichier, vParcourir, vOuvrir, vPanel, vEnregistrer });
        }

        private void vParcourir_Click(object sender, EventArgs e)
        {
            // CheckFileExists is off so a file that does not exist yet can be named for a new
            // task.
            using (OpenFileDialog d = new OpenFileDialog { CheckFileExists = false, Filter = "XML|*.xml|*|*" })
                if (d.ShowDialog(this) == DialogResult.OK)
                    vFichier.Text = d.FileName;
        }

        /// <summary>
        /// Shows the file's arguments in a new settings control of the chosen task (a missing file is a new task).
        /// </summary>
        private void vOuvrir_Click(object sender, EventArgs e)
        {
            // A blank path or no chosen task leaves the current control in place.
            if (vTache.SelectedItem == null || vFichier.Text.Trim() == "")
                return;
            vPanel.Controls.Clear();
            // Activator.CreateInstance needs a public parameterless constructor on the chosen
            // type.
            Control c = (Control)Activator.CreateInstance(typeof(ICronConfControl).Assembly.GetType((string)vTache.SelectedItem));
            c.Dock = DockStyle.Fill;
            vPanel.Controls.Add(c);
            _Controle = (ICronConfControl)c;
            // A missing file gives the control an empty string, which the interface reads as a new
            // task.
            _Controle.LoadFromString(File.Exists(vFichier.Text) ? File.ReadAllText(vFichier.Text) : "");
            vEnregistrer.Enabled = true;
        }

        private void vEnregistrer_Click(object sender, EventArgs e)
        {
            string xml = _Controle.SaveToString();
            // An empty result means a field is wrong and the control shows it, so nothing is
            // written and PostData is not called.
            if (xml == "")
                return;
            File.WriteAllText(vFichier.Text, xml);
            _Controle.PostData(SGBDM.Replicateur.CurrentUser.No_Profil);
        }
    }
}
