/*
 * A group that shrinks to its 21-pixel title bar and grows back. Clicking the title toggles
 * between the two states; Collapse saves the current height in _HauteurDepliee before shrinking,
 * and Expand restores it through ExpandSize. Both raise their event on every call, even when the
 * state already matched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A titled group that folds up to its title bar (Collapse) and unfolds (Expand); its controls are in vPanelContainer.
    /// </summary>
    public class VRetractGroup2 : UserControl
    {
        private readonly Label _Titre = new Label();
        private bool _IsCollapsed;
        private int _HauteurDepliee;

        public event EventHandler Collapsed;
        public event EventHandler Expanded;

        public Panel vPanelContainer { get; private set; }

        public VRetractGroup2()
        {
            vPanelContainer = new Panel();
            _Titre.Dock = DockStyle.Top;
            _Titre.Height = 21;
            _Titre.TextAlign = ContentAlignment.MiddleLeft;
            _Titre.BorderStyle = BorderStyle.FixedSingle;
            _Titre.Cursor = Cursors.Hand;
            _Titre.Click += delegate { if (IsCollapsed) Expand(); else Collapse(); };
            vPanelContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(vPanelContainer);
            Controls.Add(_Titre);
        }

        public string Title
        {
            get { return _Titre.Text; }
            set { _Titre.Text = value; }
        }

        /// <summary>
        /// Leaves a margin on the left of the content.
        /// </summary>
        public bool UseLeftMargin { get; set; }

        public Size CollapseSize { get { return new Size(Width, _Titre.Height); } }

        /// <summary>
        /// _HauteurDepliee is 0 until the first Collapse; Math.Max keeps the result at least the
        /// title height.
        /// </summary>
        public Size ExpandSize { get { return new Size(Width, Math.Max(_HauteurDepliee, _Titre.Height)); } }

        public bool IsCollapsed
        {
            get { return _IsCollapsed; }
            // Goes through Collapse or Expand so that setting the property moves the height and
            // raises the events.
            set { if (value) Collapse(); else Expand(); }
        }

        public void Collapse()
        {
            // The height is saved only when expanded: a second Collapse would otherwise store 21,
            // and Expand would then restore only the title.
            if (!_IsCollapsed)
                _HauteurDepliee = Height;
            _IsCollapsed = true;
            // Hiding the container keeps its controls from taking focus or clicks while folded.
            vPanelContainer.Visible = false;
            Height = _Titre.Height;
            if (Collapsed != null)
                Collapsed(this, EventArgs.Empty);
        }

        public void Expand()
        {
            _IsCollapsed = false;
            vPanelContainer.Visible = true;
            Height = ExpandSize.Height;
            if (Expanded != null)
                Expanded(this, EventArgs.Empty);
        }
    }
}
