using System;
using System.Collections.Generic;
using Npgsql;
using RepGestionBase;

namespace ralrifen_Systeme.Utilitaire
{
    /// <summary>
    /// A scheduled task. The scheduler runs it with a context on the server's database, keeps its dates of reference
    /// (table cron_dateref) and mails its message.
    /// </summary>
    public abstract class CronTache
    {
        /// <summary>
        /// What a run answers: its message (HTML, mailed) and whether it failed.
        /// </summary>
        public class CronTacheRunOutArgs
        {
            public bool IsError { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// The start of the last run that ended without error (the scheduler's first run: now).
        /// </summary>
        public DateTime LastExecutionWithoutError { get; set; }

        protected abstract void Run(ContexteReplicateur ctx, CronTacheRunOutArgs OutArgs);

        /// <summary>
        /// Reads the task's arguments from their XML.
        /// </summary>
        public virtual void ChargerArguments(string Xml)
        {
        }

        /// <summary>
        /// Runs the task once; an error it throws makes the run an error.
        /// </summary>
        public CronTacheRunOutArgs Executer(ContexteReplicateur ctx)
        {
            string cle = "LastExecutionWithoutError:" + GetType().FullName;
            DateTime debut = DateTime.Now;
            LastExecutionWithoutError = GetDateRef(ctx, cle, false) ?? debut;
            CronTacheRunOutArgs OutArgs = new CronTacheRunOutArgs();
            try
            {
                Run(ctx, OutArgs);
            }
            catch (Exception ex)
            {
                ctx.Logs.Error(ex);
                OutArgs.IsError = true;
                if (string.IsNullOrEmpty(OutArgs.Message))
                    OutArgs.Message = ex.Message;
            }
            if (!OutArgs.IsError)
                InserDateRef(ctx, cle, debut);
            return OutArgs;
        }

        /// <summary>
        /// The date of reference kept under the key (null when none); this scheduler has no use for Option.
        /// </summary>
        public DateTime? GetDateRef(ContexteReplicateur ctx, string Cle, bool Option)
        {
            using (NpgsqlConnection c = ctx.Pool.Ouvrir())
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT date_ref FROM cron_dateref WHERE cle = @cle", c))
            {
                cmd.Parameters.AddWithValue("cle", Cle);
                object v = cmd.ExecuteScalar();
                return v == null || v is DBNull ? (DateTime?)null : (DateTime)v;
            }
        }

        /// <summary>
        /// Keeps the date of reference under the key.
        /// </summary>
        public void InserDateRef(ContexteReplicateur ctx, string Cle, DateTime Date)
        {
            using (NpgsqlConnection c = ctx.Pool.Ouvrir())
            using (NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO cron_dateref (cle, date_ref) VALUES (@cle, @date) ON CONFLICT (cle) DO UPDATE SET date_ref = @date", c))
            {
                cmd.Parameters.AddWithValue("cle", Cle);
                cmd.Parameters.AddWithValue("date", Date);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
