/*
 * Defines four orderings, each with a Description attribute that lists the same four objective
 * labels in a different sequence.
 */
using System.ComponentModel;

namespace Objectif
{
    public enum TrieRapide
    {
        /// <summary>
        /// The labels are separated by slashes, so splitting the text on '/' yields the four labels
        /// in this member's order.
        /// </summary>
        [Description("Objectifs/Objectifs N-1/Objectifs cumulés/Objectifs cumulés N-1")]
        OOnCCn,
        [Description("Objectifs/Objectifs cumulés/Objectifs N-1/Objectifs cumulés N-1")]
        OCOnCn,
        [Description("Objectifs cumulés/Objectifs cumulés N-1/Objectifs/Objectifs N-1")]
        CCnOOn,
        [Description("Objectifs cumulés/Objectifs/Objectifs cumulés N-1/Objectifs N-1")]
        COCnOn
    }

}
