namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un magasin tel qu'un bon le connaît : prix en HT ou non, pays.
    /// </summary>
    public class CMagasin
    {
        public long no_magasin;
        public bool enpvht;
        public long no_pays;
    }
}
