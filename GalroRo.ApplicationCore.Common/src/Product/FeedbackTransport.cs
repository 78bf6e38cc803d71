using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Web;

using GalroRo.ApplicationCore.Common.ErrorHandlers;

namespace GalroRo.ApplicationCore.Common.Product
	{
	/// <summary>
	/// Utility class for accessing services that provide product feedback.
	/// </summary>
    public class FeedbackTransport
        {
		/// <summary>
		/// Uploads user feedback to the specified URL using http POST.
		/// </summary>
		/// <param name="strDestination">
		/// The URL to upload the content to.
		/// </param>
		/// <param name="strMessage">
		/// The message.
		/// </param>
		/// <param name="strContent">
		/// The content.
		/// </param>
		/// <param name="strFrom">
		/// The from address (or name) of the user.
		/// </param>
		/// <returns>
		/// Returns the acknowledgement from the server uploaded to.
		/// </returns>
        public static string Upload( string strDestination, string strMessage, string strContent, string strFrom )
            {
            // Any network or server failure propagates to the caller.
            string strResponse = string.Empty;

            // Local data
            HttpWebRequest					webRequest		= (HttpWebRequest)WebRequest.Create( strDestination );
            // Response objects are declared outside the try block so that finally can close them.
            HttpWebResponse					webResponse		= null;
            // The Message and From values are appended without encoding, so callers must
            // URL-encode them. Content is encoded here.
            StringBuilder					content			= new StringBuilder();
            // Closed in the try block and again in finally; a second Close does nothing.
            StreamWriter					swtContent		= null;
            // Reads the server's reply text.
            StreamReader					srdContent		= null;

			// The finally block closes whatever was opened, even when the request fails partway.
			try
				{
				// Get the application process name
				Process							prcApplication	= Process.GetCurrentProcess();

				// The form field names are what the receiving endpoint reads.
				content.Append( "Application=" );
				// This is the process name, which is the executable name without its extension.
				content.Append( HttpUtility.UrlEncode(prcApplication.ProcessName) );
				content.Append( "&Version=" );
				// Throws if the main module cannot be read, for example because of access rights.
				content.Append( HttpUtility.UrlEncode(prcApplication.MainModule.FileVersionInfo.ProductVersion) );
				// Message is appended as given, without encoding.
				content.Append( "&Message=" );
				content.Append( strMessage );
				// From is appended as given, without encoding.
				content.Append( "&From=" );
				content.Append( strFrom );
				// Content is the only free-text field this method encodes.
				content.Append( "&Content=" );
				content.Append( HttpUtility.UrlEncode(strContent) );

				// Setup the POST configuration
				webRequest.Method = "POST";
				// Matches the name=value&name=value body built above.
				webRequest.ContentType = "application/x-www-form-urlencoded";
				// ContentLength counts characters, and the ASCII writer emits one byte per
				// character, so the two agree. Non-ASCII characters become '?', which keeps the
				// count the same.
				webRequest.ContentLength = content.Length;
				// Uses the system's default proxy, authenticated with the current user's
				// credentials.
				webRequest.Proxy = WebProxy.GetDefaultProxy();
				// Sets credentials on the proxy, not on the request itself.
				webRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;

				// Write the content to the post stream
				swtContent = new StreamWriter( webRequest.GetRequestStream(), System.Text.Encoding.ASCII );
				// Writing the StringBuilder writes its string form.
				swtContent.Write( content );
				// Flush and Close end the request body; GetResponse must not run before this.
				swtContent.Flush();
				// Closing the writer also closes the request stream.
				swtContent.Close();

				// Get the response
				webResponse = (HttpWebResponse)webRequest.GetResponse();

				// Read the response from the server
				srdContent = new StreamReader( webResponse.GetResponseStream() );
				// Leading and trailing whitespace is removed from the server reply.
				strResponse = srdContent.ReadToEnd().Trim();

				// Close the response
				srdContent.Close();
				// Releases the connection back to the pool.
				webResponse.Close();
				}
			finally
				{
				// Close any active objects
				if( swtContent != null ) { swtContent.Close(); }
				// Guards the path where an exception was thrown before the reader closed.
				if( srdContent != null ) { srdContent.Close(); }
				// Guards the path where an exception was thrown before the response closed.
				if( webResponse != null ) { webResponse.Close(); }
				}

            // Stays empty only if the server replied with whitespace or nothing.
            return strResponse;
            }

		/// <summary>
		/// Sends an error report to the relevant parties.
		/// </summary>
		/// <param name="strServer">
		/// The server (needed for SMTP).
		/// </param>
		/// <param name="strDestination">
		/// The destination.
		/// </param>
		/// <param name="erSend">
		/// The error report to send.
		/// </param>
		public static void Send( string strServer, string strDestination, ErrorReport erSend )
			{
			// Wrap all errors because incorrect error reporting should not cause the program to fail.
			try
				{
				// Construct the message
				MailMessage		emsSend	= new MailMessage();

				// Get the application process name
				Process			prcApplication	= Process.GetCurrentProcess();

				// SmtpClient uses port 25 by default, as no port is given.
				SmtpClient		smtClient	= new SmtpClient( strServer );

				// Throws FormatException on an invalid address, which the catch below swallows.
				emsSend.To.Add( strDestination );
				// Spaces are replaced because a space is not allowed in the local part of a mail
				// address.
				emsSend.From = new MailAddress( Environment.UserName.Replace(' ', '_') + "@home.com" );
				// The subject names the running process, not the product.
				emsSend.Subject = "Error in application '" + prcApplication.ProcessName + "'";
				// GetBody is sent as the message body, which is marked as HTML below.
				emsSend.Body = erSend.GetBody();
				// The body is sent as HTML.
				emsSend.IsBodyHtml = true;

				// Send it with our default credentials
				smtClient.Credentials = CredentialCache.DefaultNetworkCredentials;

				// Send the mail
				smtClient.Send( emsSend );
				}
			catch( Exception )
				{
				// Currently there is not much we can do with an exception here apart from ignore it.
				}
			}
        }
    }
