using System;
using System.ComponentModel;
using System.Globalization;

namespace GalroRo.Interior.Settings
{
	/// <summary>
	/// A node of a settings tree: a value and named children. A path names nested children
	/// separated by '\', e.g. @"Application\Online".
	/// </summary>
	public class Setting
	{
		private static readonly char[] s_acSeparator = { '\\' };

		private object m_objValue = null;
		private readonly SettingCollection m_scChildren = new SettingCollection();

		/// <summary>
		/// The value of this node; null when nothing is stored. Values read from a file are text
		/// until GetValue converts them.
		/// </summary>
		public object Value
		{
			get { return m_objValue; }
			set { m_objValue = value; }
		}

		/// <summary>
		/// The named children, in the order they were added.
		/// </summary>
		public SettingCollection Children
		{
			get { return m_scChildren; }
		}

		/// <summary>
		/// Sets the value at a path below this node, creating the path.
		/// </summary>
		public object this[string strPath]
		{
			set { AddPath(strPath).Value = value; }
		}

		/// <summary>
		/// Returns the node at a path below this node, creating any part that is missing.
		/// </summary>
		public Setting AddPath(string strPath)
		{
			Setting setCurrent = this;

			foreach (string strName in strPath.Split(s_acSeparator, StringSplitOptions.RemoveEmptyEntries))
				setCurrent = setCurrent.Children[strName];

			return setCurrent;
		}

		/// <summary>
		/// Returns the value at a path converted to T, or tDefault when the path holds no value
		/// or the value does not convert. Nothing is created.
		/// </summary>
		public T GetValue<T>(string strPath, T tDefault)
		{
			Setting setCurrent = this;
			object objResult;

			foreach (string strName in strPath.Split(s_acSeparator, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!setCurrent.Children.TryGetValue(strName, out setCurrent))
					return tDefault;
			}

			if (TryConvert(setCurrent.Value, typeof(T), out objResult))
				return (T)objResult;

			return tDefault;
		}

		/// <summary>
		/// Returns this node's value converted to the type of objDefault, or objDefault when
		/// there is no value or it does not convert.
		/// </summary>
		public object GetValue(object objDefault)
		{
			object objResult;

			if (TryConvert(m_objValue, objDefault.GetType(), out objResult))
				return objResult;

			return objDefault;
		}

		/// <summary>
		/// The text form a value is saved as (invariant culture).
		/// </summary>
		internal static string ValueToText(object objValue)
		{
			return TypeDescriptor.GetConverter(objValue.GetType()).ConvertToInvariantString(objValue);
		}

		/// <summary>
		/// Converts a stored value (typed, or text from a file) to the requested type.
		/// </summary>
		private static bool TryConvert(object objValue, Type typTarget, out object objResult)
		{
			objResult = null;

			if (objValue == null)
				return false;

			if (typTarget.IsInstanceOfType(objValue))
			{
				objResult = objValue;
				return true;
			}

			try
			{
				if (objValue is string)
					objResult = TypeDescriptor.GetConverter(typTarget).ConvertFromInvariantString((string)objValue);
				else if (typTarget.IsEnum)
					objResult = Enum.ToObject(typTarget, objValue);
				else
					objResult = Convert.ChangeType(objValue, typTarget, CultureInfo.InvariantCulture);

				return objResult != null;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
