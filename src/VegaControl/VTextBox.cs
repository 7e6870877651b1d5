using System;
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A text box of the program's control library. PressTabKey lets its handler keep the focus when Tab is pressed.
    /// </summary>
    public class VTextBox : TextBox
    {
        /// <summary>
        /// The Tab key pressed in the text box; Cancel keeps the focus in it.
        /// </summary>
        public class EventArgTab : EventArgs
        {
            public bool Cancel { get; set; }
        }

        public event EventHandler<EventArgTab> PressTabKey;

        public bool ForceColor { get; set; }

        /// <summary>
        /// Text shown inside the empty box.
        /// </summary>
        public string TextInterieur { get; set; }

        /// <summary>
        /// Lets the box take any background colour, the transparent ones too.
        /// </summary>
        public bool SupportTransparency
        {
            get { return GetStyle(ControlStyles.SupportsTransparentBackColor); }
            set { SetStyle(ControlStyles.SupportsTransparentBackColor, value); }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & ~Keys.Shift) == Keys.Tab && PressTabKey != null)
            {
                EventArgTab e = new EventArgTab();
                PressTabKey(this, e);
                if (e.Cancel)
                    return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
