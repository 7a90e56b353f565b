using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

using QuameNix.WebControls;


namespace QuameNix.Licensing
{
	/// <summary>
	/// Supplies licences for controls, trying the cache first, then a licence file, then the
	/// embedded trial licence.
	/// </summary>
	public class QuameNixLicenseProvider : LicenseProvider
	{
		// Private types

		/// A dictionary for caching licenses and not needing to go to disk each time one is needed.        
		private sealed class QuameNixLicenseCollector
		{
			private IDictionary _collectedLicenses;

			// Constructs a QuameNixLicenseCollector object.
			public QuameNixLicenseCollector()
			{
				_collectedLicenses = new HybridDictionary();
			}

			// Adds a license the collector.
			public void AddLicense(
			  Type objectType,
			  QuameNixLicense license)
			{
				if( objectType == null )
				{
					throw new ArgumentNullException( "objectType" );
				}

				if( license == null )
				{
					throw new ArgumentNullException( "license" );
				}

				_collectedLicenses[objectType] = license;
			}

			// Returns a license previously added to the collector.
			public QuameNixLicense GetLicense( Type objectType )
			{
				if( objectType == null )
				{
					throw new ArgumentNullException( "objectType" );
				}

				// Returns null for a missing type, so callers test for null to tell whether a
				// licence is cached.
				if( _collectedLicenses.Count == 0 )
					return null;

				// Use the indexer if never add a null.
				return (QuameNixLicense)_collectedLicenses[objectType];
			}

			// Removes a license from the collector.
			public void RemoveLicense( Type objectType )
			{
				if( objectType == null )
				{
					throw new ArgumentNullException( "objectType" );
				}

				_collectedLicenses.Remove( objectType );
			}
		}

		/// <summary>
		/// Static, so cached licences are shared across all provider instances in the AppDomain.
		/// </summary>
		private static readonly QuameNixLicenseCollector LicenseCollector =
			new QuameNixLicenseCollector();         


		// Creates a runtime License.
		protected virtual QuameNixLicense CreateLicense( Type type, string key )
		{
			return new QuameNixLicense( type, key );
		}

		// Creates a designtime License.
		protected virtual QuameNixLicense CreateDesignTimeLicense( Type type )
		{
			return new QuameNixLicense( type, string.Empty );
		}   


		// Gets a runtime or design time license for a specific type.
		public override License GetLicense(
		  LicenseContext context,
		  Type type,
		  object instance,
		  bool allowExceptions)
		{
			QuameNixLicense license = null;
			string errorMessage = null;

			license = LicenseCollector.GetLicense( type );
			if( license == null )
			{
				string licenseData = GetLicenseData( type, context );

                // The signature is checked before the data is parsed into a licence, so unsigned
                // or tampered files never reach the cache.
                if (licenseData != null && licenseData.Length != 0 && ValidateLicenseData(type, licenseData))
				{
                    QuameNixLicense nsLicense = CreateLicense(type, licenseData);

					// Verify that the license is valid
					if( ValidateLicense( nsLicense, out errorMessage ) )
					{
                        // Only licences that pass both signature and product/version/expiry checks
                        // are cached.
                        license = nsLicense;

						// Add the license to the collection
						LicenseCollector.AddLicense( type, license );
					}
				}
			}
			else
			{
				// Verify that the license is valid
				if( !ValidateLicense( license, out errorMessage ) )
				{
					license = null;
				}
			}

			// When exceptions are not allowed, a failed lookup returns null instead.
			if( allowExceptions && license == null )
			{
				if( errorMessage == null )
				{
					throw new LicenseException( type );
				}
				else
				{
					throw new LicenseException(
						type, instance, errorMessage );
				}
			}

			return license;
		}

		// Reads the license data for the specified Type.
		protected virtual string GetLicenseData( Type type, LicenseContext context )
		{
			string licenseData = null;

			Stream stream = null;

			try
			{
				stream = GetLicenseDataStream( type, context );
				if( stream != null )
				{
					StreamReader reader = new StreamReader( stream );
					licenseData = reader.ReadToEnd();
				}
			}
			finally
			{
				if( stream != null )
				{
					stream.Close();
					stream = null;
				}
			}

			return licenseData;
		}

		// Gets a license stream for the specified Type.
		protected virtual Stream GetLicenseDataStream(
		  Type type,
		  LicenseContext context)
		{
			string licFilePath = null;
			Stream ret = null;

			AssemblyName assemblyName = type.Assembly.GetName();

			// For example, type ComboBox in assembly version 2.1 gives ComboBox.2.1.lic.
			string licenseFileName =
				type.Name + "." +
				assemblyName.Version.Major +
				"." + assemblyName.Version.Minor + ".lic";

			// Designtime looks in local licenses folder
			try
			{
				if( context.UsageMode == LicenseUsageMode.Designtime )
				{
					DesignTimeHelper dh = new DesignTimeHelper();
					foreach( string p in dh.FullPathList )
					{
						// The project path is joined to "Licenses\" directly, so it must already
						// end with a separator.
						FileInfo AssemblyFile = new FileInfo( p + "Licenses\\" + licenseFileName );
						if( AssemblyFile.Exists )
						{
							licFilePath = p + "Licenses\\" + licenseFileName;
							break;
						}
					}
				}
				else
				{
					// At run time the file is read from the web application's licenses folder.
					licFilePath = HttpContext.Current.Server.MapPath( "~/licenses/" + licenseFileName );
				}

				// If no license file was found, the embedded trial license is used
				if( licFilePath == null || !File.Exists( licFilePath ) )
				{
					// The trial licence is used when no file was found; a missing resource yields
					// a null stream.
					return type.Assembly.GetManifestResourceStream( "QuameNix.WebControls.TrialVersion.lic" );
				}
			}
			catch
			{
			}

			if( licFilePath != null )
			{
				return new FileStream( licFilePath, FileMode.Open,
					FileAccess.Read, FileShare.Read );
			}
			return null;
		}

		// Determines if a license from the LicenseContext can be used on the current AppDomain.
		protected virtual bool ValidateLicense(
		  QuameNixLicense license,
		  out string errorMessage)
		{
			AssemblyName assemblyName = license.LicensedType.Assembly.GetName();

			string assemblyProductFullName = assemblyName.Name;
			string assemblyProductVersion = assemblyName.Version.Major + "." + assemblyName.Version.Minor;

			if( license.ProductFullName != assemblyProductFullName )
			{
				errorMessage = "The license is not valid for this product!";
				return false;
			}
			else if( license.ProductVersion != assemblyProductVersion )
			{
				errorMessage = "The license is not valid for this product's version!";
				return false;
			}
			else if( license.LicenseExpirationDate < System.DateTime.Now )
			{
				errorMessage = "The license is expired!";
				return false;
			}

			errorMessage = null;			
			return true;
		}

		// Verifies the signature of the license data with the assembly's public key.
		protected virtual bool ValidateLicenseData(Type type, string licenseData)
		{
			bool signatureValid = false;
			Stream PublicKeyStream = null;
			string PublicKey = string.Empty;

			// Build the filename of the assembly publickey
			PublicKeyStream = type.Assembly.GetManifestResourceStream( type.FullName + ".pub" );

			StreamReader reader = new StreamReader( PublicKeyStream );
			PublicKey = reader.ReadToEnd();
			reader.Close();

			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString( PublicKey );

			XmlDocument LicenseDocument = new XmlDocument();
			LicenseDocument.XmlResolver = null;
			LicenseDocument.LoadXml( licenseData );

			SignedXml signedXml = new SignedXml( LicenseDocument );

			try
			{
				// A missing Signature node throws inside the try block and counts as an invalid
				// signature.
				XmlNode Signaturenode = LicenseDocument.GetElementsByTagName( "Signature", "http://www.w3.org/2000/09/xmldsig#" )[0];
				signedXml.LoadXml( (XmlElement)Signaturenode );
				signatureValid = signedXml.CheckSignature( rsa );
			}
			catch
			{
				signatureValid = false;
			}

			return signatureValid;
		}
	}
}
