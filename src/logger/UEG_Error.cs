using System.Linq;

namespace logger
{
    /// <summary>
    /// An error message given by number. The catalogue of texts is not in the program: the message is
    /// "Erreur number" followed by its arguments.
    /// </summary>
    public class UEG_Error
    {
        public int IdErr { get; private set; }
        public object[] Args { get; private set; }

        public UEG_Error(int IdErr, params object[] Args)
        {
            this.IdErr = IdErr;
            this.Args = Args ?? new object[0];
        }

        public string Message
        {
            get
            {
                string m = "Erreur " + IdErr;
                string[] a = Args.Where(x => x != null && x.ToString() != "").Select(x => x.ToString()).ToArray();
                return a.Length == 0 ? m : m + " : " + string.Join(", ", a);
            }
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
