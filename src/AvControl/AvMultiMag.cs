using System.Collections.Generic;
using System.Windows.Forms;
using InfosReaders;

namespace AvControl
{
    /// <summary>
    /// A list of the stores to tick; GetListMags gives the numbers of the ones ticked.
    /// </summary>
    public class AvMultiMag : VegaControl.VUserControl
    {
        private readonly CheckedListBox _Liste = new CheckedListBox();

        public AvMultiMag()
        {
            _Liste.Dock = DockStyle.Fill;
            _Liste.CheckOnClick = true;
            _Liste.FormattingEnabled = true;
            _Liste.Format += (s, e) => e.Value = ((InfosMagasin)e.ListItem).Nom;
            Controls.Add(_Liste);
            if (LienSGBDM.SGBDM.ListeConnexions != null)
                _Liste.Items.AddRange(LienSGBDM.SGBDM.Magasins.ToArray());
        }

        /// <summary>
        /// A control whose choice narrows this list.
        /// </summary>
        public Control LiaisonFiltre { get; set; }

        public CheckedListBox Liste { get { return _Liste; } }

        public List<string> GetListMags()
        {
            List<string> l = new List<string>();
            foreach (InfosMagasin m in _Liste.CheckedItems)
                l.Add(m.NoMagasin);
            return l;
        }
    }
}
