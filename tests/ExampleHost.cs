using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using QuameNix.WebControls;

namespace QuameNix.Tests
{
	/// <summary>
	/// Hosts a temp copy of example/ (with the control's client files and bin/) in the real ASP.NET
	/// pipeline, in its own domain. Test code only: it places a licence in that domain's provider
	/// cache before any request.
	/// </summary>
	public class ExampleHost : MarshalByRefObject
	{
		public static string Root()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "example")))
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			return root;
		}

		public static ExampleHost Start()
		{
			string root = Root();
			string site = Path.Combine(Path.GetTempPath(), "wcb-site-" + Guid.NewGuid().ToString("N"));
			Copy(Path.Combine(root, "example"), site);
			Copy(Path.Combine(root, "QuameNix.WebControls.WebComboBox", "web"), site);
			Directory.CreateDirectory(Path.Combine(site, "bin"));
			// The control's dll, the dlls it references that are not in the framework, and this one.
			string built = AppDomain.CurrentDomain.BaseDirectory;
			foreach (AssemblyName name in typeof(WebComboBox).Assembly.GetReferencedAssemblies())
				if (File.Exists(Path.Combine(built, name.Name + ".dll")))
					File.Copy(Path.Combine(built, name.Name + ".dll"), Path.Combine(site, "bin", name.Name + ".dll"));
			foreach (Type t in new[] { typeof(ExampleHost), typeof(WebComboBox) })
				File.Copy(t.Assembly.Location, Path.Combine(site, "bin", Path.GetFileName(t.Assembly.Location)));

			ExampleHost host = (ExampleHost)ApplicationHost.CreateApplicationHost(typeof(ExampleHost), "/", site);
			host.PlaceLicence();
			return host;
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			foreach (string dir in Directory.GetDirectories(from))
				Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
		}

		public void PlaceLicence()
		{
			TestLicence.Place(TestLicence.Valid());
		}

		/// <summary>GET the page when form is null, else POST the form-encoded body.</summary>
		public string Request(string page, string form)
		{
			return Run(new WorkerRequest(page, form == null ? null : Encoding.UTF8.GetBytes(form)));
		}

		/// <summary>GET the example page and ask its combo for a layout style while it renders.</summary>
		public string LayoutStyle(string className)
		{
			string style = null;
			WorkerRequest request = new WorkerRequest("Default.aspx", null);
			request.Rendered = page => style = ((WebComboBox)page.FindControl("Country")).GetLayoutStyle(className);
			Run(request);
			return style;
		}

		static string Run(WorkerRequest request)
		{
			HttpRuntime.ProcessRequest(request);
			request.Done.WaitOne(TimeSpan.FromSeconds(60));
			return request.Output.ToString();
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>From the test domain: unloads the hosted domain, then deletes its site.</summary>
		public static void Stop(ExampleHost host)
		{
			string site = host.SitePath;
			AppDomain.Unload(host.Domain);
			Directory.Delete(site, true);
		}

		public string SitePath
		{
			get { return HttpRuntime.AppDomainAppPath; }
		}

		public AppDomain Domain
		{
			get { return AppDomain.CurrentDomain; }
		}

		class WorkerRequest : SimpleWorkerRequest
		{
			readonly byte[] body;
			public readonly TextWriter Output;
			public readonly ManualResetEvent Done = new ManualResetEvent(false);
			public Action<Page> Rendered;

			public WorkerRequest(string page, byte[] body) : this(page, new StringWriter(), body)
			{
			}

			WorkerRequest(string page, TextWriter output, byte[] body) : base(page, "", output)
			{
				this.body = body;
				Output = output;
			}

			public override void FlushResponse(bool finalFlush)
			{
				Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
				if (Rendered != null && page != null)
					Rendered(page);
				Rendered = null;
				base.FlushResponse(finalFlush);
			}

			public override string GetHttpVerbName()
			{
				return body == null ? "GET" : "POST";
			}

			public override string GetKnownRequestHeader(int index)
			{
				if (body != null && index == HeaderContentType)
					return "application/x-www-form-urlencoded";
				if (body != null && index == HeaderContentLength)
					return body.Length.ToString();
				return base.GetKnownRequestHeader(index);
			}

			public override byte[] GetPreloadedEntityBody()
			{
				return body;
			}

			public override bool IsEntireEntityBodyIsPreloaded()
			{
				return true;
			}

			public override void EndOfRequest()
			{
				base.EndOfRequest();
				Done.Set();
			}
		}
	}
}
