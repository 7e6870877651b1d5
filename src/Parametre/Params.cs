/*
 * Holds application-wide static settings: a shared ParamsSet, a cached design-time check, the
 * local user key and a theme-change event.
 */
using System;
using System.Diagnostics;
using TemplateObjet.ParamsControl;

namespace Parametre
{
    public class Params
    {
        public readonly static ParamsSet Set = new ParamsSet(null);

        private static bool _DesignMode = true;
        private static bool _Calcul = false;
        public static bool DesignMode
        {
            get
            {
                // Computed once on first read and then cached; true only inside a devenv process
                // with no debugger attached.
                if (_Calcul == false)
                {
                    if (Process.GetCurrentProcess().ProcessName == "devenv" && !Debugger.IsAttached)
                        _DesignMode = true;
                    else
                        _DesignMode = false;

                    _Calcul = true;
                }
                return _DesignMode;
            }
        }

        public const string UserLocal = "localuser-none";

        public static int NombreRecent = 5;
        public static int Distance = 4;


        public static event EventHandler ModificationTheme = null;

        public static void AppliquerTheme()
        {
            // Sender is a new throwaway object; with no handlers subscribed the call has no
            // effect.
            if (ModificationTheme != null)
                ModificationTheme(new object(), EventArgs.Empty);
        }

    }
}
