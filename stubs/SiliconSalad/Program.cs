// Stand-in for the Silicon Salad web service that solsaVex.ExternalApi.SiliconSaladApi calls at the end of a sale.
// It listens on 127.0.0.1 and serves POST /customers?login=..&password=.. whose body is the JSON list of the codes of
// the vouchers given back in the sale: it checks the account given on its command line, keeps the codes and answers
// how many it kept; GET /customers gives back, as JSON, every code kept so far.
// Usage: mono SiliconSalad.exe [--port N] [--login L] [--password P]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace SiliconSaladStandIn
{
	public static class Program
	{
		static string Login = "caisse", MotDePasse = "siliconsalad";
		static readonly List<string> Codes = new List<string>();

		public static int Main(string[] args)
		{
			int port = 8791;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				if (args[i] == "--login") Login = args[i + 1];
				if (args[i] == "--password") MotDePasse = args[i + 1];
			}
			string racine = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(racine);
			listener.Start();
			Console.WriteLine("Silicon Salad stand-in listening on " + racine);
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
					ctx.Response.StatusCode = 400;
				}
				ctx.Response.Close();
			}
		}

		static void Repondre(HttpListenerContext ctx)
		{
			HttpListenerRequest q = ctx.Request;
			Console.WriteLine(q.HttpMethod + " " + q.Url.PathAndQuery);
			DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(string[]));
			if (q.Url.AbsolutePath.TrimEnd('/') != "/customers")
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			if (q.HttpMethod == "GET")
			{
				json.WriteObject(ctx.Response.OutputStream, Codes.ToArray());
				return;
			}
			if (q.QueryString["login"] != Login || q.QueryString["password"] != MotDePasse)
			{
				ctx.Response.StatusCode = 401;
				return;
			}
			string[] recus = (string[])json.ReadObject(q.InputStream);
			Codes.AddRange(recus);
			byte[] r = Encoding.UTF8.GetBytes("{\"received\":" + recus.Length + "}");
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(r, 0, r.Length);
		}
	}
}
