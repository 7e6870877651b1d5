// Stand-in for the SolPay tax-free refund ("détaxe") web service that solsaVex.ExternalApi.SolPayApi calls.
// It listens on 127.0.0.1 and serves, at /API/IPOSSoftService.svc/, the four calls of the client:
// authenticate, beginrequestdetax, endrequestdetax and getonlineurl, with the JSON shapes of the client's data contracts.
// It checks the account of its configuration (solpay.config.xml), issues tokens, keeps each detax request, offers the
// conditions and modes of its configuration with the refund computed from the VAT amounts, returns the detax token of
// the chosen condition and mode, and serves the online form of each request at the URL that getonlineurl gives.
// Usage: mono SolPay.exe [--port N] [--config file]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace SolPayStandIn
{
	[DataContract]
	public class VenteTaxe
	{
		[DataMember(EmitDefaultValue = false, IsRequired = false)] public decimal? VATRate;
		[DataMember(EmitDefaultValue = false, IsRequired = false)] public decimal? IVAT;
	}

	[DataContract]
	public class VenteTaxes
	{
		[DataMember(EmitDefaultValue = false, IsRequired = false)] public List<VenteTaxe> Amounts;
	}

	[DataContract]
	public class Mode
	{
		[DataMember(EmitDefaultValue = false)] public string Id;
		[DataMember(EmitDefaultValue = false)] public string Label;
		[DataMember(EmitDefaultValue = false)] public decimal? RefundAmount;
		[DataMember(EmitDefaultValue = false)] public decimal? ToPayAmount;
		public decimal Frais;
	}

	[DataContract]
	public class Condition
	{
		[DataMember(EmitDefaultValue = false)] public Guid? Id;
		[DataMember(EmitDefaultValue = false)] public string Label;
		[DataMember] public List<Mode> Modes = new List<Mode>();
		public decimal Minimum;
	}

	[DataContract]
	public class BeginResult
	{
		[DataMember] public Condition[] Conditions;
	}

	/// <summary>A detax request: begun with the sale's VAT amounts, ended with the chosen condition and mode.</summary>
	public class Demande
	{
		public string Token;
		public List<VenteTaxe> Amounts;
		public Condition[] Conditions;
		public string DetaxToken;
		public Condition Condition;
		public Mode Mode;
	}

	public class HttpError : Exception
	{
		public readonly int Status;
		public HttpError(int Status, string Message) : base(Message) { this.Status = Status; }
	}

	public static class Program
	{
		const string Service = "/API/IPOSSoftService.svc/";
		static string Affiliate, Login, Password;
		static List<Condition> Conditions = new List<Condition>();
		static readonly HashSet<string> Tokens = new HashSet<string>();
		static readonly Dictionary<string, Demande> Ouvertes = new Dictionary<string, Demande>();
		static readonly Dictionary<string, Demande> Detaxes = new Dictionary<string, Demande>();
		static string Racine;

		public static int Main(string[] args)
		{
			int port = 8790;
			string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "solpay.config.xml");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--config") config = args[i + 1];
			}
			LireConfiguration(config);
			Racine = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(Racine);
			listener.Start();
			Console.WriteLine("SolPay stand-in listening on " + Racine);
			Console.Out.Flush();
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Repondre(ctx);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
				Console.Out.Flush();
			}
		}

		static void LireConfiguration(string fichier)
		{
			XElement racine = XDocument.Load(fichier).Root;
			XElement compte = racine.Element("compte");
			Affiliate = (string)compte.Attribute("affiliate");
			Login = (string)compte.Attribute("login");
			Password = (string)compte.Attribute("password");
			foreach (XElement c in racine.Elements("condition"))
			{
				Conditions.Add(new Condition
				{
					Id = Guid.Parse((string)c.Attribute("id")),
					Label = (string)c.Attribute("label"),
					Minimum = decimal.Parse((string)c.Attribute("minimum"), CultureInfo.InvariantCulture),
					Modes = c.Elements("mode").Select(m => new Mode
					{
						Id = (string)m.Attribute("id"),
						Label = (string)m.Attribute("label"),
						Frais = decimal.Parse((string)m.Attribute("frais"), CultureInfo.InvariantCulture)
					}).ToList()
				});
			}
		}

		static void Repondre(HttpListenerContext ctx)
		{
			HttpListenerRequest q = ctx.Request;
			string chemin = q.Url.AbsolutePath;
			Console.WriteLine(q.HttpMethod + " " + q.Url.PathAndQuery);
			int status = 200;
			string type = "application/json; charset=utf-8";
			string corps;
			try
			{
				if (chemin.StartsWith("/detaxe/"))
				{
					corps = Formulaire(chemin.Substring("/detaxe/".Length));
					type = "text/html; charset=utf-8";
				}
				else if (!chemin.StartsWith(Service))
					throw new HttpError(404, "Not found");
				else
				{
					string appel = chemin.Substring(Service.Length);
					if (appel == "authenticate" && q.HttpMethod == "GET")
						corps = Chaine(Authenticate(q.QueryString["affiliate"], q.QueryString["login"], q.QueryString["password"]));
					else if (appel == "beginrequestdetax" && q.HttpMethod == "POST")
						corps = Json(BeginRequestDetax(Session(q), LireTaxes(q)));
					else if (appel == "endrequestdetax" && q.HttpMethod == "POST")
						corps = Chaine(EndRequestDetax(Session(q), q.QueryString["condition"], q.QueryString["mode"], LireTaxes(q)));
					else if (appel == "getonlineurl" && q.HttpMethod == "GET")
						corps = Chaine(GetOnLineUrl(Session(q), q.QueryString["detaxtoken"]));
					else
						throw new HttpError(404, "Not found");
				}
			}
			catch (Exception e)
			{
				status = e is HttpError ? ((HttpError)e).Status : 500;
				corps = Chaine(e.Message);
				Console.WriteLine("-> " + status + " " + e.Message);
			}
			byte[] octets = Encoding.UTF8.GetBytes(corps);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = octets.Length;
			ctx.Response.OutputStream.Write(octets, 0, octets.Length);
			ctx.Response.Close();
		}

		// The client trims the quotes of a string answer and unescapes nothing: strings go out quoted, not escaped.
		static string Chaine(string s)
		{
			return "\"" + s + "\"";
		}

		static string Json(object o)
		{
			MemoryStream ms = new MemoryStream();
			new DataContractJsonSerializer(o.GetType()).WriteObject(ms, o);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static VenteTaxes LireTaxes(HttpListenerRequest q)
		{
			try
			{
				return (VenteTaxes)new DataContractJsonSerializer(typeof(VenteTaxes)).ReadObject(q.InputStream);
			}
			catch (SerializationException e)
			{
				throw new HttpError(400, "Montants illisibles : " + e.Message);
			}
		}

		static string Session(HttpListenerRequest q)
		{
			string token = q.QueryString["token"];
			if (token == null || !Tokens.Contains(token))
				throw new HttpError(401, "Jeton inconnu");
			return token;
		}

		static string Authenticate(string affiliate, string login, string password)
		{
			if (affiliate != Affiliate || login != Login || password != Password)
				throw new HttpError(401, "Identifiants refusés");
			string token = Guid.NewGuid().ToString("N");
			Tokens.Add(token);
			return token;
		}

		static void Totaux(List<VenteTaxe> amounts, out decimal ttc, out decimal tva)
		{
			ttc = 0; tva = 0;
			foreach (VenteTaxe t in amounts)
			{
				if (t.IVAT == null || t.VATRate == null)
					throw new HttpError(400, "Montant ou taux manquant");
				ttc += t.IVAT.Value;
				tva += t.IVAT.Value * t.VATRate.Value / (100 + t.VATRate.Value);
			}
		}

		static BeginResult BeginRequestDetax(string token, VenteTaxes taxes)
		{
			if (taxes.Amounts == null || taxes.Amounts.Count == 0)
				throw new HttpError(400, "Aucun montant");
			decimal ttc, tva;
			Totaux(taxes.Amounts, out ttc, out tva);
			List<Condition> offertes = new List<Condition>();
			foreach (Condition c in Conditions.Where(c => ttc >= c.Minimum))
			{
				offertes.Add(new Condition
				{
					Id = c.Id,
					Label = c.Label,
					Minimum = c.Minimum,
					Modes = c.Modes.Select(m =>
					{
						decimal rembourse = Math.Round(tva * (100 - m.Frais) / 100, 2);
						return new Mode { Id = m.Id, Label = m.Label, Frais = m.Frais, RefundAmount = rembourse, ToPayAmount = ttc - rembourse };
					}).ToList()
				});
			}
			Demande d = new Demande { Token = token, Amounts = taxes.Amounts, Conditions = offertes.ToArray() };
			Ouvertes[token] = d;
			return new BeginResult { Conditions = d.Conditions };
		}

		static string EndRequestDetax(string token, string condition, string mode, VenteTaxes taxes)
		{
			Demande d;
			if (!Ouvertes.TryGetValue(token, out d))
				throw new HttpError(400, "Aucune demande de détaxe en cours");
			Condition c = d.Conditions.FirstOrDefault(x => x.Id.ToString() == condition);
			Mode m = c == null ? null : c.Modes.FirstOrDefault(x => x.Id == mode);
			if (m == null)
				throw new HttpError(400, "Condition ou mode non proposé");
			if (taxes.Amounts == null || taxes.Amounts.Count != d.Amounts.Count ||
				taxes.Amounts.Where((t, i) => t.IVAT != d.Amounts[i].IVAT || t.VATRate != d.Amounts[i].VATRate).Any())
				throw new HttpError(400, "Les montants diffèrent de ceux de la demande");
			d.Condition = c;
			d.Mode = m;
			d.DetaxToken = Guid.NewGuid().ToString("N");
			Ouvertes.Remove(token);
			Detaxes[d.DetaxToken] = d;
			return d.DetaxToken;
		}

		static string GetOnLineUrl(string token, string detaxtoken)
		{
			Demande d;
			if (detaxtoken == null || !Detaxes.TryGetValue(detaxtoken, out d) || d.Token != token)
				throw new HttpError(404, "Détaxe inconnue");
			return Racine + "detaxe/" + detaxtoken;
		}

		// The online form of one detax request: the VAT amounts, the condition and mode chosen and the refund.
		static string Formulaire(string detaxtoken)
		{
			Demande d;
			if (!Detaxes.TryGetValue(detaxtoken, out d))
				throw new HttpError(404, "Détaxe inconnue");
			StringBuilder sb = new StringBuilder();
			sb.Append("<html><body><h1>Détaxe " + detaxtoken + "</h1><table>");
			foreach (VenteTaxe t in d.Amounts)
				sb.AppendFormat(CultureInfo.InvariantCulture, "<tr><td>TVA {0:0.##}%</td><td>{1:0.00}</td></tr>", t.VATRate, t.IVAT);
			sb.Append("</table><p>Condition : " + HttpUtility.HtmlEncode(d.Condition.Label) + " (" + d.Condition.Id + ")</p>");
			sb.Append("<p>Mode : " + HttpUtility.HtmlEncode(d.Mode.Label) + " (" + d.Mode.Id + ")</p>");
			sb.AppendFormat(CultureInfo.InvariantCulture, "<p>Remboursement : {0:0.00}</p></body></html>", d.Mode.RefundAmount);
			return sb.ToString();
		}
	}
}
