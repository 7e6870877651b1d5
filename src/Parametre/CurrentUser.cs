/*
 * Holds the process-wide parameter source and two notification events; Params starts as an
 * in-memory default set, and the static constructor builds ConfortParams for the local user and
 * routes the gift-voucher default rounding to Params.
 */
using System;
using TemplateObjet;
using TemplateObjet.ParamsControl;
using TemplateObjet.ParamsControl.TypeParametre;

namespace Parametre
{
    public static class CurrentUser
    {
        public static IParamsValues Params = new DefaultParamsValues();
        public static UtilisateurParam ConfortParams = null;
        public static event EventHandler EventLoad;
        public static event EventHandler EventSauv;
        public static void AppliquerParams()
        {
            // Raises EventLoad with a new throwaway object as sender; nothing happens when no
            // handler is subscribed.
            if (EventLoad != null)
                EventLoad(new object(), EventArgs.Empty);
        }
        public static void SauveParams()
        {
            if (EventSauv != null)
                EventSauv(new object(), EventArgs.Empty);
        }

        static CurrentUser()
        {
            // Any exception is swallowed, so a failed UtilisateurParam construction leaves
            // ConfortParams null.
            try
            {
                OptionsBonCadeaux.GetDefaultArrondiEvent += new OptionsBonCadeaux.GetDefaultArrondiEventHandler(OptionsBonCadeaux_GetDefaultArrondiEvent);
                ConfortParams = new UtilisateurParam(Parametre.Params.UserLocal);
            }
            catch
            {
            }
        }

        private static void OptionsBonCadeaux_GetDefaultArrondiEvent(ref Arrondi DefaultArrondi)
        {
            // Reads Params at call time, so replacing Params later changes the rounding handed
            // back.
            DefaultArrondi = Params.LocalComportement.Arrondi;
        }
    }
}
