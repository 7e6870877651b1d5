/*
 * Carries a numbered UEG_Error whose text becomes the exception message. The wrapping constructor
 * instead stores the detail text under error 0, with the inner exception and a seriousness; the
 * other constructors leave Serieux at INFO.
 */
using System;

namespace logger
{
    /// <summary>
    /// A business error given by number (see UEG_Error), with its arguments.
    /// </summary>
    public class UEG_Exception : Exception
    {
        public UEG_Error UError { get; private set; }
        public MSG_SERIEUX Serieux { get; private set; }

        public UEG_Exception(int IdErr, params object[] Args)
            : this(new UEG_Error(IdErr, Args))
        {
        }

        public UEG_Exception(UEG_Error UError)
            : base(UError.Message)
        {
            this.UError = UError;
        }

        public UEG_Exception(Exception Inner, MSG_SERIEUX Serieux, string Detail)
            : base(Detail, Inner)
        {
            UError = new UEG_Error(0, Detail);
            this.Serieux = Serieux;
        }
    }
}
