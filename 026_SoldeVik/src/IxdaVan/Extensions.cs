namespace IxdaVan
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Threading.Tasks;
	using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline;

	/// <summary>
	/// Converts enum values to and from their mapped names, caching the lookup tables per enum type.
	/// </summary>
	/// <typeparam name="T">Expects an enum type or a nullable enum type.</typeparam>
	static class EnumMapper<T>
	{
		/// <summary>
		/// Built once per closed generic type on first Parse and never rebuilt; keys are mapped
		/// names (EnumMember value or field name), values are the underlying numbers cast to int.
		/// </summary>
		static Dictionary<string, int> parseKeys;
		/// <summary>
		/// Keyed by declared field name, so a combined flags value whose ToString is "A, B" finds
		/// no entry and is returned unchanged.
		/// </summary>
		static Dictionary<string, string> formatKeys;

		/// <summary>
		/// Get an enum value from a display name or value string.
		/// </summary>
		/// <param name="value">The display name or value string converted from the enum value.</param>
		/// <returns>
		/// The default value for the enum type if the string value couldn't be matched to an enum,
		/// otherwise the enum value mapped to the input string.
		/// </returns>
		internal static T Parse(string value)
		{
			Type enumType = Nullable.GetUnderlyingType(typeof(T));
			if (enumType == null)
			{
				enumType = typeof(T);
			}

			if (!string.IsNullOrEmpty(value))
			{
				if (parseKeys == null)
				{
					// Only static fields are the constants; the instance field value__ is skipped.
					// A mapped name shared by two constants throws on ToDictionary.
					parseKeys = enumType.GetTypeInfo().DeclaredFields.Where(f => f.IsStatic).ToDictionary(f => GetMappedName(f), f => (int)f.GetValue(null));
				}
				var keys = parseKeys;
				if (keys.ContainsKey(value))
				{
					return (T)Enum.ToObject(enumType, keys[value]);
				}
			}
			// Unmatched, null or empty input gives default(T): null for a nullable enum, otherwise
			// the constant whose value is zero.
			return default(T);
		}

		/// <summary>
		/// Get the mapped value of an enum constant if it was set, otherwise return null.
		/// </summary>
		/// <param name="value">The enum constant value to convert to its display name or name string.</param>
		/// <returns>
		/// If an EnumMemberAttribute is set for the constant, return the Value of the first EnumMemberAttribute found,
		/// otherwise return the display name of the enum constant.
		/// </returns>
		internal static string Format(T value)
		{
			Type enumType = Nullable.GetUnderlyingType(typeof(T));
			if (enumType == null)
			{
				enumType = typeof(T);
			}

			// A null nullable value gives an empty string here, so the method returns null.
			string input = value.ToString();

			if (!string.IsNullOrEmpty(input))
			{
				if (formatKeys == null)
				{
					formatKeys = enumType.GetTypeInfo().DeclaredFields.ToDictionary(f => f.Name, f => GetMappedName(f));
				}
				var keys = formatKeys;
				if (keys.ContainsKey(input))
				{
					input = keys[input];
				}
			}

			if (!string.IsNullOrEmpty(input))
			{
				return input;
			}
			return null;
		}

		/// <summary>
		/// Get the name for an enum constant. If an EnumMemberAttribute is set for a constant that will be
		/// used as the display name, otherwise use the name as written in the enum definition. 
		/// </summary>
		/// <param name="fieldInfo">An enum constant.</param>
		/// <returns>Return the Value of the first EnumMemberAttribute, otherwise return the enum constant name.</returns>
		static string GetMappedName(System.Reflection.FieldInfo fieldInfo)
		{
			// Use FirstOrDefault in case more than one is set
			string name = fieldInfo.GetCustomAttributes(typeof(System.Runtime.Serialization.EnumMemberAttribute), false)
											.Cast<System.Runtime.Serialization.EnumMemberAttribute>()
											.Select(c => c.Value).FirstOrDefault();
			// An EnumMember with no Value falls back to the field name.
			return name ?? fieldInfo.Name;
		}
	}

	static class ContentDownloader
	{
		internal static async Task<string> DownloadTextAsync(string url)
		{
			string data = null;
			using (var client = new HttpClient())
			{
				// The status code is not checked, so an error response's body is returned as if it
				// were content.
				var response = await client.GetAsync(url);
				data = await response.Content.ReadAsStringAsync();
			}
			return data;
		}
	}

	/// <summary>
	/// Container for combining Rest service data.
	/// </summary>
	sealed class SearchPage<T>
	{
		/// <summary>
		/// Setters are internal, so only this assembly fills a page; callers see it read-only.
		/// </summary>
		public PortalQueryParameters PrimaryQuery { get; internal set; }
		public PortalQueryParameters SecondaryQuery { get; internal set; }
		public int TotalCount { get; internal set; }
		public IReadOnlyList<T> Items { get; internal set; }
	}

	class ToolException : Exception
	{
		public ToolException(string message) : base(message) { }
	}
}
