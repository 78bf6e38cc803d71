using System.IO;
using System.Reflection;

namespace GalroRo.ApplicationCore.Common.Product
{
	/// <summary>
	/// Product details read from the entry assembly's file version resource and assembly
	/// attributes.
	/// </summary>
	public class VersionText
	{
		private string m_strName = string.Empty;
		private string m_strVersion = string.Empty;
		private string m_strAuther = string.Empty;
		private string m_strProse = string.Empty;
		private Assembly m_assEntry = null;

		public VersionText()
		{
			System.Diagnostics.FileVersionInfo fviEntry;

			// GetEntryAssembly can return null when the process was not started from a managed
			// executable, for example under ASP.NET hosting.
			m_assEntry = Assembly.GetEntryAssembly();
			if (m_assEntry != null && m_assEntry.Location != null)
			{
				fviEntry = System.Diagnostics.FileVersionInfo.GetVersionInfo(m_assEntry.Location);
				m_strName = fviEntry.ProductName;
				m_strVersion = fviEntry.ProductVersion;
				m_strAuther = fviEntry.CompanyName;
				m_strProse = fviEntry.LegalCopyright.Trim();
				if (m_strProse.Length > 0)
					m_strProse += "\n\n";
				m_strProse += fviEntry.Comments.Trim();
			}
		}

		public string Name
		{
			get
			{
				return m_strName;
			}
		}

		public string Version
		{
			get
			{
				return m_strVersion;
			}
		}

		public string Auther
		{
			get
			{
				return m_strAuther;
			}
		}

		public string Prose
		{
			get
			{
				return m_strProse;
			}
		}

		/// <summary>
		/// Falls back to the file name from CodeBase when the title attribute is missing or empty.
		/// </summary>
		public string AssemblyTitle
		{
			get
			{
				if (m_assEntry == null) return string.Empty;
				// Get all Title attributes on this assembly
				object[] attributes = m_assEntry.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				// If there is at least one Title attribute
				if (attributes.Length > 0)
				{
					// Select the first one
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					// If it is not an empty string, return it
					if (titleAttribute.Title != "")
						return titleAttribute.Title;
				}
				// If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
				return Path.GetFileNameWithoutExtension(m_assEntry.CodeBase);
			}
		}

		public string AssemblyVersion
		{
			get
			{
				if (m_assEntry == null) return string.Empty;
				// This is the assembly identity version, which can differ from the file's
				// ProductVersion read above.
				return m_assEntry.GetName().Version.ToString();
			}
		}

		public string AssemblyDescription
		{
			get
			{
				if (m_assEntry == null) return string.Empty;
				// Get all Description attributes on this assembly
				object[] attributes = m_assEntry.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				// If there aren't any Description attributes, return an empty string
				if (attributes.Length == 0)
					return "";
				// If there is a Description attribute, return its value
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}

		public string AssemblyProduct
		{
			get
			{
				if (m_assEntry == null) return string.Empty;
				// Get all Product attributes on this assembly
				object[] attributes = m_assEntry.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				// If there aren't any Product attributes, return an empty string
				if (attributes.Length == 0)
					return "";
				// If there is a Product attribute, return its value
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}

		public string AssemblyCopyright
		{
			get
			{
				if (m_assEntry == null) return string.Empty;
				// Get all Copyright attributes on this assembly
				object[] attributes = m_assEntry.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				// If there aren't any Copyright attributes, return an empty string
				if (attributes.Length == 0)
					return "";
				// If there is a Copyright attribute, return its value
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		public string AssemblyCompany
		{
			get
			{
				if (m_assEntry == null) return string.Empty;
				// Get all Company attributes on this assembly
				object[] attributes = m_assEntry.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				// If there aren't any Company attributes, return an empty string
				if (attributes.Length == 0)
					return "";
				// If there is a Company attribute, return its value
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
	}
}
