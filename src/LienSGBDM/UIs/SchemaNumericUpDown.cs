namespace LienSGBDM.UIs
{
    /// <summary>
    /// A box for an amount standing for a column (Champs) of a table (FileSchema).
    /// </summary>
    public class SchemaNumericUpDown : VegaControl.VNumericUpDown
    {
        public SchemaNumericUpDown()
        {
            DecimalPlaces = 2;
            Maximum = 999999999;
        }

        public FileSchema FileSchema { get; set; }

        public string Champs { get; set; }
    }
}
