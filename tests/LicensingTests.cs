/*
 * Tests how the combo's licence is checked: construction with no cached licence, the product,
 * version and expiry checks on a cached licence, and a signed licence built by LicenseBuilder and
 * read back through QuameNixLicense. The assembly attribute below turns off parallel runs, because
 * the licence lives in one static cache that every test class shares, and LicensedTests places and
 * removes it around its tests.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using QuameNix.Licensing;
using QuameNix.WebControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuameNix.Tests
{
	/// <summary>
	/// Does not derive from LicensedTests, so each test here starts with no cached licence.
	/// </summary>
	public class LicensingTests
	{
		[Fact]
		public void ConstructingWithoutLicenceThrows()
		{
			// No licence is cached at this point, and the message names the control's full type
			// name.
			var e = Assert.Throws<LicenseException>(() => new WebComboBox());
			Assert.Contains("QuameNix.WebControls.WebComboBox", e.Message);
		}

		[Fact]
		public void CachedLicenceIsValidatedForProductVersionAndExpiry()
		{
			QuameNixLicense valid = TestLicence.Valid();
			try
			{
				TestLicence.Place(valid);
				// Returning without an exception is the passing case.
				LicenseManager.Validate(typeof(WebComboBox));

				// Each step changes one field of the valid licence, so each message is tied to one
				// check.
				TestLicence.Place(TestLicence.Make("Other.Product", valid.ProductVersion, valid.LicenseExpirationDate));
				Assert.Equal("The license is not valid for this product!",
					Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(WebComboBox))).Message);

				TestLicence.Place(TestLicence.Make(valid.ProductFullName, "9.9", valid.LicenseExpirationDate));
				Assert.Equal("The license is not valid for this product's version!",
					Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(WebComboBox))).Message);

				TestLicence.Place(TestLicence.Make(valid.ProductFullName, valid.ProductVersion, DateTime.Now.AddDays(-1)));
				Assert.Equal("The license is expired!",
					Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(WebComboBox))).Message);
			}
			finally
			{
				// Runs even when an assertion fails, so later tests start with no licence.
				TestLicence.Remove();
			}
		}

		[Fact]
		public void SignedLicenceVerifiesAndReadsBack()
		{
			// A new container name on each run keeps keys left from earlier runs out of the way.
			string container = "QuameNixTests-" + Guid.NewGuid().ToString("N");
			CspParameters csp = new CspParameters(1);
			csp.Flags = CspProviderFlags.UseMachineKeyStore;
			csp.KeyContainerName = container;
			csp.KeyNumber = 2;
			// Opens the named machine container. The builder signs with the same container by
			// name, which is why the check below can use this key.
			RSACryptoServiceProvider key = new RSACryptoServiceProvider(csp);
			// Mono makes and stores the key pair on its first use, so the builder finds it only then.
			key.ExportParameters(false);
			try
			{
				LicenseBuilder builder = new LicenseBuilder();
				builder.LicenseDescription = "Full";
				builder.LicenseId = "L-1";
				builder.LicenseQuantity = 3;
				builder.LicenseActivationDate = new DateTime(2026, 1, 2, 3, 4, 5);
				builder.LicenseExpirationDate = new DateTime(2027, 6, 7, 8, 9, 10);
				builder.CustomerName = "Customer";
				builder.CustomerEmail = "customer@example.org";
				builder.ProductId = "P-1";
				builder.ProductFullName = "QuameNix.WebControls.WebComboBox";
				builder.ProductVersion = "1.0";
				builder.KeyContainerName = container;

				XmlDocument signed = builder.GetLicenseSignedXml();

				SignedXml check = new SignedXml(signed);
				// The first Signature element in the XML-DSig namespace is checked against this
				// key.
				check.LoadXml((XmlElement)signed.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
				Assert.True(check.CheckSignature(key));

				QuameNixLicense licence = new QuameNixLicense(typeof(WebComboBox), signed.OuterXml);
				// LicenseKey reads back as the text of the signature's DigestValue.
				Assert.Equal(signed.GetElementsByTagName("DigestValue", SignedXml.XmlDsigNamespaceUrl)[0].InnerText, licence.LicenseKey);
				Assert.Equal("Full", licence.LicenseDescription);
				Assert.Equal("L-1", licence.LicenseId);
				Assert.Equal(3, licence.LicenseQuantity);
				Assert.Equal(builder.LicenseActivationDate, licence.LicenseActivationDate);
				Assert.Equal(builder.LicenseExpirationDate, licence.LicenseExpirationDate);
				Assert.Equal("Customer", licence.CustomerName);
				Assert.Equal("customer@example.org", licence.CustomerEmail);
				Assert.Equal("P-1", licence.ProductId);
				Assert.Equal("QuameNix.WebControls.WebComboBox", licence.ProductFullName);
				Assert.Equal("1.0", licence.ProductVersion);
			}
			finally
			{
				// Setting PersistKeyInCsp to false and then calling Clear deletes the container,
				// so test keys do not build up in the machine store.
				key.PersistKeyInCsp = false;
				key.Clear();
			}
		}
	}
}
