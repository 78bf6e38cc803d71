using System;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;

using GalroRo.Interior.Settings;

namespace GalroRo.ApplicationCore.Common.Product
	{
	/// <summary>
	/// Encapsulates the online locations of software including download, product and feedback.
	/// </summary>
	public class OnlineLocation
		{
		/// <summary>
		/// Constructor that loads the online location from the applications Requirements.settings
		/// file.
		/// </summary>
		/// <param name="strKey">
		/// The key used to decrypt the location.
		/// </param>
		/// <param name="setRoot">
		/// Root node of the setting.
		/// </param>
		public OnlineLocation( string strKey, Setting setRoot )
			{
			// Get the black box setting for the location
			string	strBlackBox	= setRoot.GetValue( @"Application\OnlineLocation", string.Empty );

			// Decode the black box
			DecodeProductLocation( strKey, strBlackBox );
			}

		/// <summary>
		/// Constructor that loads the location from a path from another OnlineLocation object.
		/// </summary>
		/// <param name="strKey">
		/// The key used to decrypt the location.
		/// </param>
		/// <param name="strEntry">
		/// The encoded and encrypted product location.
		/// </param>
		public OnlineLocation( string strKey, string strEntry )
			{
			// Decode the black box
			DecodeProductLocation( strKey, strEntry );
			}

		/// <summary>
		/// Gets the domain.
		/// </summary>
		/// <value>
		/// Absolute root URI of the online presence location.
		/// </value>
		public Uri Domain
			{ get { return m_uriDomain; } }

		/// <summary>
		/// Gets the product code.
		/// </summary>
		/// <value>
		/// The product code.
		/// </value>
		/// <remarks>
		/// The product code is the internal routing code that is used to determine the corresponding
		/// product.
		/// </remarks>
		public string ProductCode
			{ get { return m_strProductCode; } }

		/// <summary>
		/// Gets the download path.
		/// </summary>
		/// <value>
		/// The download path.
		/// </value>
		public string DownloadPath
			{ get { return m_strDownloadPath; } }

		/// <summary>
		/// Gets the absolute URL that links to the download file for the corresponding product.
		/// </summary>
		/// <value>
		/// The absolute URL to the download file.
		/// </value>
		public string DownloadURL
			{
			get
				{
				// Make sure we have all the parts
				if( HaveDomain() )
					{ return CleanPath(m_uriDomain.AbsoluteUri) + "/" + CleanPath(m_strDownloadPath); }

				// Template is incomplete
				return string.Empty;
				}
			}

		/// <summary>
		/// Gets the URL to post products properties like version.
		/// </summary>
		/// <value>
		/// The product API URL.
		/// </value>
		public string ProductAPIURL
			{
			get
				{
				// Make sure we have all the parts
				if( HaveDomain() )
					{ return CleanPath(m_uriDomain.AbsoluteUri) + "/" + CleanPath(m_strDownloadPath) + "/" + m_strProductCode; }

				// Template is incomplete
				return string.Empty;
				}
			}

		/// <summary>
		/// Gets the product path of the product.
		/// </summary>
		/// <value>
		/// The product path.
		/// </value>
		public string ProductPath
			{ get { return m_strProductPath; } }

		/// <summary>
		/// Gets the absolute URL that links to the corresponding product.
		/// </summary>
		/// <value>
		/// The absolute URL to the product.
		/// </value>
		public string ProductURL
			{
			// If ProductPath was never decoded it is null, and CleanPath turns it into "", so the
			// result still ends in "/".
			get
				{
				// Make sure we have all the parts
				if( HaveDomain() )
					{ return CleanPath(m_uriDomain.AbsoluteUri) + "/" + CleanPath(m_strProductPath); }

				// Template is incomplete
				return string.Empty;
				}
			}

		/// <summary>
		/// Gets the feedback path for the product.
		/// </summary>
		/// <value>
		/// The feedback path.
		/// </value>
		public string FeedbackPath
			{ get { return m_strFeedbackPath; } }

		/// <summary>
		/// Gets the absolute URL that links to the corresponding products feedback location.
		/// </summary>
		/// <value>
		/// The absolute URL to the feedback location.
		/// </value>
		public string FeedbackURL
			{
			// Follows the same composition rule as DownloadURL, using the feedback path.
			get
				{
				// Make sure we have all the parts
				if( HaveDomain() )
					{ return CleanPath(m_uriDomain.AbsoluteUri) + "/" + CleanPath(m_strFeedbackPath); }

				// Template is incomplete
				return string.Empty;
				}
			}

		/// <summary>
		/// Gets the contribute path for the product.
		/// </summary>
		/// <value>
		/// The contribute path.
		/// </value>
		public string ContributePath
			{ get { return m_strContributePath; } }

		/// <summary>
		/// Gets the absolute URL that links to the corresponding products contribute location.
		/// </summary>
		/// <value>
		/// The absolute URL to the contribute location.
		/// </value>
		public string ContributeURL
			{
			// Follows the same composition rule as DownloadURL, using the contribute path.
			get
				{
				// Make sure we have all the parts
				if( HaveDomain() )
					{ return CleanPath(m_uriDomain.AbsoluteUri) + "/" + CleanPath(m_strContributePath); }

				// Template is incomplete
				return string.Empty;
				}
			}

		/// <summary>
		/// Makes a HTML anchor for the company.
		/// </summary>
		/// <param name="strName">
		/// The text for the anchor
		/// </param>
		/// <returns>
		/// The HTML fragment.
		/// </returns>
		public string MakeCompanyAnchor( string strName )
			{
			// Check we have a URL and then return the text
			if( HaveDomain() )
				{ return "<a href='" + m_uriDomain.AbsoluteUri + "'>" + strName + "</a>"; }
			else
				{ return strName; }
			}

		/// <summary>
		/// Makes a HTML anchor for the product.
		/// </summary>
		/// <param name="strName">
		/// The text for the anchor
		/// </param>
		/// <returns>
		/// The HTML fragment
		/// </returns>
		public string MakeProductAnchor( string strName )
			{
			// Check we have a URL and then return the text
			if( HaveProductURL() )
				{ return "<a href='" + ProductURL + "'>" + strName + "</a>"; }
			else
				{ return strName; }
			}

		/// <summary>
		/// Gets a boolean value indicating whether the online location has a complete and well
		/// formed (not necessarily valid) domain URI.
		/// </summary>
		/// <returns>
		/// True if the domain URI is complete, otherwise false.
		/// </returns>
		public bool HaveDomain()
			{
			// Check whether we have a domain URI
			if( m_uriDomain != null )
				{ return m_uriDomain.IsAbsoluteUri; }
			else
				{ return false; }
			}

		/// <summary>
		/// Gets a boolean value indicating whether the online location has a complete and well
		/// formed (not necessarily valid) download location.
		/// </summary>
		/// <returns>
		/// True if the download location is complete, otherwise false.
		/// </returns>
		public bool HaveDownloadURL()
			{
			// Since the URL always starts with an absolute domain, this is true whenever
			// HaveDomain is true, even if the path part is empty.
			return IsValidURL( DownloadURL );
			}

		/// <summary>
		/// Gets a boolean value indicating whether the online location has a complete and well
		/// formed (not necessarily valid) product location
		/// </summary>
		/// <returns>
		/// True if the product location is complete, otherwise false.
		/// </returns>
		public bool HaveProductURL()
			{
			// Used by MakeProductAnchor to decide between a link and plain text.
			return IsValidURL( ProductURL );
			}

		/// <summary>
		/// Gets a boolean value indicating whether the online location has a complete and well
		/// formed (not necessarily valid) feedback location.
		/// </summary>
		/// <returns>
		/// True if the feedback location is complete, otherwise false.
		/// </returns>
		public bool HaveFeedbackURL()
			{
			// Is well formed whenever a domain exists, even if FeedbackPath is null.
			return IsValidURL( FeedbackURL );
			}

		/// <summary>
		/// Gets a boolean value indicating whether the online location has a complete and well
		/// formed (not necessarily valid) contribute location.
		/// </summary>
		/// <returns>
		/// True if the contribute location is complete, otherwise false.
		/// </returns>
		public bool HaveContributeURL()
			{
			// IsValid does not test this, so the contribute location is optional.
			return IsValidURL( ContributeURL );
			}

		/// <summary>
		/// Gets a boolean value indicating whether the object contains all the required parts (not necessarily valid).
		/// </summary>
		/// <returns>
		/// True if all the required parts are present, otherwise false.
		/// </returns>
		public bool IsValid()
			{
			// Test all the elements
			return HaveDomain() && HaveDownloadURL() && HaveProductURL() && HaveFeedbackURL();
			}

		/// <summary>
		/// Encodes a product location.
		/// </summary>
		/// <param name="strKey">
		/// The key used to encrypt the location.
		/// </param>
		/// <param name="strDomain">
		/// The online presence domain in full URI format.
		/// </param>
		/// <param name="strProductCode">
		/// The product code.
		/// </param>
		/// <param name="strDownloadPath">
		/// The download path.
		/// </param>
		/// <param name="strProductPath">
		/// The product path.
		/// </param>
		/// <param name="strFeedbackPath">
		/// The feedback path.
		/// </param>
		/// <param name="strContributePath">
		/// The contribute path.
		/// </param>
		/// <returns>
		/// The encoded and encrypted product location.
		/// </returns>
		public static string EncodeProductLocation( string strKey, string strDomain, string strProductCode, string strDownloadPath, string strProductPath, string strFeedbackPath, string strContributePath )
			{
			// The format is "name=value" pairs separated by ';'. Each value is URL-encoded, so ';'
			// or '=' inside a value cannot break the parse in DecodeProductLocation.
			StringBuilder	sbdBuffer	= new StringBuilder();

			// Contruct an encoded version of the information
			sbdBuffer.Append( "Domain=" );
			// A null argument encodes to nothing, which leaves an empty value for that key.
			sbdBuffer.Append( HttpUtility.UrlEncode(strDomain) );
			// The key names here must match the case labels in DecodeProductLocation exactly,
			// because the switch is case-sensitive.
			sbdBuffer.Append( ";ProductCode=" );
			sbdBuffer.Append( HttpUtility.UrlEncode(strProductCode) );
			sbdBuffer.Append( ";DownloadPath=" );
			sbdBuffer.Append( HttpUtility.UrlEncode(strDownloadPath) );
			sbdBuffer.Append( ";ProductPath=" );
			sbdBuffer.Append( HttpUtility.UrlEncode(strProductPath) );
			sbdBuffer.Append( ";FeedbackPath=" );
			sbdBuffer.Append( HttpUtility.UrlEncode(strFeedbackPath) );
			sbdBuffer.Append( ";ContributePath=" );
			sbdBuffer.Append( HttpUtility.UrlEncode(strContributePath) );

			// Encrypt it
			return sbdBuffer.ToString().Encrypt( strKey );
			}

		/// <summary>
		/// Decodes a product location.
		/// </summary>
		/// <param name="strKey">
		/// The key used to decrypt the location.
		/// </param>
		/// <param name="strInput">
		/// The product location.
		/// </param>
		/// <remarks>
		/// Parses the decrypted name/value pairs of the location.
		/// </remarks>
		private void DecodeProductLocation( string strKey, string strInput )
			{
			// The decoded values are trimmed of backslashes and slashes only. Whitespace is
			// removed later by CleanPath when URLs are built.
			char[] acTrim = @"\/".ToCharArray();

			// Decode the line into its components
			Regex	regParse	= new Regex( @"(^|;)(?<item>[^=]*)=(?<value>[^;]*)", RegexOptions.ExplicitCapture );
			// A null input throws here before any decryption. Text that decrypts to nothing yields
			// no matches and leaves every field null.
			MatchCollection matInput = regParse.Matches( strInput.Decrypt( strKey ) );

			// Set the command type for each item in turn
			foreach( Match matItem in matInput )
				{
				// Unknown keys are ignored. If a key appears twice, the last value wins.
				switch( matItem.Groups["item"].Value )
					{
					// Throws UriFormatException from the constructor if the decoded domain is not
					// a parseable URI. A relative URI that parses makes HaveDomain return false.
					case "Domain":				m_uriDomain = new Uri( HttpUtility.UrlDecode(matItem.Groups["value"].Value).Trim(acTrim) );				break;
					case "ProductCode":			m_strProductCode = HttpUtility.UrlDecode(matItem.Groups["value"].Value).Trim(acTrim);			break;
					case "DownloadPath":		m_strDownloadPath = HttpUtility.UrlDecode(matItem.Groups["value"].Value).Trim(acTrim);			break;
					case "ProductPath":			m_strProductPath = HttpUtility.UrlDecode(matItem.Groups["value"].Value).Trim(acTrim);			break;
					case "FeedbackPath":		m_strFeedbackPath = HttpUtility.UrlDecode(matItem.Groups["value"].Value).Trim(acTrim);			break;
					case "ContributePath":		m_strContributePath = HttpUtility.UrlDecode(matItem.Groups["value"].Value).Trim(acTrim);		break;
					}
				}
			}

		/// <summary>
		/// Tests whether the specified URL is a valid (well formed but maybe invalid/non-existant)
		/// absolute URL.
		/// </summary>
		/// <param name="strURL">
		/// The url to test.
		/// </param>
		/// <returns>
		/// True if the URL is well formed, otherwise false.
		/// </returns>
		private bool IsValidURL( string strURL )
			{
			// Try the construct a uri
			try
				{
				// Only the parse matters here; the object is discarded. An empty string throws and
				// so counts as invalid.
				Uri uriTest = new Uri( strURL );
				return true;
				}
			catch( Exception )
				{
				// Any error here and its an invalid URL so return false
				return false;
				}
			}

		/// <summary>
		/// Cleans a path.
		/// </summary>
		/// <param name="strIn">
		/// The path to clean.
		/// </param>
		/// <returns>
		/// The cleaned path.
		/// </returns>
		private string CleanPath( string strIn )
			{
			// Null fields, such as paths absent from the encoded location, are treated as empty
			// path segments.
			if( string.IsNullOrEmpty(strIn) )
				return string.Empty;
			else
				return strIn.Trim( m_acTrim );
			}

		/// <summary>Variable storing path trimming characters.</summary>
		private char[]		m_acTrim					= (" \t" + @"\/").ToCharArray();
		/// <summary>Variable storing the download path.</summary>
		private string		m_strDownloadPath;
		/// <summary>Variable storing the product code.</summary>
		private string		m_strProductCode;
		/// <summary>Variable storing the product path.</summary>
		private string		m_strProductPath;
		/// <summary>Variable storing the feedback path.</summary>
		private string		m_strFeedbackPath;
		/// <summary>Variable storing the contribute path.</summary>
		private string		m_strContributePath;
		/// <summary>Variable storing the domain.</summary>
		private Uri			m_uriDomain					= null;
		}
	}
