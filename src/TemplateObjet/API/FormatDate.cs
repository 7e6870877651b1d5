using System;
using System.Collections.Generic;

namespace TemplateObjet.API
{
    /// <summary>
    /// Dates of a period: first and last days of a month or a week, the same weekday a year before, the days of a month.
    /// </summary>
    public static class FormatDate
    {
        [Flags]
        public enum JourBase
        {
            Lundi = 1,
            Mardi = 2,
            Mercredi = 4,
            Jeudi = 8,
            Vendredi = 16,
            Samedi = 32,
            Dimanche = 64,
            Ouvrable = Lundi | Mardi | Mercredi | Jeudi | Vendredi | Samedi
        }

        /// <summary>
        /// How the days of a period are counted: Date, the calendar's days.
        /// </summary>
        public enum CalendarCompute
        {
            Date
        }

        public static DateTime PremierJourDuMois(this DateTime Date)
        {
            return new DateTime(Date.Year, Date.Month, 1);
        }

        public static DateTime DernierJourDuMois(this DateTime Date)
        {
            return PremierJourDuMois(Date).AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// The same weekday 52 weeks before.
        /// </summary>
        public static DateTime MemeJourAnn_1(this DateTime Date)
        {
            return Date.AddDays(-364);
        }

        /// <summary>
        /// The first day of the week of Date, weeks starting on the weekday PremierJour (0 Sunday ... 6 Saturday).
        /// </summary>
        public static DateTime DebutSemaine(this DateTime Date, int PremierJour)
        {
            return Date.Date.AddDays(-(((int)Date.DayOfWeek - PremierJour + 7) % 7));
        }

        public static DateTime FinSemaine(this DateTime Date, int PremierJour)
        {
            return DebutSemaine(Date, PremierJour).AddDays(6);
        }

        private static JourBase Jour(DayOfWeek Jour)
        {
            return Jour == DayOfWeek.Sunday ? JourBase.Dimanche : (JourBase)(1 << ((int)Jour - 1));
        }

        /// <summary>
        /// The days of the month of Mois; with Semaine, from the start of its first week to the end of its last one.
        /// </summary>
        public static DateTime[] GetListeJour(DateTime Mois, bool Semaine)
        {
            DateTime debut = PremierJourDuMois(Mois), fin = DernierJourDuMois(Mois);
            if (Semaine)
            {
                int premier = Parametre.CurrentUser.Params.LocalComportement.JourDebutSemaine;
                debut = DebutSemaine(debut, premier);
                fin = FinSemaine(fin, premier);
            }
            List<DateTime> l = new List<DateTime>();
            for (DateTime d = debut; d <= fin; d = d.AddDays(1))
                l.Add(d);
            return l.ToArray();
        }

        /// <summary>
        /// The days of the month of Mois that are among Jours.
        /// </summary>
        public static DateTime[] GetListeJour(DateTime Mois, JourBase Jours, CalendarCompute Calcul)
        {
            return Array.FindAll(GetListeJour(Mois, false), d => (Jours & Jour(d.DayOfWeek)) != 0);
        }
    }
}
