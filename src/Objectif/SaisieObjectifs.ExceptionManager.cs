/*
 * Completion handler for the form's progress tasks. When the task ended without an error it
 * regenerates listeObjectif1 synchronously; on an error it does nothing and leaves
 * ExceptionHandled unchanged.
 */
using System;
using System.Windows.Forms;
using AvForm;
using DesignProgress;
using InfosReaders;
using Listes;
using LoadResources;
using Objectif.Object;
using Parametre;
using RepClient;
using RepGestionBase.Replication;
using RepGestionSQL;
using TemplateObjet;
using TemplateObjet.API;
using VegaControl;

namespace Objectif
{
    public partial class SaisieObjectifs : VForm
    {
        void ExceptionManager(Traitment Source, Exception Error, ref bool ExceptionHandled)
        {
            if (Error == null)
                this.listeObjectif1.GeneListeNonThread();
        }
    }
}
