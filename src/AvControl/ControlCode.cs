namespace AvControl
{
    /// <summary>
    /// Entry of a code (a number): Value is the number typed, 0 when the text is not one.
    /// </summary>
    public class ControlCode : VegaControl.VTextBox
    {
        public long Value
        {
            get { return long.TryParse(Text.Trim(), out long v) ? v : 0; }
            set { Text = value.ToString(); }
        }
    }
}
