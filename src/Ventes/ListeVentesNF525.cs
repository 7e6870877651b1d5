/*
 * Declares a form with two nested record types: each line, keyed by a string, owns a list of
 * entries that each carry a decimal and a type string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using eAuto;
using AvForm;
using AvControl;
using VentesPiu;
using CommonPiu;


namespace Ventes
{
    public partial class ListeVentesNF525 : VForm
    {
        class _Ligne
        {
            public string No_LigVte = "";
            /// <summary>
            /// Starts as an empty list, so entries can be added without a null check.
            /// </summary>
            public List<_Reg> Regs = new List<_Reg>();
        }
        class _Reg
        {
            public decimal Rg = 0;
            public string Type = "";
        }

    }
}
