/*
 * Holds daily sales targets per entity, either a store or a seller, loads them with the realised
 * sales from the database, lets callers edit or copy them, and turns changed targets into
 * replication instructions. ManageObjectifs maps each entity number to a ManageObjectifsGroup,
 * which maps each date to a ManageObjectifsDetail holding the target, the value it was loaded
 * with, and the realised amount. Indexers at both levels create missing entries with a zero
 * target, so plain reads can grow the collections. Each load clears the map, then runs a target
 * query and a realised-sales query whose row handlers fill the details. A separate twelve-month
 * read keeps per-month sums in two dictionaries, and a static helper formats a day label.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Data;

using TemplateObjet;
using RepCommon;
using RepGestionSQL;
using RepGestionBase;
using Replication = RepGestionBase.Replication;

namespace Objectif
{
	/// <summary>
	/// Root of the three-level tree; enumerating it yields the groups in dictionary order, one per
	/// entity number.
	/// </summary>
	public class ManageObjectifs : System.Collections.Generic.IEnumerable<ManageObjectifsGroup>
	{
		/// <summary>
		/// The type picks the target table and entity column for every query and for the inserts
		/// and updates built on save.
		/// </summary>
		public enum TypesObjectif { Magasin, Vendeur }
		public TypesObjectif TypeObjectif { get { return this._TypeObjectif; } }

		/// <summary>
		/// True as soon as any detail in any group has a target that differs from the value it was
		/// loaded or created with.
		/// </summary>
		public bool HasBeenModified
		{
			get { foreach (ManageObjectifsGroup o in this) { if (o.HasBeenModified) { return true; } } return false; }
		}

		/// <summary>
		/// Never returns null: a missing entity gets a new group holding a zero target for the
		/// date, and a missing date inside an existing group is created at zero by the group
		/// indexer.
		/// </summary>
		public ManageObjectifsDetail this[string noEntite, DateTime date]
		{
			get
			{
				if (!this._ObjectifsParEntite.ContainsKey(noEntite))
				{
					this.ModifierObjectif(noEntite, date, 0);
				}

				return this._ObjectifsParEntite[noEntite][date];
			}
		}

		/// <summary>
		/// Creates and registers an empty group when the entity is unknown, so callers such as Copy
		/// and Add can use any entity number.
		/// </summary>
		public ManageObjectifsGroup this[string noEntite]
		{
			get
			{
				if (!this._ObjectifsParEntite.ContainsKey(noEntite))
				{
					this._ObjectifsParEntite.Add(noEntite, new ManageObjectifsGroup(this, noEntite));
				}
				return this._ObjectifsParEntite[noEntite];
			}
		}

		/// <summary>
		/// Keyed by entity number as a string; a load clears it before refilling, so unsaved edits
		/// are discarded by a reload.
		/// </summary>
		private readonly Dictionary<string, ManageObjectifsGroup> _ObjectifsParEntite = new Dictionary<string, ManageObjectifsGroup>();
		private readonly TypesObjectif _TypeObjectif = TypesObjectif.Vendeur;

		private decimal _TotalObjectifsToDo;
		/// <summary>
		/// Recomputed on every read from the groups, and each group only counts details in month
		/// _Mois.
		/// </summary>
		public decimal TotalObjectifsToDo { get { this.CalculCaches(); return this._TotalObjectifsToDo; } }

		private decimal _TotalObjectifsDone;
		public decimal TotalObjectifsDone { get { this.CalculCaches(); return this._TotalObjectifsDone; } }

		/// <summary>
		/// Per-month sums of targets and of realised sales for the twelve-month window, keyed by
		/// "year-month" built from the first two query columns.
		/// </summary>
		private Dictionary<string, decimal> _ObjectifAn = new Dictionary<string,decimal>();
		private Dictionary<string, decimal> _RealiserAn = new Dictionary<string,decimal>();
		/// <summary>
		/// Month that group totals are filtered on; it stays 0 until a load sets it, and since
		/// DateTime.Month is 1 to 12, totals read before any load are 0.
		/// </summary>
		internal int _Mois=0;
		public ManageObjectifs(TypesObjectif typeObjectif)
		{
			this._TypeObjectif = typeObjectif;
		}

		internal void InvalidateCaches()
		{
		}
		/// <summary>
		/// Sums the group totals on each call; nothing is stored between reads beyond the last
		/// result.
		/// </summary>
		private void CalculCaches()
		{
			this._TotalObjectifsDone = 0;
			this._TotalObjectifsToDo = 0;

			foreach (ManageObjectifsGroup m in this)
			{
				this._TotalObjectifsToDo += m.TotalObjectifsToDo;
				this._TotalObjectifsDone += m.TotalObjectifsDone;
			}
		}

		/// <summary>
		/// Sets the target for one entity and date, creating the group and the detail as needed; a
		/// new detail starts with an original value of 0, so a non-zero target here makes it count
		/// as modified.
		/// </summary>
		public void ModifierObjectif(string noEntite, DateTime date, decimal objectif)
		{
			if (this._ObjectifsParEntite.ContainsKey(noEntite))
			{
				this._ObjectifsParEntite[noEntite].ModifierObjectif(date, objectif);
			}
			else
			{
				ManageObjectifsGroup group = new ManageObjectifsGroup(this, noEntite);
				group.ModifierObjectif(date, objectif);
				this._ObjectifsParEntite.Add(noEntite, group);
			}
		}


		/// <summary>
		/// Dispatches to the store or seller loader; an unknown type throws NotSupportedException.
		/// </summary>
		public void LoadObjectifs(ProgressTraitment Source, ISqlConnectionsPool SqlPool, DateTime dateDebut, DateTime dateFin, bool Tous,params string[] noEntites)
		{
			// Takes the month of the day fifteen days after the start: a start on the 1st keeps
			// its own month, while a start on the 20th of a 31-day month lands on the 4th of the
			// next month and selects that month.
			_Mois = dateDebut.AddDays(15).Month;
			switch (this._TypeObjectif)
			{
				case TypesObjectif.Magasin:
					this.LoadObjectifsMagasins(Source, SqlPool, dateDebut, dateFin, Tous, noEntites);
					break;
				case TypesObjectif.Vendeur:
					this.LoadObjectifsVendeurs(Source, SqlPool, dateDebut, dateFin, Tous, noEntites);
					break;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Loads seller targets first, then each seller's realised sales per day, into a freshly
		/// cleared map.
		/// </summary>
		private void LoadObjectifsVendeurs(ProgressTraitment Source, ISqlConnectionsPool SqlPool, DateTime dateDebut, DateTime dateFin, bool Tous, params string[] noVendeurs)
		{
			this._ObjectifsParEntite.Clear();

			StringBuilder SQL = new StringBuilder();

			// on charge les objectifs
			SQL.Append("SELECT o.no_objectifs_vendeur AS o_id, o.no_vendeur AS o_no_entite, UPPER(o.date_vte) AS o_date_vte, o.ca_prev AS o_ca_prev FROM objectifs_vendeur AS o ");
			// Both bounds are inclusive; the IN filter is only added when entity numbers are given
			// and Tous is false, so Tous loads every seller in the range.
			SQL.AppendFormat("WHERE o.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(dateDebut), StringSQL.FormatSQLDate(dateFin));
			if (noVendeurs != null && noVendeurs.Length > 0 && !Tous) { SQL.AppendFormat(" AND o.no_vendeur IN ({0})", RepCommon.StringSQL.GenerationIN(noVendeurs)); }

			SQLDirectReader SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getObjectifs_DatasTraitment);
			SQLDirect.Execute(Source);

			// report de ce qui a été émis
			SQL = new StringBuilder();
            // Realised sales for a seller are the sum of price minus discount over their sale
            // detail lines, dated by the sale header reached through the line.
            SQL.Append("SELECT d.no_vendeur AS no_entite, e.date_vte AS date_vte, SUM(pvt-remise) AS ca FROM detvte AS d LEFT JOIN ligvte AS l ON (l.no_ligvte = d.no_ligvte) LEFT JOIN entvte AS e ON (e.no_entvte = l.no_entvte) ");
			SQL.AppendFormat("WHERE e.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(dateDebut), StringSQL.FormatSQLDate(dateFin));

			if (noVendeurs != null && noVendeurs.Length > 0 && !Tous) { SQL.AppendFormat(" AND d.no_vendeur IN ({0})", RepCommon.StringSQL.GenerationIN(noVendeurs)); }

			SQL.Append(" GROUP BY d.no_vendeur, e.date_vte");

			SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getRealise_DatasTraitment);
			SQLDirect.Execute(Source);

			this.InvalidateCaches();
		}

		/// <summary>
		/// Shared by both loaders: each row writes the realised amount into the detail for that
		/// entity and date, creating a zero-target detail when the entity had no target that day.
		/// </summary>
		private void getRealise_DatasTraitment(SQLDirectReader Reader, SQLReaderResult SqlDataResult)
		{
			while (SqlDataResult.DataReader.Read())
			{
				Reader.CancelCheck();

				string noVendeur = SqlDataResult.DataReader.GetString(SqlDataResult.DataReader.GetOrdinal("no_entite"));
				// Details are keyed by the exact DateTime, so a target row and a sales row only
				// meet in one detail when both parse to the same value.
				DateTime date = StringSQL.FromSQLDateTime(SqlDataResult.DataReader.GetString(SqlDataResult.DataReader.GetOrdinal("date_vte")));
				decimal ca = SqlDataResult.DataReader.GetDecimal(SqlDataResult.DataReader.GetOrdinal("ca"));

				// Overwrites rather than adds, which matches the query returning one row per
				// entity and date.
				this[noVendeur, date].ModifierObjectifDone(ca);
			}
		}

		/// <summary>
		/// Same flow as the seller loader, but targets come from the store table and realised sales
		/// from the header totals.
		/// </summary>
		private void LoadObjectifsMagasins(ProgressTraitment Source, ISqlConnectionsPool SqlPool, DateTime dateDebut, DateTime dateFin, bool Tous, params string[] noMagasins)
		{
			this._ObjectifsParEntite.Clear();

			StringBuilder SQL = new StringBuilder();
			// on charge les objectifs
			SQL.Append("SELECT o.no_objectif AS o_id, o.no_magasin AS o_no_entite, UPPER(o.date_vte) AS o_date_vte, o.ca_prev AS o_ca_prev FROM objectif AS o ");
			SQL.AppendFormat("WHERE o.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(dateDebut), StringSQL.FormatSQLDate(dateFin));
			if (noMagasins != null && noMagasins.Length > 0 && !Tous) { SQL.AppendFormat(" AND o.no_magasin IN ({0})", RepCommon.StringSQL.GenerationIN(noMagasins)); }

			SQLDirectReader SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getObjectifs_DatasTraitment);
			SQLDirect.Execute(Source);

			// report de ce qui a été émis
			SQL = new StringBuilder();
			// Store sales are the summed ca_reel of sale headers, grouped by store and sale date.
			SQL.Append("SELECT e.no_magasin AS no_entite, e.date_vte AS date_vte, SUM(e.ca_reel) AS ca FROM entvte AS e ");
			SQL.AppendFormat("WHERE e.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(dateDebut), StringSQL.FormatSQLDate(dateFin));
			if (noMagasins != null && noMagasins.Length > 0 && !Tous) { SQL.AppendFormat(" AND e.no_magasin IN ({0})", RepCommon.StringSQL.GenerationIN(noMagasins)); }
			SQL.Append(" GROUP BY e.no_magasin, e.date_vte");

			SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getRealise_DatasTraitment);
			SQLDirect.Execute(Source);

			this.InvalidateCaches();
		}

		/// <summary>
		/// Creates the group for each new entity, then lets it parse the row; rows for one entity
		/// may arrive in any order.
		/// </summary>
		private void getObjectifs_DatasTraitment(SQLDirectReader Reader, SQLReaderResult SqlDataResult)
		{
			while (SqlDataResult.DataReader.Read())
			{
				Reader.CancelCheck();

				string noEntite = SqlDataResult.DataReader.GetString(SqlDataResult.DataReader.GetOrdinal("o_no_entite"));

				if (!this._ObjectifsParEntite.ContainsKey(noEntite))
				{
					ManageObjectifsGroup group = new ManageObjectifsGroup(this, noEntite);
					this._ObjectifsParEntite.Add(noEntite, group);
				}

				// The group reads the date itself and creates or reuses the detail for it, so two
				// rows for the same entity and date leave the last one's values.
				this._ObjectifsParEntite[noEntite].LoadFromDataReader(SqlDataResult.DataReader);
			}
		}

		/// <summary>
		/// Gathers every detail's instructions; unchanged details contribute empty instruction
		/// sets.
		/// </summary>
		public RepGestionBase.Replication.Instructions Sauvegarde(ProgressTraitment traitment, ISqlConnectionsPool sqlPool)
		{
			RepGestionBase.Replication.Instructions instructions = new RepGestionBase.Replication.Instructions();
			foreach (ManageObjectifsGroup group in this)
			{
				instructions.Add(group.Sauvegarde(traitment, sqlPool));
			}

			return instructions;
		}



		#region IEnumerable<ObjectifsGroup> Membres de

		public IEnumerator<ManageObjectifsGroup> GetEnumerator()
		{
			return this._ObjectifsParEntite.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable Membres de

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._ObjectifsParEntite.Values.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Reads through the group indexer, so each group without a detail on that date gets a
		/// zero-target one added as a side effect.
		/// </summary>
		public decimal CalculTotalObjectifsToDoParDate(DateTime date)
		{
			decimal total;
			total = 0M;
			foreach (ManageObjectifsGroup group in this)
			{
				total += group[date].ObjectifToDo;
			}

			return total;
		}

		/// <summary>
		/// Same walk as the target total, adding realised amounts, and it also creates missing zero
		/// details.
		/// </summary>
		public decimal CalculTotalObjectifsDoneParDate(DateTime date)
		{
			decimal total;
			total = 0M;
			foreach (ManageObjectifsGroup group in this)
			{
				total += group[date].ObjectifDone;
			}

			return total;
		}

		/// <summary>
		/// Resets every target of the entity to 0 rather than removing details, so loaded rows
		/// later save as updates to 0.
		/// </summary>
		public void Empty(string noEntite)
		{
			this[noEntite].Empty();
		}

		/// <summary>
		/// The destination is fetched first, so an unknown destination entity is created before the
		/// copy.
		/// </summary>
		public void Copy(string noEntiteSource, string noEntiteDestination)
		{
			ManageObjectifsGroup destination = this[noEntiteDestination];

			destination.CopyFrom(this[noEntiteSource]);
		}

		/// <summary>
		/// Adds the source targets to the destination date by date; dates missing at the
		/// destination are created at 0 first.
		/// </summary>
		public void Add(string noEntiteSource, string noEntiteDestination)
		{
			ManageObjectifsGroup destination = this[noEntiteDestination];

			destination.AddFrom(this[noEntiteSource]);
		}

		/// <summary>
		/// Zeroes every existing group first so that entities absent from Source end with 0
		/// targets, then copies each source group into a group with the same number, creating it if
		/// needed.
		/// </summary>
		public void CopyFrom(ManageObjectifs Source)
		{
			foreach (ManageObjectifsGroup group in this)
			{
				group.Empty();
			}

			foreach (ManageObjectifsGroup group in Source)
			{
				this[group.NoEntite].CopyFrom(group);
			}
		}

		/// <summary>
		/// Sets _Mois to the reference month and fills the two per-month dictionaries; types other
		/// than store and seller leave them untouched, and the entity map is not changed.
		/// </summary>
		public void LectureSurUnAn(DesignProgress.Traitment Source, RepGestionSQL.ISqlConnectionsPool SqlPool, DateTime DateRef, bool Tous, params string[] nos)
		{
			_Mois = DateRef.Month;
			switch (this.TypeObjectif)
			{
				case TypesObjectif.Magasin:
					this._LectureSurUnAnMagasin(Source, SqlPool, DateRef, Tous, nos);
					break;
				case TypesObjectif.Vendeur:
					this._LectureSurUnAnVendeur(Source, SqlPool, DateRef, Tous, nos);
					break;
			}
		}

		private void _LectureSurUnAnMagasin(DesignProgress.Traitment Source, RepGestionSQL.ISqlConnectionsPool SqlPool, DateTime DateRef, bool Tous, params string[] nos)
		{
			this._ObjectifAn.Clear();
			this._RealiserAn.Clear();
			// The window covers twelve whole months ending with the reference month: for a
			// reference in June it runs from the first of July of the prior year to the last day
			// of June.
			DateTime DateDebut = TemplateObjet.API.FormatDate.PremierJourDuMois(DateRef.AddMonths(-11));
			DateTime DateFin = TemplateObjet.API.FormatDate.DernierJourDuMois(DateRef);

			StringBuilder SQL = new StringBuilder();

			SQL.Append("SELECT EXTRACT(YEAR FROM o.date_vte) AS annee, EXTRACT(MONTH FROM o.date_vte) AS mois, SUM(o.ca_prev) AS o_ca_prev FROM objectif AS o ");
			SQL.AppendFormat("WHERE o.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(DateDebut), StringSQL.FormatSQLDate(DateFin));

			if (nos != null && nos.Length > 0 && !Tous) { SQL.AppendFormat(" AND o.no_magasin IN ({0})", RepCommon.StringSQL.GenerationIN(nos)); }
			SQL.Append(" GROUP BY EXTRACT(YEAR FROM o.date_vte), EXTRACT(MONTH FROM o.date_vte)");
			SQL.Append(" ORDER BY EXTRACT(YEAR FROM o.date_vte), EXTRACT(MONTH FROM o.date_vte)");

			SQLDirectReader SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getObjectifsAn_DatasTraitment);
			SQLDirect.Execute(Source);

			// Realised sales for stores come from header totals, grouped and ordered by year and
			// month like the target query.
			SQL = new StringBuilder();
			SQL.Append("SELECT EXTRACT(YEAR FROM e.date_vte) AS annee, EXTRACT(MONTH FROM e.date_vte) AS mois, SUM(e.ca_reel) AS ca FROM entvte AS e ");
			SQL.AppendFormat("WHERE e.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(DateDebut), StringSQL.FormatSQLDate(DateFin));

			if (nos != null && nos.Length > 0 && !Tous) { SQL.AppendFormat(" AND e.no_magasin IN ({0})", RepCommon.StringSQL.GenerationIN(nos)); }
			SQL.Append(" GROUP BY EXTRACT(YEAR FROM e.date_vte), EXTRACT(MONTH FROM e.date_vte)");
			SQL.Append(" ORDER BY EXTRACT(YEAR FROM e.date_vte), EXTRACT(MONTH FROM e.date_vte)");

			SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getRealiseAn_DatasTraitment);
			SQLDirect.Execute(Source);
		}

		/// <summary>
		/// Seller version of the yearly read, with the seller filter applied to the sale detail
		/// lines.
		/// </summary>
		private void _LectureSurUnAnVendeur(DesignProgress.Traitment Source, RepGestionSQL.ISqlConnectionsPool SqlPool, DateTime DateRef, bool Tous, params string[] nos)
		{
			this._RealiserAn.Clear();
			this._ObjectifAn.Clear();
			
			DateTime DateDebut = TemplateObjet.API.FormatDate.PremierJourDuMois(DateRef.AddMonths(-11));
			DateTime DateFin = TemplateObjet.API.FormatDate.DernierJourDuMois(DateRef);

			StringBuilder SQL = new StringBuilder();

			SQL.Append("SELECT EXTRACT(YEAR FROM o.date_vte) AS annee, EXTRACT(MONTH FROM o.date_vte) AS mois, SUM(o.ca_prev) AS o_ca_prev FROM objectifs_vendeur AS o ");
			SQL.AppendFormat("WHERE o.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(DateDebut), StringSQL.FormatSQLDate(DateFin));

			if (nos != null && nos.Length > 0 && !Tous) { SQL.AppendFormat(" AND o.no_vendeur IN ({0})", RepCommon.StringSQL.GenerationIN(nos)); }
			SQL.Append(" GROUP BY EXTRACT(YEAR FROM o.date_vte), EXTRACT(MONTH FROM o.date_vte)");
			SQL.Append(" ORDER BY EXTRACT(YEAR FROM o.date_vte), EXTRACT(MONTH FROM o.date_vte)");

			SQLDirectReader SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getObjectifsAn_DatasTraitment);
			SQLDirect.Execute(Source);



			SQL = new StringBuilder();
			SQL.Append("SELECT EXTRACT(YEAR FROM e.date_vte) AS annee, EXTRACT(MONTH FROM e.date_vte) AS mois, SUM(pvt-remise) AS ca FROM detvte AS d LEFT JOIN ligvte AS l ON (l.no_ligvte = d.no_ligvte) LEFT JOIN entvte AS e ON (e.no_entvte = l.no_entvte) ");
			SQL.AppendFormat("WHERE e.date_vte BETWEEN '{0}' AND '{1}'", StringSQL.FormatSQLDate(DateDebut), StringSQL.FormatSQLDate(DateFin));

			if (nos != null && nos.Length > 0 && !Tous) { SQL.AppendFormat(" AND d.no_vendeur IN ({0})", RepCommon.StringSQL.GenerationIN(nos)); }
			SQL.Append(" GROUP BY EXTRACT(YEAR FROM e.date_vte), EXTRACT(MONTH FROM e.date_vte)");
			SQL.Append(" ORDER BY EXTRACT(YEAR FROM e.date_vte), EXTRACT(MONTH FROM e.date_vte)");

			SQLDirect = new SQLDirectReader(SqlPool, SQL.ToString());
			SQLDirect.DatasTraitment += new SQLDirectReader.DataTraitmentEventHandler(getRealiseAn_DatasTraitment);
			SQLDirect.Execute(Source);
		}

		/// <summary>
		/// The GROUP BY on year and month gives one row per key, so each key is added once after
		/// the clear done by the caller.
		/// </summary>
		private void getRealiseAn_DatasTraitment(SQLDirectReader Reader, SQLReaderResult SqlDataResult)
		{
			while(SqlDataResult.DataReader.Read())
			{
				// Year and month are read as strings, and the key is them joined by a hyphen;
				// GetRealiserAn and GetObjectifsAn must be called with keys built the same way.
				string Cle = String.Format("{0}-{1}", SqlDataResult.DataReader.GetString(0), SqlDataResult.DataReader.GetString(1));
				this._RealiserAn.Add(Cle, SqlDataResult.DataReader.GetDecimal(2));
			}
		}

		private void getObjectifsAn_DatasTraitment(SQLDirectReader Reader, SQLReaderResult SqlDataResult)
		{
			while(SqlDataResult.DataReader.Read())
			{
				string Cle=String.Format("{0}-{1}", SqlDataResult.DataReader.GetString(0), SqlDataResult.DataReader.GetString(1));
				this._ObjectifAn.Add(Cle, SqlDataResult.DataReader.GetDecimal(2));
			}
		}

		/// <summary>
		/// Returns 0 for any month without targets rather than throwing.
		/// </summary>
		public decimal GetObjectifsAn(string Cle)
		{
			if (this._ObjectifAn.ContainsKey(Cle))
			{
				return this._ObjectifAn[Cle];
			}

			return 0;
		}

		public decimal GetRealiserAn(string Cle)
		{
			if (this._RealiserAn.ContainsKey(Cle))
			{
				return this._RealiserAn[Cle];
			}
			return 0;
		}

		/// <summary>
		/// Spreads an amount over the given days by weekday share: each day gets Montant times its
		/// weekday percentage, divided by 100 and by how many days of that weekday are in the list.
		/// With 7000, 20 percent for Monday and four Mondays, each Monday gets 350. pourcentages is
		/// indexed by DayOfWeek, Sunday being 0, so it needs seven entries.
		/// </summary>
		public void CalculJour(ContexteMetier ContexteMetier, long no_magasin, List<DateTime> Liste, decimal[] pourcentages, decimal? Montant = null)
		{
			DateTime min = DateTime.MaxValue;
			DateTime max = DateTime.MinValue;
			int[] jours = new int[7];
			// min and max start at opposite extremes so the first date replaces both; jours counts
			// how many listed days fall on each weekday.
			foreach (DateTime j in Liste)
			{
				if (min > j.Date)
				{
					min = j.Date;
				}
				if (max < j.Date)
				{
					max = j.Date;
				}
				jours[(int)j.DayOfWeek]++;
			}

			// Without an amount, uses last year's store takings over the same span shifted back
			// one year, with COALESCE giving 0 when there were no sales.
			if (!Montant.HasValue)
			{
				Montant = (decimal)ContexteMetier.SQLReader(String.Format("SELECT COALESCE(SUM(e.ca_reel), 0)  AS ca FROM entvte as e WHERE e.date_vte >= '{0}' and e.date_vte <= '{1}' and e.no_magasin = {2}", StringSQL.FormatSQLDate(min.AddYears(-1)), StringSQL.FormatSQLDate(max.AddYears(-1)), no_magasin));
			}

			// Works on a separate collection of the same type, so this instance's entities and
			// details are left as they were.
			Objectif.ManageObjectifs objectives = new Objectif.ManageObjectifs(TypeObjectif);
			// Loading the existing targets first gives each saved day its stored id, so days that
			// already had a target are updated and the rest are inserted.
			objectives.LoadObjectifs(ContexteMetier.ProgressTraitment, ContexteMetier.Pool, min, max, false, no_magasin.ToString());

			foreach (DateTime j in Liste)
			{
				// Overwrites each listed day's target; days in the span that are not listed keep
				// their loaded values.
				objectives.ModifierObjectif(no_magasin.ToString(), j, jours[(int)j.DayOfWeek] == 0 ? 0M : Montant.Value * pourcentages[(int)j.DayOfWeek] / 100M / jours[(int)j.DayOfWeek]);
			}
			// Sends the resulting inserts and updates with urgent priority, tagged with the store
			// number.
			ContexteMetier.SendToReplicateur(objectives.Sauvegarde(ContexteMetier.ProgressTraitment, ContexteMetier.Pool), Constantes.RepPriorities.Urgent, Constantes.JobTypes.Application, new string[] { no_magasin.ToString() }, false);
		}
	}

	/// <summary>
	/// Targets of one entity, keyed by date; it keeps a link to the owning collection for the type,
	/// the month filter and detail creation.
	/// </summary>
	public class ManageObjectifsGroup : System.Collections.Generic.IEnumerable<ManageObjectifsDetail>
	{
		private string _NoEntite;
		private readonly ManageObjectifs _EnsembleObjectifs;

		private decimal _TotalObjectifsToDo;
		private decimal _TotalObjectifsDone;

		public string NoEntite { get { return this._NoEntite; } }

		private readonly Dictionary<DateTime, ManageObjectifsDetail> _details = new Dictionary<DateTime, ManageObjectifsDetail>();

		public ManageObjectifsGroup(ManageObjectifs ensembleObjectifs, string noEntite)
		{
			this._NoEntite = noEntite;
			this._EnsembleObjectifs = ensembleObjectifs;
		}

		public ManageObjectifs ObjectifsGlobaux { get { return this._EnsembleObjectifs; } }

		/// <summary>
		/// A missing date is created through the owning collection, which finds this group by its
		/// entity number and adds a zero-target detail here.
		/// </summary>
		public ManageObjectifsDetail this[DateTime date]
		{
			get
			{
				if (!this._details.ContainsKey(date))
				{
					this._EnsembleObjectifs.ModifierObjectif(this._NoEntite, date, 0);
				}
				return this._details[date];
			}
		}


		/// <summary>
		/// Both totals are recomputed on each read and only include details in the owner's _Mois
		/// month.
		/// </summary>
		public decimal TotalObjectifsToDo { get { this.CalculCaches(); return this._TotalObjectifsToDo; } }
		public decimal TotalObjectifsDone { get { this.CalculCaches(); return this._TotalObjectifsDone; } }

		public bool HasBeenModified
		{
			get { foreach (ManageObjectifsDetail o in this) { if (o.HasBeenModified) { return true; } } return false; }
		}

		internal void InvalidateCaches()
		{
			this._EnsembleObjectifs.InvalidateCaches();
		}

		private void CalculCaches()
		{
			this._TotalObjectifsDone = 0;
			this._TotalObjectifsToDo = 0;

			foreach (ManageObjectifsDetail d in this)
			{
				// Only the month number is compared, so in a range spanning more than a year the
				// same month of each year is counted.
				if(d.Date.Month == d.Objectifs.ObjectifsGlobaux._Mois)
				{
					this._TotalObjectifsToDo += d.ObjectifToDo;
					this._TotalObjectifsDone += d.ObjectifDone;
				}
			}
		}

		/// <summary>
		/// Reads the entity and date columns of an objective row and hands the row to the detail
		/// for that date, creating it first.
		/// </summary>
		public void LoadFromDataReader(System.Data.IDataReader sqlData)
		{
			// Overwrites the entity number with the row's value; rows are routed here by that same
			// column, so it matches the dictionary key.
			this._NoEntite = sqlData.GetString(sqlData.GetOrdinal("o_no_entite"));
			DateTime date = StringSQL.FromSQLDateTime(sqlData.GetString(sqlData.GetOrdinal("o_date_vte")));
			if (!this._details.ContainsKey(date))
			{
				ManageObjectifsDetail detail = new ManageObjectifsDetail(this, "", date, 0);
				this._details.Add(date, detail);
			}

			this._details[date].LoadFromDataReader(sqlData);
			this.InvalidateCaches();
		}

		/// <summary>
		/// Updates an existing detail in place, or creates one whose original value is 0.
		/// </summary>
		public void ModifierObjectif(DateTime date, decimal objectif)
		{
			if (this._details.ContainsKey(date))
			{
				this._details[date].ModifierObjectif(objectif);
			}
			else
			{
				ManageObjectifsDetail detail = new ManageObjectifsDetail(this, "", date, objectif);
				this._details.Add(date, detail);
			}
		}

		#region IEnumerable<ObjectifsDetail> Membres de

		public IEnumerator<ManageObjectifsDetail> GetEnumerator()
		{
			return this._details.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable Membres de

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._details.Values.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Concatenates the instructions of every detail in this group.
		/// </summary>
		public RepGestionBase.Replication.Instructions Sauvegarde(ProgressTraitment traitment, ISqlConnectionsPool sqlPool)
		{
			RepGestionBase.Replication.Instructions instructions = new RepGestionBase.Replication.Instructions();
			foreach (ManageObjectifsDetail detail in this)
			{
				instructions.Add(detail.Sauvegarde(traitment, sqlPool));
			}

			return instructions;
		}

		public void Empty()
		{
			foreach (ManageObjectifsDetail objectif in this)
			{
				objectif.ModifierObjectif(0);
			}
		}

		/// <summary>
		/// Dates present only in this group stay at 0 after the copy, and dates present only in the
		/// source are created.
		/// </summary>
		public void CopyFrom(ManageObjectifsGroup group)
		{
			this.Empty();
			foreach (ManageObjectifsDetail detail in group)
			{
				this.ModifierObjectif(detail.Date, detail.ObjectifToDo);
			}
		}
		public void AddFrom(ManageObjectifsGroup group)
		{
			foreach (ManageObjectifsDetail detail in group)
			{
				// Goes through the indexer so a missing destination date starts at 0: a
				// destination of 100 plus a source of 50 gives 150.
				this.ModifierObjectif(detail.Date, this[detail.Date].ObjectifToDo + detail.ObjectifToDo);
			}
		}
	}

	/// <summary>
	/// One day's target for one entity, plus the realised amount and the database id when it was
	/// loaded.
	/// </summary>
	public class ManageObjectifsDetail
	{
		private decimal _ObjectifToDo;
		/// <summary>
		/// Value the target had when loaded; it stays 0 for details created in memory, and
		/// HasBeenModified and Sauvegarde compare against it.
		/// </summary>
		private decimal _OriginalObjectifToDo;

		private decimal _ObjectifDone;

		private readonly ManageObjectifsGroup _Parent;

		public ManageObjectifsGroup Objectifs { get { return this._Parent; } }

		public DateTime Date { get { return this._Date; } }
		public decimal ObjectifToDo { get { return this._ObjectifToDo; } }
		public decimal ObjectifDone { get { return this._ObjectifDone; } }

		/// <summary>
		/// Only the target counts; changing the realised amount never marks a detail as modified.
		/// </summary>
		public bool HasBeenModified { get { return this._OriginalObjectifToDo != this._ObjectifToDo; } }

		/// <summary>
		/// Empty for details created in memory, which makes Sauvegarde build an insert instead of
		/// an update.
		/// </summary>
		private string _NoObjectif = "";
		private DateTime _Date = DateTime.MinValue;

		public ManageObjectifsDetail(ManageObjectifsGroup group, string noObjectif, DateTime date, decimal objectifToDo)
		{
			this._Parent = group;
			this._NoObjectif = noObjectif;
			this._Date = date;
			this._ObjectifToDo = objectifToDo;
		}

		/// <summary>
		/// Takes the id, date and target from the row and records the target as the original, so a
		/// freshly loaded detail is unmodified.
		/// </summary>
		public void LoadFromDataReader(System.Data.IDataReader sqlData)
		{
			this._NoObjectif = sqlData.GetString(sqlData.GetOrdinal("o_id"));
			this._Date = StringSQL.FromSQLDateTime(sqlData.GetString(sqlData.GetOrdinal("o_date_vte")));
			this._ObjectifToDo = sqlData.GetDecimal(sqlData.GetOrdinal("o_ca_prev"));
			this._OriginalObjectifToDo = this._ObjectifToDo;
			this._Parent.InvalidateCaches();
		}

		public void ModifierObjectif(decimal objectif)
		{
			this._ObjectifToDo = objectif;
			this._Parent.InvalidateCaches();
		}

		/// <summary>
		/// Plain assignment: it does not notify the parent and is never saved.
		/// </summary>
		public void ModifierObjectifDone(decimal ca)
		{
			this._ObjectifDone = ca;
		}

		/// <summary>
		/// Returns empty instructions when the target is unchanged; otherwise a single insert or
		/// update against the table chosen by the collection type.
		/// </summary>
		public RepGestionBase.Replication.Instructions Sauvegarde(ProgressTraitment traitment, ISqlConnectionsPool sqlPool)
		{
			RepGestionBase.Replication.Instructions instructions = new RepGestionBase.Replication.Instructions();

			// The original value is not updated here, so building instructions again without
			// reloading produces the same changes.
			if (this._ObjectifToDo != this._OriginalObjectifToDo)
			{
				string table, noField;
				switch (this._Parent.ObjectifsGlobaux.TypeObjectif)
				{
					case ManageObjectifs.TypesObjectif.Magasin:
						table = "objectif"; noField = "no_magasin";
						break;
					case ManageObjectifs.TypesObjectif.Vendeur:
						table = "objectifs_vendeur"; noField = "no_vendeur";
						break;
					default:
						throw new NotSupportedException();
				}

				// An insert carries the date, the entity column and the target, since there is no
				// row id yet.
				if (this._NoObjectif == "")
				{
					instructions.Add(
						new Replication.InstructionInsert(
							table,
							new Replication.Field[]{
								new Replication.Field("date_vte", StringSQL.FormatSQLDate(this._Date)),
								new Replication.Field(noField, this._Parent.NoEntite),
								new Replication.Field("ca_prev", this._ObjectifToDo)
							}
						)
					);
				}
				else
				{
					// An update is addressed by the loaded id and rewrites the date and target;
					// the entity column is left as stored.
					instructions.Add(
						new Replication.InstructionUpdate(
							table,
							new Replication.Field[]{
								new Replication.Field("date_vte", StringSQL.FormatSQLDate(this._Date)),
								new Replication.Field("ca_prev", this._ObjectifToDo)
							},
							this._NoObjectif
						)
					);
				}
			}
			return instructions;
		}
	}

	#region transformations résultats

	/// <summary>
	/// Formatting routine for a result column: appends the day of month to the weekday label.
	/// </summary>
	public static class ProcedureFormatageJournee
	{
		public static string PJourneeDeVente(TemplateObjet.ParamsControl.IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
		{
			try
			{
				// If PJourSemaine returns W for a date on the 5th, the result is "W 5"; any
				// exception, including Reader[0] not being a DateTime, yields an empty string.
				string Resultat = RepCommon.ProcedureFormatage.PJourSemaine(UserParams, IDonneeTransform, Reader);
				return String.Format("{0} {1}", Resultat, ((DateTime)Reader[0]).Day);
			}
			catch { return ""; }
		}
	}
	#endregion
}
