/*
 * Parses date and time text against a caller-supplied pattern by rebuilding it into one string in
 * the culture's own date and time format and then handing it to DateTime.TryParse.
 * TryParseDateTime is the entry point; BuildDateString first calls NormalizeIsoPattern to rewrite
 * the two sortable ISO patterns, then fills a map of date parts from CreateDatePartMap and
 * defaults for hour, minute, second and millisecond from the fallback date. Each piece of the
 * input is then matched by position to the piece of the pattern at the same index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IxdaVan
{
	internal sealed class DateTimeParser
	{
		/// <summary>
		/// Returns false and leaves e equal to c when either string is empty, when the rebuilt text
		/// is blank, or when parsing fails; d must not be null.
		/// </summary>
		public static bool TryParseDateTime(string a, string b, System.DateTime c, System.Globalization.CultureInfo d, out System.DateTime e)
		{
			e = (c);
			if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
			{
				return false;
			}
			bool result;
			// An empty result here means the input and the pattern split into different numbers of
			// pieces.
			string text = BuildDateString(a, b, c, d).Trim();
			if (!string.IsNullOrEmpty(text))
			{
				result = (System.DateTime.TryParse(text, d.DateTimeFormat, System.Globalization.DateTimeStyles.None, out e));
			}
			else
			{
				result = (false);
			}
			if ((!result))
			{
				// TryParse sets e to its default value on failure, so the fallback is restored
				// here.
				e = (c);
			}
			return result;
		}
		private static string BuildDateString(string a, string b, System.DateTime c, System.Globalization.CultureInfo d)
		{
			System.Collections.Generic.Dictionary<string, string> dictionary = CreateDatePartMap(c, d);
			// Time parts start from the fallback date, so a pattern such as "HH:mm" with input
			// "14:30" yields hour "14", minute "30" and c's seconds.
			string[] array = new string[]
			{
				c.Hour.ToString(),
				c.Minute.ToString(),
				c.Second.ToString()
			};
			string text2 = c.Millisecond.ToString();
			string text = "";
			// The strings are passed by ref so the split below sees the normalized text.
			NormalizeIsoPattern(ref a, ref b, d);
			List<string> list = a.Split(new string[]
			{
				"月",
				"日",
				"年",
				"时",
				"分",
				d.DateTimeFormat.DateSeparator,
				d.DateTimeFormat.TimeSeparator
			}, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
			List<string> list2 = b.Split(new string[]
			{
				"月",
				"日",
				"年",
				"时",
				"分",
				d.DateTimeFormat.DateSeparator,
				d.DateTimeFormat.TimeSeparator
			}, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
			// Pieces are matched by index, so different counts leave no way to pair them.
			if (list.Count != list2.Count)
			{
				return string.Empty;
			}
			for (int i = 0; i < list2.Count; i++)
			{
				string text3 = list2[i];
				// Pieces containing "dd" or "MM" are skipped, so those date parts keep the values
				// from the map.
				if (!text3.Contains("dd") && !text3.Contains("MM"))
				{
					if (text3.Contains("年"))
					{
						dictionary["年"] = list[i];
					}
					else
					{
						if (text3.Contains("月"))
						{
							dictionary["月"] = list[i];
						}
						else
						{
							if (text3.Contains("yy"))
							{
								dictionary["年"] = list[i];
								if (dictionary["年"].Length == 2)
								{
									// A two-digit year takes its century from the fallback date:
									// input "24" with c.Year 2023 gives 2023 / 100 = 20, so the
									// year becomes "2024".
									dictionary["年"] = string.Format("{0}{1}", c.Year / 100, dictionary["年"]);
								}
							}
							else
							{
								if (text3.Contains("HH") || text3.Contains("hh"))
								{
									array[0] = list[i];
								}
								else
								{
									if (text3.Contains("mm"))
									{
										array[1] = list[i];
									}
									else
									{
										if (text3.Contains("ss"))
										{
											array[2] = list[i];
										}
										else
										{
											if (text3.Contains("ff"))
											{
												text2 = list[i];
											}
											else
											{
												if (text3.Contains("tt"))
												{
													text = list[i];
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Date parts are joined in the map's insertion order, which follows the culture's
			// short date pattern, and the am/pm text is appended directly after the milliseconds.
			return string.Format("{0}/{1}{2}", string.Join(d.DateTimeFormat.DateSeparator, from p in dictionary
			select p.Value), string.Join(d.DateTimeFormat.TimeSeparator, array) + "." + text2, text);
		}
		private static void NormalizeIsoPattern(ref string a, ref string b, System.Globalization.CultureInfo c)
		{
			if (b == c.DateTimeFormat.SortableDateTimePattern)
			{
				// Dots are removed and T is replaced the same way in both strings, so their pieces
				// still line up after splitting.
				a = (a.Replace(".", "").Replace("T", " -"));
				b = (b.Replace(".", "").Replace("T", " -"));
				return;
			}
			if (b == c.DateTimeFormat.UniversalSortableDateTimePattern)
			{
				b = (b.Replace(".", "").Replace("Z", ""));
				a = (a.Replace(".", "").Replace("Z", ""));
			}
		}
		private static System.Collections.Generic.Dictionary<string, string> CreateDatePartMap(System.DateTime a, System.Globalization.CultureInfo b)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string[] separator = new string[]
			{
				"月",
				"日",
				"年",
				"时",
				"分",
				b.DateTimeFormat.DateSeparator,
				b.DateTimeFormat.TimeSeparator
			};
			// The short date pattern is split on the same separators as BuildDateString uses,
			// giving one map entry per piece in pattern order.
			System.Array.ForEach<string>(b.DateTimeFormat.ShortDatePattern.Split(separator, System.StringSplitOptions.RemoveEmptyEntries), delegate(string p)
			{
				string key = string.Empty;
				string value = string.Empty;
				if (p.Contains("dd"))
				{
					key = "月";
					value = a.Month.ToString();
				}
				else
				{
					if (p.Contains("MM"))
					{
						key = "日";
						value = a.Day.ToString();
					}
					else
					{
						if (p.Contains("yy"))
						{
							key = "年";
							value = a.Year.ToString("yy");
						}
					}
				}
				// Add throws if two pieces produce the same key.
				dictionary.Add(key, value);
			});
			return dictionary;
		}
	}
}
