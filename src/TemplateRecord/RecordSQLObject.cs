using System.Collections.Generic;
using System.Windows.Forms;
using LienSGBDM;
using LienSGBDM.UIs;
using RepCommon;
using RepGestionBase.Replication;

namespace TemplateRecord
{
    /// <summary>
    /// A record screen over one row of a table (TableSchema): opened by its window (RecordForm) to create a row
    /// (Reference null) or to update the row of id Reference, loaded with SqlSelect. Saving checks the data (CheckData)
    /// and sends to the replication server the instruction that InstructionAdd, InstructionUpdate or InstructionDelete
    /// returns.
    /// </summary>
    public class RecordSQLObject : UserControl
    {
        public FileSchema TableSchema { get; private set; } = new FileSchema();

        /// <summary>
        /// The id column of the table.
        /// </summary>
        public string IdTable { get; set; }

        /// <summary>
        /// The query of the row's columns handed to ReceiptSQLData; the row is chosen by IdTable.
        /// </summary>
        public string SqlSelect { get; set; }

        /// <summary>
        /// The id of the row shown, null in creation.
        /// </summary>
        public string Reference { get; private set; }

        protected virtual string GetSQLTableName()
        {
            return TableSchema.Table;
        }

        protected virtual string GetTitleOnCreate()
        {
            return "";
        }

        protected virtual string GetTitleOnUpdate()
        {
            return "";
        }

        protected virtual void OnOpeningCreation()
        {
        }

        protected virtual void ReceiptSQLData(string[] SqlDatas)
        {
        }

        protected virtual bool CheckData()
        {
            return true;
        }

        protected virtual Instruction InstructionAdd()
        {
            return null;
        }

        protected virtual Instruction InstructionUpdate(string reference)
        {
            return null;
        }

        protected virtual Instruction InstructionDelete(string reference, string Quarantaine)
        {
            return null;
        }

        /// <summary>
        /// Opens the record on the row Reference (null: a new row) once it is in its window: loads the row or
        /// prepares the creation, and answers the window's title.
        /// </summary>
        public string Ouvrir(string Reference)
        {
            this.Reference = Reference;
            if (Reference == null)
            {
                OnOpeningCreation();
                return GetTitleOnCreate();
            }
            List<object[]> l = AvTextBox.FenetreRecherche.Lire(SqlSelect + " WHERE " + IdTable + " = @p0", long.Parse(Reference));
            if (l.Count > 0)
                ReceiptSQLData(System.Array.ConvertAll(l[0], v => v == null ? "" : System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
            return GetTitleOnUpdate();
        }

        /// <summary>
        /// Checks the data and writes the row (created or updated); false when the data are refused.
        /// </summary>
        public bool Enregistrer()
        {
            if (!CheckData())
                return false;
            _Envoyer(Reference == null ? InstructionAdd() : InstructionUpdate(Reference));
            return true;
        }

        /// <summary>
        /// Puts the row in quarantine (or deletes it), as InstructionDelete says.
        /// </summary>
        public void Supprimer()
        {
            _Envoyer(InstructionDelete(Reference, ((int)TypeQuarantaine.replication).ToString()));
        }

        private static void _Envoyer(Instruction Instruction)
        {
            RepClient.RepMessage m = SGBDM.SendToReplicateur(null, Constantes.RepPriorities.P3, Instruction);
            if (m.AnswerCode != Constantes.AnswerCode.CodeOk)
                throw new logger.UEG_Exception(16777327, m.StrErr);
        }
    }
}
