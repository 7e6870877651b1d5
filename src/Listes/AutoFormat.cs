using System.Collections.Generic;
using RepCommon;

namespace Listes
{
    /// <summary>
    /// Formats forced on columns whatever their list's settings: ForceFormat records it, AddCol gives a list's columns
    /// their forced format again.
    /// </summary>
    public static class AutoFormat
    {
        private static readonly Dictionary<BColumnHeader, FormatHeaderType> _Forces = new Dictionary<BColumnHeader, FormatHeaderType>();

        public static void ForceFormat(BColumnHeader Colonne, FormatHeaderType Format, string Masque)
        {
            _Forces[Colonne] = Format;
            Applique(Colonne, Format);
        }

        private static void Applique(BColumnHeader Colonne, FormatHeaderType Format)
        {
            if (Format == FormatHeaderType.Monetaire)
                Colonne.FormatChamp = ColumnCasing.Monetaire;
        }

        public static void AddCol(BListView Liste)
        {
            foreach (BColumnHeader c in Liste.Columns)
                if (_Forces.ContainsKey(c))
                    Applique(c, _Forces[c]);
            Liste.Invalidate();
        }
    }
}
