/*
 * Gives the test classes shared helpers. Cs reads the connection string named Enterprise from the
 * application configuration. Sql and SqlSur open a fresh connection for each call, run one
 * parameterised statement and return its scalar result. Champ reads an instance field by name
 * through reflection. Attendre pumps the Windows Forms message loop until a condition holds or 20
 * seconds pass.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>What the tests of several parts share: the test database, private fields, waiting for a window.</summary>
    internal static class Outils
    {
        internal static string Cs { get { return ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString; } }

        internal static object Sql(string sql, params object[] args) { return SqlSur(Cs, sql, args); }

        internal static object SqlSur(string cs, string sql, params object[] args)
        {
            using (var c = new NpgsqlConnection(cs))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                {
                    // Arguments are bound by position as p0, p1 and so on, so SQL text names them
                    // @p0, @p1; Sql("... WHERE x = @p0", id) binds id to @p0.
                    for (int i = 0; i < args.Length; i++)
                        cmd.Parameters.AddWithValue("p" + i, args[i]);
                    // ExecuteScalar returns the first column of the first row, null when no row
                    // comes back and DBNull.Value for an SQL NULL.
                    return cmd.ExecuteScalar();
                }
            }
        }

        internal static T Champ<T>(object o, string nom)
        {
            // Climbs from the runtime type through each base class, because GetField with Instance
            // does not return private fields declared on a base type.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(nom, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(nom);
        }

        internal static void Attendre(Func<bool> condition)
        {
            DateTime fin = DateTime.Now.AddSeconds(20);
            // The condition is checked before each wait, so a condition that is already true
            // returns at once.
            while (!condition() && DateTime.Now < fin)
            {
                // DoEvents lets timers and window messages run on this thread; that is how windows
                // opened by the code under test move on or close.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Checked once more so that a timeout fails the test instead of returning quietly.
            Assert.True(condition());
        }
    }
}
