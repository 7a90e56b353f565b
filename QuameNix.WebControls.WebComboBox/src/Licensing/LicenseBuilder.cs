/*
 * Builds a license as an XML document from settable fields and signs it with an RSA key held in a
 * named machine-level key container. Callers set the properties, KeyContainerName included, then
 * call GetLicenseSignedXml. That method first calls GetLicenseUnsignedXml to produce a License
 * root with one text-holding child per field. It then computes an enveloped XML digital signature
 * over the whole document and appends the Signature element inside License.
 * QuameNixLicenseProvider later checks that signature against a public key embedded in the
 * licensed assembly.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace QuameNix.Licensing
{
	/// <summary>
	/// Nothing is checked when a property is set. The XML reflects whatever values the fields hold
	/// at the moment GetLicenseSignedXml runs.
	/// </summary>
	public class LicenseBuilder
	{
		// Variables
		private string licenseDescription;
		private string licenseId;
		private int licenseQuantity;
		private DateTime licenseActivationDate;
		/// <summary>
		/// QuameNixLicenseProvider.ValidateLicense rejects a license whose expiration is earlier
		/// than DateTime.Now when it is checked.
		/// </summary>
		private DateTime licenseExpirationDate;
		private string customerName;
		private string customerEmail;
		private string productId;
		/// <summary>
		/// Must equal the simple name of the licensed type's assembly, or ValidateLicense rejects
		/// the license as not valid for this product.
		/// </summary>
		private string productFullName;
		private string productVersion;
		/// <summary>
		/// Names the machine-store container holding the private signing key. Its key must pair
		/// with the public key the provider reads from the assembly resource named after the type's
		/// full name plus ".pub", or the signature check fails.
		/// </summary>
		private string keyContainerName;

		// Constructor        
		public LicenseBuilder()
		{
		}

		// Properties            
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

		public string KeyContainerName
		{
			get { return keyContainerName; }
			set { keyContainerName = value; }
		}

		// Methods
		public XmlDocument GetLicenseSignedXml()
		{
			//Create the XML document containing the license data
			XmlDocument LicenseDocument = GetLicenseUnsignedXml();

			//Load the key container that is stored in the CSP as an RSA provider
			CspParameters csp = new CspParameters(1);
			// The container is looked up in the machine key store rather than the current user's
			// profile.
			csp.Flags = CspProviderFlags.UseMachineKeyStore;
			csp.KeyContainerName = KeyContainerName;
			csp.KeyNumber = 2;
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csp);

			//Sign the document
			SignedXml signedXml = new SignedXml(LicenseDocument);
			// The RSA provider opened on the container above supplies the private key used by
			// ComputeSignature.
			signedXml.SigningKey = rsa;
			signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigCanonicalizationUrl;
			// An empty URI makes the reference cover the whole document containing the signature.
			Reference reference = new Reference("");
			// The enveloped transform leaves the Signature element out of the digest. This is
			// needed because the signature is appended inside the very document it signs; without
			// the transform, verification would fail.
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform(false));
			signedXml.AddReference(reference);
			// The digest computed here is the DigestValue that QuameNixLicense later exposes as
			// LicenseKey. Any change to the document after this point, apart from appending the
			// signature, makes verification fail.
			signedXml.ComputeSignature();

			//Write the signature to the XML document
			XmlElement MySignature = signedXml.GetXml();
			LicenseDocument.DocumentElement.AppendChild(MySignature);
			// With PreserveWhitespace true, XmlDocument.Save writes the nodes as they stand
			// instead of indenting them. Added whitespace text nodes would alter the signed
			// content.
			LicenseDocument.PreserveWhitespace = true;

			//Return signed XML document
			return LicenseDocument;
		}
        
		/// <summary>
		/// Element order and names here must match the XPath paths read back by QuameNixLicense.
		/// </summary>
		private XmlDocument GetLicenseUnsignedXml()
		{
			XmlDocument LicenseDocument = new XmlDocument();

			// DocumentElement is still null here, so InsertBefore appends the declaration. The
			// License element appended next therefore follows it as the root.
			XmlDeclaration Declarationnode = LicenseDocument.CreateXmlDeclaration("1.0", "utf-8", null);
			XmlElement LicenseElement = LicenseDocument.CreateElement("License");
			LicenseDocument.InsertBefore(Declarationnode, LicenseDocument.DocumentElement);
			LicenseDocument.AppendChild(LicenseElement);

			//Create elements
			XmlElement DescriptionElement = LicenseDocument.CreateElement("Description");
			XmlElement IdElement = LicenseDocument.CreateElement("Id");
			XmlElement QuantityElement = LicenseDocument.CreateElement("Quantity");
			XmlElement ActivationDateElement = LicenseDocument.CreateElement("ActivationDate");
			XmlElement ExpirationDateElement = LicenseDocument.CreateElement("ExpirationDate");
			XmlElement CustomerNameElement = LicenseDocument.CreateElement("CustomerName");
			XmlElement CustomerEmailElement = LicenseDocument.CreateElement("CustomerEmail");
			XmlElement ProductIdElement = LicenseDocument.CreateElement("ProductId");
			XmlElement ProductFullNameElement = LicenseDocument.CreateElement("ProductFullName");
			XmlElement ProductVersionElement = LicenseDocument.CreateElement("ProductVersion");

			//Create text nodes
			XmlText DescriptionText = LicenseDocument.CreateTextNode(LicenseDescription);
			XmlText IdText = LicenseDocument.CreateTextNode(LicenseId);
			// Written with int.ToString and read back by int.Parse in QuameNixLicense.
			XmlText QuantityText = LicenseDocument.CreateTextNode(LicenseQuantity.ToString());
			// Both dates use the writing process's default DateTime.ToString format.
			// QuameNixLicense reads them with DateTime.Parse under the reading process's culture,
			// so the two cultures must agree for the text to parse.
			XmlText ActivationDateText = LicenseDocument.CreateTextNode(LicenseActivationDate.ToString());
			XmlText ExpirationDateText = LicenseDocument.CreateTextNode(LicenseExpirationDate.ToString());
			XmlText CustomerNameText = LicenseDocument.CreateTextNode(CustomerName);
			XmlText CustomerEmailText = LicenseDocument.CreateTextNode(CustomerEmail);
			XmlText ProductIdText = LicenseDocument.CreateTextNode(ProductId);
			XmlText ProductFullNameText = LicenseDocument.CreateTextNode(ProductFullName);
			XmlText ProductVersionText = LicenseDocument.CreateTextNode(ProductVersion);

			// Add the elements to the License
			LicenseElement.AppendChild(DescriptionElement);
			LicenseElement.AppendChild(IdElement);
			LicenseElement.AppendChild(QuantityElement);
			LicenseElement.AppendChild(ActivationDateElement);
			LicenseElement.AppendChild(ExpirationDateElement);
			LicenseElement.AppendChild(CustomerNameElement);
			LicenseElement.AppendChild(CustomerEmailElement);
			LicenseElement.AppendChild(ProductIdElement);
			LicenseElement.AppendChild(ProductFullNameElement);
			LicenseElement.AppendChild(ProductVersionElement);

			// Add the text nodes
			DescriptionElement.AppendChild(DescriptionText);
			IdElement.AppendChild(IdText);
			QuantityElement.AppendChild(QuantityText);
			ActivationDateElement.AppendChild(ActivationDateText);
			ExpirationDateElement.AppendChild(ExpirationDateText);
			CustomerNameElement.AppendChild(CustomerNameText);
			CustomerEmailElement.AppendChild(CustomerEmailText);
			ProductIdElement.AppendChild(ProductIdText);
			ProductFullNameElement.AppendChild(ProductFullNameText);
			ProductVersionElement.AppendChild(ProductVersionText);

			//Return XML document
			return LicenseDocument;
		}
	}
}
