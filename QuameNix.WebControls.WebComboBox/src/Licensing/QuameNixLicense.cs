/*
 * Represents a license parsed from the signed XML that LicenseBuilder produces. The constructor
 * reads each field by XPath into properties and takes the signature's DigestValue as the
 * LicenseKey. An empty key skips parsing, leaving a design-time license whose key is "DesignTime"
 * and whose fields keep their default values. The class itself verifies nothing;
 * QuameNixLicenseProvider checks the signature before constructing one and afterwards compares
 * ProductFullName, ProductVersion and LicenseExpirationDate.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace QuameNix.Licensing
{
	public class QuameNixLicense : License
	{
		// Private instance fields.        
		private Type _type;
		private string _key;
		private string licenseDigest;
		private string licenseDescription;
		private string licenseId;
		private int licenseQuantity;
		private DateTime licenseActivationDate;
		private DateTime licenseExpirationDate;
		private string customerName;
		private string customerEmail;
		private string productId;
		private string productFullName;
		private string productVersion;

		// Constructs a License object.
		public QuameNixLicense( Type type, string key )
		{
			_type = type;
			_key = key;
			// This default survives only when parsing is skipped, as with CreateDesignTimeLicense,
			// which passes string.Empty.
			licenseDigest = "DesignTime";
			// Only the empty string skips parsing. Any other key, null included, goes to LoadXml.
			if( key != string.Empty )
			{
				XmlDocument LicenseDocument = new XmlDocument();
				// A null resolver means external resources such as DTDs or entities are not
				// fetched while loading.
				LicenseDocument.XmlResolver = null;
				LicenseDocument.LoadXml( key );

				// Takes the first DigestValue in the XML signature namespace. If none exists, the
				// indexer yields null and reading InnerText throws, so construction fails.
				XmlNode DigestValueNode = LicenseDocument.GetElementsByTagName( "DigestValue", "http://www.w3.org/2000/09/xmldsig#" )[0];
				licenseDigest = DigestValueNode.InnerText;

				// License
				licenseDescription = LicenseDocument.SelectSingleNode( "/License/Description" ).InnerText;
				licenseId = LicenseDocument.SelectSingleNode( "/License/Id" ).InnerText;
				// int.Parse and DateTime.Parse throw FormatException on text they cannot read, and
				// that exception escapes the constructor.
				licenseQuantity = int.Parse( LicenseDocument.SelectSingleNode( "/License/Quantity" ).InnerText );
				licenseActivationDate = DateTime.Parse( LicenseDocument.SelectSingleNode( "/License/ActivationDate" ).InnerText );
				licenseExpirationDate = DateTime.Parse( LicenseDocument.SelectSingleNode( "/License/ExpirationDate" ).InnerText );
				customerName = LicenseDocument.SelectSingleNode( "/License/CustomerName" ).InnerText;
				customerEmail = LicenseDocument.SelectSingleNode( "/License/CustomerEmail" ).InnerText;
				productId = LicenseDocument.SelectSingleNode( "/License/ProductId" ).InnerText;
				productFullName = LicenseDocument.SelectSingleNode( "/License/ProductFullName" ).InnerText;
				productVersion = LicenseDocument.SelectSingleNode( "/License/ProductVersion" ).InnerText;
			}
		}

		// Overrides.
		public override string LicenseKey
		{
			get
			{
				// Returns the signature digest, not the XML itself, so the key identifies the
				// signed content.
				return licenseDigest;
			}
		}

		// Properties.
		public string LicenseDescription
		{
			get { return licenseDescription; }
			set { licenseDescription = value; }
		}

		public string LicenseId
		{
			get { return licenseId; }
			set { licenseId = value; }
		}

		public int LicenseQuantity
		{
			get { return licenseQuantity; }
			set { licenseQuantity = value; }
		}

		public string CustomerName
		{
			get { return customerName; }
			set { customerName = value; }
		}

		public string CustomerEmail
		{
			get { return customerEmail; }
			set { customerEmail = value; }
		}

		public DateTime LicenseActivationDate
		{
			get { return licenseActivationDate; }
			set { licenseActivationDate = value; }
		}

		public DateTime LicenseExpirationDate
		{
			get { return licenseExpirationDate; }
			set { licenseExpirationDate = value; }
		}

		public string ProductId
		{
			get { return productId; }
			set { productId = value; }
		}

		public string ProductFullName
		{
			get { return productFullName; }
			set { productFullName = value; }
		}

		public string ProductVersion
		{
			get { return productVersion; }
			set { productVersion = value; }
		}

		public Type LicensedType
		{
			get
			{
				// ValidateLicense reads this type's assembly name and version to compare with
				// ProductFullName and ProductVersion.
				return _type;
			}
		}

		public override void Dispose()
		{
		}
	}
}
