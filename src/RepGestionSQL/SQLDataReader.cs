/*
 * Wraps another data reader so that the program reads any column the same way. GetString goes
 * through Texte, and the number, bool and date getters run the raw value through Convert with the
 * invariant culture, so a text or numeric column can be read as any of those types. GarderLigne
 * makes the next Read stay on the current row once. Every other member passes straight to the
 * wrapped reader.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Globalization;

namespace RepGestionSQL
{
    /// <summary>
    /// A data reader of the framework: it answers GetString for any column type (numbers in invariant form without
    /// trailing zeros, dates as StringSQL writes them) and converts between the number types.
    /// </summary>
    public class SQLDataReader : DbDataReader
    {
        private readonly DbDataReader _Reader;

        public SQLDataReader(DbDataReader Reader)
        {
            _Reader = Reader;
        }

        /// <summary>
        /// The text of a value, as the program reads it back.
        /// </summary>
        public static string Texte(object v)
        {
            // Both null and DBNull give null, so callers see no difference between them.
            if (v == null || v is DBNull)
                return null;
            if (v is DateTime)
            {
                DateTime d = (DateTime)v;
                // A date at exact midnight is written as a date only, any other time as a date and
                // time.
                return d.TimeOfDay == TimeSpan.Zero ? RepCommon.StringSQL.FormatSQLDate(d) : RepCommon.StringSQL.FormatSQLDateTime(d);
            }
            if (v is decimal || v is double || v is float)
            {
                string s = Convert.ToString(v, CultureInfo.InvariantCulture);
                // Trims trailing zeros only after a decimal point and only without an exponent:
                // 12.500 gives "12.5" and 3.000 gives "3", while "1.5E+20" is left whole so its
                // exponent is not cut to "1.5E+2". Integers hold no point, so "100" keeps its
                // zeros.
                if (s.Contains(".") && !s.Contains("E"))
                    s = s.TrimEnd('0').TrimEnd('.');
                return s;
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public override string GetString(int ordinal) { return Texte(_Reader.GetValue(ordinal)); }
        /// <summary>
        /// A DBNull value makes Convert throw InvalidCastException, and a decimal is rounded to the
        /// nearest even integer, so 2.5 gives 2.
        /// </summary>
        public override long GetInt64(int ordinal) { return Convert.ToInt64(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        /// <summary>
        /// A string must read "True" or "False"; a number is true when it is not zero.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(_Reader.GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal)
        {
            object v = _Reader.GetValue(ordinal);
            // A date stored as text is parsed in the form the program writes it.
            return v is string ? RepCommon.StringSQL.FromSQLDateTime((string)v) : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Set by GarderLigne and cleared by the next Read.
        /// </summary>
        private bool _LigneGardee;

        /// <summary>
        /// The next Read() stays on the current row.
        /// </summary>
        public void GarderLigne()
        {
            _LigneGardee = true;
        }

        public override bool Read()
        {
            // Uses up the flag and returns true without moving, so the same row is read again.
            if (_LigneGardee)
            {
                _LigneGardee = false;
                return true;
            }
            return _Reader.Read();
        }
        public override bool NextResult() { return _Reader.NextResult(); }
        public override object GetValue(int ordinal) { return _Reader.GetValue(ordinal); }
        public override int GetValues(object[] values) { return _Reader.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return _Reader.IsDBNull(ordinal); }
        public override int GetOrdinal(string name) { return _Reader.GetOrdinal(name); }
        public override string GetName(int ordinal) { return _Reader.GetName(ordinal); }
        public override string GetDataTypeName(int ordinal) { return _Reader.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal) { return _Reader.GetFieldType(ordinal); }
        /// <summary>
        /// From here on no conversion is done, so the column must already hold the type asked for.
        /// </summary>
        public override byte GetByte(int ordinal) { return _Reader.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _Reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _Reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _Reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override Guid GetGuid(int ordinal) { return _Reader.GetGuid(ordinal); }
        public override IEnumerator GetEnumerator() { return ((IEnumerable)_Reader).GetEnumerator(); }
        public override object this[int ordinal] { get { return _Reader[ordinal]; } }
        public override object this[string name] { get { return _Reader[name]; } }
        public override int Depth { get { return _Reader.Depth; } }
        public override int FieldCount { get { return _Reader.FieldCount; } }
        public override bool HasRows { get { return _Reader.HasRows; } }
        public override bool IsClosed { get { return _Reader.IsClosed; } }
        public override int RecordsAffected { get { return _Reader.RecordsAffected; } }
    }
}
