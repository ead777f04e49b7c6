/*
 * Sets up a split-by-attributes wizard with four pages: input source, output type, field selection
 * and template. Every run asks for confirmation. The message is one of four, picked by whether the
 * data-options config is enabled and whether the output is feature classes or feature layers.
 * GetOutputPaths turns each output dataset into one path. Datasets ending in a given suffix
 * resolve to an existing path. The rest are searched as directories for a file named by a keyed
 * parameter plus a pattern.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.UI.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtSplitLayerByAttributesVM : XtBaseToolVM
	{
		public XtSplitLayerByAttributesVM(IXtTool tool, IXtDocument document, IXtTocItem table = null) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925), false, table));

			_outputPage = new XtSplitLayerByAttributesOutputPageVM(tool, this, StringLookup.Decrypt("", 58236));
			_pageVMList.Add(_outputPage);

			_pageVMList.Add(new XtFieldsPageVM(tool, this, StringLookup.Decrypt("", 58435), true));

			_pageVMList.Add(new XtSplitLayerByAttributesTemplatePageVM(tool, this));

			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);

		}
		protected override ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
		{
			var needConfirmation = XtSingleton<Config.XtDataOptions>.Instance.Enabled;
			// The cast assumes the parameter under the output page's key holds a
			// SplitByAttributesOutputType.
			var outputType = ((XtEnumValueParameter<SplitByAttributesOutputType>)parameters[StringLookup.Decrypt("", 58236)]).Value;

			// There is no base call, so a confirmation is always returned. For example, with the
			// config enabled and FeatureLayers chosen, the AddOutputs_FeatureLayers message is
			// shown.
			return new ConfirmationParameters()
			{
				Caption = Title,
				Question = needConfirmation ?
							(outputType == SplitByAttributesOutputType.FeatureClasses ? Resources.XtSplitLayerByAttributes_Confirmation_AddOutputs_FeatureClasses :
									Resources.XtSplitLayerByAttributes_Confirmation_AddOutputs_FeatureLayers) :
							(outputType == SplitByAttributesOutputType.FeatureClasses ? Resources.XtSplitLayerByAttributes_Confirmation_DontAddOutputs_FeatureClasses :
									Resources.XtSplitLayerByAttributes_Confirmation_DontAddOutputs_FeatureLayers),
				AffirmativeButtonText = Core.Properties.Resources.Ok,
				NegativeButtonText = Core.Properties.Resources.Cancel,
				ContinueOnAffirmativeButtonClick = true
			};
		}
		public override string[] GetOutputPaths()
		{
			var outputPaths = GetOutputDatasets();
			var paths = new List<string>();
			for (int i = 0; i < outputPaths.Length; i++)
			{
				var path = outputPaths[i];

				// A case-insensitive suffix test sorts each dataset into one of two branches.
				if (!path.EndsWith(StringLookup.Decrypt("", 62515), StringComparison.OrdinalIgnoreCase))
				{
					var name = Parameters.Where(p => p.Name == StringLookup.Decrypt("", 61000)).FirstOrDefault().ValueAsText;
					// Only the first file found is kept; if none matches, null is added, so the
					// array stays index-aligned with the datasets.
					paths.Add(Directory.GetFiles(path, name + StringLookup.Decrypt("", 57658)).FirstOrDefault());
				}
				else
					paths.Add(PathUtilities.GetExistingPath(path));
			}

			return paths.ToArray();
		}
		private XtSplitLayerByAttributesOutputPageVM _outputPage;
	}
}
