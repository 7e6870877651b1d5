using System.Collections.Generic;
using System.Windows.Forms;
using InfosReaders;

namespace AvControl
{
    /// <summary>
    /// A list of the vendors (only those with a store when OnlyWithMagasin) to tick; GetListVendeurs gives the numbers
    /// of the ones ticked.
    /// </summary>
    public class AvMultiVendeurs : VegaControl.VUserControl
    {
        private readonly CheckedListBox _Liste = new CheckedListBox();
        private bool _OnlyWithMagasin;

        public AvMultiVendeurs()
        {
            _Liste.Dock = DockStyle.Fill;
            _Liste.CheckOnClick = true;
            _Liste.FormattingEnabled = true;
            _Liste.Format += (s, e) => { InfosVendeur v = (InfosVendeur)e.ListItem; e.Value = (v.Prenom + " " + v.Nom).Trim(); };
            Controls.Add(_Liste);
            Charger();
        }

        public CheckedListBox Liste { get { return _Liste; } }

        public bool OnlyWithMagasin
        {
            get { return _OnlyWithMagasin; }
            set { _OnlyWithMagasin = value; Charger(); }
        }

        private void Charger()
        {
            _Liste.Items.Clear();
            if (LienSGBDM.SGBDM.ListeConnexions != null)
                foreach (InfosVendeur v in InfosVendeur.CreateFromBase(LienSGBDM.SGBDM.ListeConnexions, LienSGBDM.SGBDM.Magasins))
                    if (!_OnlyWithMagasin || v.Magasin != null)
                        _Liste.Items.Add(v);
        }

        public List<string> GetListVendeurs()
        {
            List<string> l = new List<string>();
            foreach (InfosVendeur v in _Liste.CheckedItems)
                l.Add(v.NoVendeur);
            return l;
        }
    }
}
