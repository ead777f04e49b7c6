/*
 * Works out how the attribute grid looks from two sets of ArcMap table characteristics: map
 * settings, which win when present, and default settings as the fallback. SetCharacteristics must
 * be called first. Until then ActiveCharacteristics is null, so every property that reads it
 * throws, and IsReady reports false. Selection colours fall back one step further, from map to
 * defaults to a fixed colour. The results are exposed as System.Drawing colours and fonts, both
 * directly and through IStyleScheme.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.GeoDatabaseUI;

namespace AttributeTable
{
	internal class TableAppearance : IStyleScheme
	{
		/// <summary>
		/// Map-level settings may be null, in which case ActiveCharacteristics uses
		/// _defaultSettings.
		/// </summary>
		private ITableCharacteristics _mapSettings;
		private ITableCharacteristics _defaultSettings;
		/// <summary>
		/// Selection colours come from the active characteristics and from the defaults. Either
		/// field is null when that object does not implement ITableSelectionColor.
		/// </summary>
		private ITableSelectionColor _tableSelectionColorSettings;
		private ITableSelectionColor _defaultTableSelectionColorSettings;

		internal TableAppearance()
		{
			IsReady = false;
		}

		internal ITableCharacteristics ActiveCharacteristics => _mapSettings ?? _defaultSettings;

		/// <summary>
		/// Returns the map or default settings when either one already implements ITableProperty.
		/// Otherwise it builds a new TablePropertyClass for the entry's table, seeded with the
		/// default selection colour and display characteristics.
		/// </summary>
		internal ITableProperty GetTableProperty(RelatedTableManager tableEntry)
		{
			ITableProperty tableProperty = _mapSettings as ITableProperty;
			if (tableProperty == null)
			{
				tableProperty = _defaultSettings as ITableProperty;
				if (tableProperty == null)
				{
					var tableProperties = new TablePropertyClass();
					tableProperties.Table = tableEntry.Table;
					// This cast throws if the defaults implement neither ITableProperty nor
					// IDefaultTableProperty.
					tableProperties.SelectionColor = ((IDefaultTableProperty)_defaultSettings).SelectionColor;
					tableProperty = tableProperties;

					// When the entry has no feature layer, FeatureLayer is left unset on the new
					// property.
					if (tableEntry.FeatureLayer != null)
					{
						tableProperty.FeatureLayer = tableEntry.FeatureLayer;
					}
					ITableCharacteristics tc = (ITableCharacteristics)tableProperty;
					tc.AutoValidateEdits = _defaultSettings.AutoValidateEdits;
					tc.CellFont = _defaultSettings.CellFont;
					tc.CellTextColor = _defaultSettings.CellTextColor;
					tc.HeadingFont = _defaultSettings.HeadingFont;
					tc.HeadingTextColor = _defaultSettings.HeadingTextColor;
					tc.IndexFieldCharacter = _defaultSettings.IndexFieldCharacter;
					tc.ShowCodedValueDomainDescriptions = _defaultSettings.ShowCodedValueDomainDescriptions;
					tc.ShowIndexFieldCharacter = _defaultSettings.ShowIndexFieldCharacter;
				}
			}
			return tableProperty;
		}

		internal void SetCharacteristics(ITableCharacteristics mapSettings, ITableCharacteristics defaultSettings)
		{
			// IsReady is set before the null check, so it is already true when the call throws.
			IsReady = true;
			if (defaultSettings == null)
				throw new ArgumentNullException(ResourceLoader.LookupString(14927));
			_mapSettings = mapSettings;
			_defaultSettings = defaultSettings;
			// This must come after both assignments, because ActiveCharacteristics reads
			// _mapSettings and _defaultSettings.
			_tableSelectionColorSettings = ActiveCharacteristics as ITableSelectionColor;
			_defaultTableSelectionColorSettings = _defaultSettings as ITableSelectionColor;
		}


		internal bool IsReady { get; private set; }

		internal string IndexFieldLabel
		{
			get
			{
				if (!ShowIndexField)
					return string.Empty;
				// Fills the localized format pattern with the active index field character; when
				// the index field is hidden, the label is empty.
				return string.Format(ResourceLoader.LookupString(3164), ActiveCharacteristics.IndexFieldCharacter);
			}
		}

		internal bool ShowIndexField => ActiveCharacteristics.ShowIndexFieldCharacter;

		internal bool AutoValidate => ActiveCharacteristics.AutoValidateEdits;

		internal bool ShowDomainDescriptions => ActiveCharacteristics.ShowCodedValueDomainDescriptions;

		public System.Drawing.Color CellTextColor => ColorExtensions.ToSystemColor(ActiveCharacteristics.CellTextColor);

		public System.Drawing.Color HeadingTextColor => ColorExtensions.ToSystemColor(ActiveCharacteristics.HeadingTextColor);

		public System.Drawing.Color SelectionColor
		{
			get
			{
				// Tries the active selection colour, then the default one, and finally uses Aqua
				// when neither supplies a colour.
				IColor colorSettings = null;
				if (_tableSelectionColorSettings != null && _tableSelectionColorSettings.SelectionColor != null)
					colorSettings = _tableSelectionColorSettings.SelectionColor;
				else if (_defaultTableSelectionColorSettings != null && _defaultTableSelectionColorSettings.SelectionColor != null)
					colorSettings = _defaultTableSelectionColorSettings.SelectionColor;
				return colorSettings == null ? System.Drawing.Color.Aqua : ColorExtensions.ToSystemColor(colorSettings);
			}
		}

		public System.Drawing.Color SelectedRowColor
		{
			get
			{
				// The same fallback chain as SelectionColor, but for the selected-table colour,
				// ending in Yellow.
				IColor colorSettings = null;
				if (_tableSelectionColorSettings != null && _tableSelectionColorSettings.SelectedTableSelectionColor != null)
					colorSettings = _tableSelectionColorSettings.SelectedTableSelectionColor;
				else if (_defaultTableSelectionColorSettings != null && _defaultTableSelectionColorSettings.SelectedTableSelectionColor != null)
					colorSettings = _defaultTableSelectionColorSettings.SelectedTableSelectionColor;
				return colorSettings == null ? System.Drawing.Color.Yellow : ColorExtensions.ToSystemColor(colorSettings);
			}
		}

		/// <summary>
		/// Uses the same lookup as SelectedRowColor but returns the ArcObjects IColor. The Yellow
		/// fallback is converted to an RGB colour for that case.
		/// </summary>
		internal IColor ResolvedSelectedColor
		{
			get
			{
				if (_tableSelectionColorSettings != null && _tableSelectionColorSettings.SelectedTableSelectionColor != null)
					return _tableSelectionColorSettings.SelectedTableSelectionColor;
				if (_defaultTableSelectionColorSettings != null && _defaultTableSelectionColorSettings.SelectedTableSelectionColor != null)
					return _defaultTableSelectionColorSettings.SelectedTableSelectionColor;
				return ColorExtensions.ToRgbColor(System.Drawing.Color.Yellow);
			}
		}

		public System.Drawing.Font CellFont => ColorExtensions.ToFont(ActiveCharacteristics.CellFont, false);

		public System.Drawing.Font HeadingFont => ColorExtensions.ToFont(ActiveCharacteristics.HeadingFont, true);

		System.Drawing.Color IStyleScheme.BackColor => CellTextColor;
		System.Drawing.Color IStyleScheme.ForeColor => HeadingTextColor;
		System.Drawing.Color IStyleScheme.HoverColor => SelectedRowColor;
		System.Drawing.Font IStyleScheme.HeaderFont => CellFont;
		System.Drawing.Font IStyleScheme.ContentFont => HeadingFont;
	}
}
