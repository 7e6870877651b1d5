namespace LienSGBDM.UIs
{
    /// <summary>
    /// A text box standing for a column (Champs) of a table (FileSchema).
    /// </summary>
    public class SchemaTextBox : VegaControl.VTextBox
    {
        public FileSchema FileSchema { get; set; }

        public string Champs { get; set; }
    }
}
