/*
 * Holds a title, version and enabled flag and round-trips them through an ArcObjects
 * IVariantStream. The stream is read by position, so ReadFrom must read in the same order that
 * WriteTo writes: Title, Version, IsEnabled.
 */
using System;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	internal class VariantState
	{
		private string title;

		private int version;

		private bool isEnabled;

		internal string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		internal int Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		internal bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				isEnabled = value;
			}
		}

		internal VariantState()
		{
		}

		internal VariantState(string title, int version, bool isEnabled)
		{
			Title = title;
			Version = version;
			IsEnabled = isEnabled;
		}

		internal void ReadFrom(IVariantStream source)
		{
			Title = (string)source.Read();
			// Convert.ToInt32 accepts any IConvertible; a null read gives 0 here and false for
			// IsEnabled below.
			Version = Convert.ToInt32(source.Read());
			IsEnabled = Convert.ToBoolean(source.Read());
		}

		internal void WriteTo(IVariantStream target)
		{
			target.Write(Title);
			target.Write(Version);
			target.Write(IsEnabled);
		}

		internal static VariantState FromStream(IVariantStream source)
		{
			VariantState result = new VariantState();
			result.ReadFrom(source);
			return result;
		}
	}
}
