// Stand-in for the product's web site, on 127.0.0.1 only (tests and by-hand runs): serves
// <any path>/Version.txt with a version string and takes feedback posts (any POST), keeping
// each received body. The program finds it through the setting Application\OnlineLocation.
// By hand: mcs stubs/online/OnlineSite.cs -out:/tmp/online-site.exe && mono /tmp/online-site.exe 8080 9.9.9.9
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BatchFileRename.Stubs.Online
{
	public sealed class OnlineSite : IDisposable
	{
		private readonly HttpListener m_hlSite = new HttpListener();
		private readonly List<string> m_lstPosts = new List<string>();

		/// <summary>Listens on 127.0.0.1:intPort (0: a free port) and serves strVersion.</summary>
		public OnlineSite(string strVersion, int intPort = 0)
		{
			if (intPort == 0)
			{
				TcpListener tlFree = new TcpListener(IPAddress.Loopback, 0);
				tlFree.Start();
				intPort = ((IPEndPoint)tlFree.LocalEndpoint).Port;
				tlFree.Stop();
			}
			Version = strVersion;
			Url = "http://127.0.0.1:" + intPort;
			m_hlSite.Prefixes.Add(Url + "/");
			m_hlSite.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>The site's root, e.g. http://127.0.0.1:8080 (the OnlineLocation domain).</summary>
		public string Url { get; private set; }

		/// <summary>The text Version.txt answers with.</summary>
		public string Version { get; set; }

		/// <summary>The paths of the Version.txt requests served.</summary>
		public readonly List<string> VersionRequests = new List<string>();

		/// <summary>The bodies of the posts received so far, oldest first.</summary>
		public string[] Posts
		{
			get { lock (m_lstPosts) return m_lstPosts.ToArray(); }
		}

		private void Serve()
		{
			while (m_hlSite.IsListening)
			{
				HttpListenerContext hlcRequest;
				try { hlcRequest = m_hlSite.GetContext(); }
				catch (Exception) { return; }

				string strReply = "Not found";
				hlcRequest.Response.StatusCode = 404;
				if (hlcRequest.Request.HttpMethod == "POST")
				{
					using (StreamReader srBody = new StreamReader(hlcRequest.Request.InputStream, Encoding.ASCII))
						lock (m_lstPosts) m_lstPosts.Add(srBody.ReadToEnd());
					hlcRequest.Response.StatusCode = 200;
					strReply = "Thank you for your feedback";
				}
				else if (hlcRequest.Request.Url.AbsolutePath.EndsWith("/Version.txt"))
				{
					lock (m_lstPosts) VersionRequests.Add(hlcRequest.Request.Url.AbsolutePath);
					hlcRequest.Response.StatusCode = 200;
					strReply = Version;
				}
				byte[] abReply = Encoding.UTF8.GetBytes(strReply);
				hlcRequest.Response.ContentType = "text/plain";
				hlcRequest.Response.OutputStream.Write(abReply, 0, abReply.Length);
				hlcRequest.Response.Close();
			}
		}

		public void Dispose()
		{
			m_hlSite.Close();
		}

		/// <summary>By hand: [port] [version]; on Enter prints the posts received and stops.</summary>
		public static void Main(string[] args)
		{
			using (OnlineSite osSite = new OnlineSite(args.Length > 1 ? args[1] : "9.9.9.9", args.Length > 0 ? int.Parse(args[0]) : 8080))
			{
				Console.WriteLine("Serving " + osSite.Url + " (Version.txt: " + osSite.Version + "), Enter stops");
				Console.ReadLine();
				foreach (string strPost in osSite.Posts)
					Console.WriteLine("Received: " + strPost);
			}
		}
	}
}
