/*
 * Builds licences for the tests, and puts them into or takes them out of the provider's private
 * static LicenseCollector by reflection. It calls the collector's AddLicense and RemoveLicense
 * methods, keyed on the WebComboBox type.
 */
using System;
using System.Reflection;
using QuameNix.Licensing;
using QuameNix.WebControls;

namespace QuameNix.Tests
{
	/// <summary>
	/// Test code only: places a licence in QuameNixLicenseProvider's cache by reflection, in the
	/// calling domain. Nothing outside tests/ does this.
	/// </summary>
	public static class TestLicence
	{
		public static QuameNixLicense Make(string product, string version, DateTime expiry)
		{
			QuameNixLicense licence = new QuameNixLicense(typeof(WebComboBox), string.Empty);
			licence.ProductFullName = product;
			licence.ProductVersion = version;
			licence.LicenseExpirationDate = expiry;
			licence.LicenseDescription = "Test";
			return licence;
		}

		public static QuameNixLicense Valid()
		{
			AssemblyName name = typeof(WebComboBox).Assembly.GetName();
			// The product name and the major.minor version are read from the control's assembly,
			// so a 1.0.x.x assembly gives 1.0, and the expiry falls a day ahead.
			return Make(name.Name, name.Version.Major + "." + name.Version.Minor, DateTime.Now.AddDays(1));
		}

		static object Collector()
		{
			return typeof(QuameNixLicenseProvider)
				.GetField("LicenseCollector", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		public static void Place(QuameNixLicense licence)
		{
			object collector = Collector();
			collector.GetType().GetMethod("AddLicense").Invoke(collector, new object[] { typeof(WebComboBox), licence });
		}

		public static void Remove()
		{
			object collector = Collector();
			collector.GetType().GetMethod("RemoveLicense").Invoke(collector, new object[] { typeof(WebComboBox) });
		}
	}
}
