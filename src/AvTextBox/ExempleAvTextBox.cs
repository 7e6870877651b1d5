using System;
using System.Drawing;
using LienSGBDM;
using norteRo.Metier.Mouvement;

namespace AvTextBox
{
    /// <summary>
    /// Example window of the part (nothing in the program places these controls): the colour picker, and the criterion
    /// picker on the first model of the database that has criteria.
    /// </summary>
    public class ExempleAvTextBox : AvForm.VForm
    {
        public ExempleAvTextBox()
        {
            Text = "AvCouleurs, AvCritere";
            ClientSize = new Size(420, 110);
            AvCouleurs couleurs = new AvCouleurs { Location = new Point(12, 12), Size = new Size(300, 25), DefaultColor = Color.White };
            couleurs.Color = Color.SteelBlue;
            AvCritere critere = new AvCritere { Location = new Point(12, 60), Size = new Size(396, 21), Checked = false };
            using (ContexteFrontEnd ctx = new ContexteFrontEnd(new TemplateObjet.ProgressTraitment()))
            {
                object no = ctx.SQLReader("SELECT min(no_modele) FROM critmod");
                if (no != null)
                    critere.SetModele(MetierModele.LoadFromModele(ctx, Convert.ToInt64(no)));
            }
            Controls.Add(couleurs);
            Controls.Add(critere);
        }
    }
}
