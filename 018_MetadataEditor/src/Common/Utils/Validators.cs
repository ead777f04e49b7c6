using System;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.Common.Properties;

namespace MetadataEditor.Common.Utils
{
	/// <summary>
	/// Validation helpers.
	/// </summary>
	public static class Validators
	{
		/// <summary>
		/// Shifts valiudation error's icon.
		/// </summary>
		/// <param name="controlToValidate">Controls to validate.</param>
		/// <param name="provider">Error provider.</param>
		public static void UndoValidation(Control controlToValidate, ErrorProvider provider)
		{
			if (controlToValidate == null)
				throw new ArgumentNullException("controlToValidate");

			if (provider == null)
				throw new ArgumentNullException("provider");

			if (!String.IsNullOrEmpty(provider.GetError(controlToValidate)))
			{
				provider.SetError(controlToValidate, String.Empty);
				controlToValidate.Location = new System.Drawing.Point(controlToValidate.Location.X - 10, controlToValidate.Location.Y);

				controlToValidate.Size = new System.Drawing.Size(controlToValidate.Size.Width + 10, controlToValidate.Size.Height);
			}
		}

		/// <summary>
		/// Validates control on empty string. Shifts icon to the left (if icon exists).
		/// </summary>
		/// <param name="controlToValidate">Control to validate.</param>
		/// <param name="provider">Error provider.</param>
		public static void ValidateEmptyString(Control controlToValidate, ErrorProvider provider)
		{
			if (controlToValidate == null)
				throw new ArgumentNullException("controlToValidate");

			if (provider == null)
				throw new ArgumentNullException("provider");

			if (String.IsNullOrEmpty(controlToValidate.Text))
			{
				if (String.IsNullOrEmpty(provider.GetError(controlToValidate)))
				{
					controlToValidate.Size = new System.Drawing.Size(controlToValidate.Size.Width - 10, controlToValidate.Size.Height);
					controlToValidate.Location = new System.Drawing.Point(controlToValidate.Location.X + 10, controlToValidate.Location.Y);

					provider.SetError(controlToValidate, Resources.ErrormessageRequired);
				}
			}
			else
				UndoValidation(controlToValidate, provider);
		}

		/// <summary>
		/// Validates <c>DataGridView</c> control with empty rows. Shifts icon to the left (if icon exists).
		/// </summary>
		/// <param name="dataGrid">Control to validate.</param>
		/// <param name="provider">Error provider.</param>
		public static void ValidateEmptyDataGridView(DataGridView dataGrid, ErrorProvider provider)
		{
			if (dataGrid == null)
				throw new ArgumentNullException("controlToValidate");

			if (provider == null)
				throw new ArgumentNullException("provider");

			// standard checking for datagrid with one new row (Rows.Count == 1)
			if (dataGrid.Rows.Count <= 1)
			{
				if (dataGrid.Rows.Count == 0 || (dataGrid.Rows.Count == 1 && dataGrid.Rows[0].IsNewRow))
				{
					if (string.IsNullOrEmpty(provider.GetError(dataGrid)))
					{
						provider.SetError(dataGrid, Resources.ErrormessageSelect);

						dataGrid.Location = new System.Drawing.Point(dataGrid.Location.X + 10, dataGrid.Location.Y);
						dataGrid.Size = new System.Drawing.Size(dataGrid.Size.Width - 10, dataGrid.Size.Height);
					}
				}
			}
			else
				UndoValidation(dataGrid, provider);
		}
	}
}
