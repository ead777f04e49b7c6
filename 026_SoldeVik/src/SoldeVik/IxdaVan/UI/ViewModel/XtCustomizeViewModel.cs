using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools;
using ViewXamlResources;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Startup;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtCustomizeViewModel : XtBaseVM, INotifyPropertyChanged, IXtButtonListOptionalVM
	{
		private string _filter = null;
		private ICommand _resetToolValuesToDefault;
		private XtButtonListOptionsVM _buttonListOptionsVM;

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="toolsCustomizers"></param>
		/// <param name="selectedCustomizer"></param>
		public XtCustomizeViewModel(IEnumerable<XtToolCustomizer> toolsCustomizers, XtToolCustomizer selectedCustomizer = null)
		{
			// load customizers settings
			foreach (var toolCustomizer in toolsCustomizers)
				toolCustomizer.Load();

			var nodes =
				(from toolCustomizer in
				toolsCustomizers.Where(c => !c.IsHidden)
				 select new XtToolNode(toolCustomizer)).ToList();

			XtToolNode selectedNode = nodes.FirstOrDefault(a => a.Customizer == selectedCustomizer);
			Tools = CollectionViewSource.GetDefaultView(nodes);

			// Componet Groups Captions, Tools Captions
			if (AreComponentGroupsCaptionsVisible)
			{
				Tools.GroupDescriptions.Add(new PropertyGroupDescription(string.Format("{0}.{1}", XtToolNode.PropertyNames.Customizer, XtToolCustomizer.PropertyNames.GroupName)));
				Tools.SortDescriptions.Add (new SortDescription (string.Format ("{0}.{1}", XtToolNode.PropertyNames.Customizer, XtToolCustomizer.PropertyNames.Group), ListSortDirection.Ascending));
			}

			Tools.SortDescriptions.Add (new SortDescription (string.Format ("{0}.{1}.{2}", XtToolNode.PropertyNames.Customizer, XtToolCustomizer.PropertyNames.Tool, XtBaseComponent.PropertyNames.DisplayName), ListSortDirection.Ascending));

			Tools.Filter = FilterTool;
			if (!Tools.MoveCurrentTo (selectedNode))
				Tools.MoveCurrentToFirst();

			_buttonListOptionsVM = new XtButtonListOptionsVM(this) { CanSendReport = false };
		}

		public bool IsFilterTextBoxVisible
		{
			get { return Tools.OfType<object>().Count() > 1; }
		}

		public bool AreComponentGroupsCaptionsVisible
		{
			get { return Tools.OfType<object>().Count() > 1; }
		}

		/// <summary>
		/// Gets or sets the tools tree view item. Auto property
		/// </summary>
		public ICollectionView Tools { get; set; }

		/// <summary>
		/// Gets or sets the filtering string
		/// </summary>
		public string FilterString
		{
			get { return _filter ?? string.Empty; }
			set
			{
				var val = value.Trim();

				_filter = val;
				Tools.Refresh();
				if (!Tools.IsEmpty && Tools.CurrentItem == null)
					Tools.MoveCurrentToFirst();
			}
		}

		public XtButtonListOptionsVM ButtonListOptionsVM
		{
			get { return _buttonListOptionsVM; }
		}

		public ICommand ResetToolValuesToDefaultCommand
		{
			get
			{
				return this._resetToolValuesToDefault ??
					(this._resetToolValuesToDefault = new RelayCommand(tool =>
					{
						global::IxdaVan.StatisticsRegistry.IncrementValue(GetType().Name, StatisticsPropertyType.Reset, 1);
						ResetToolValuesToDefault(tool as XtToolNode);
					}));
			}
		}

		/// <summary>
		/// Saves the changes
		/// </summary>
		public void Save()
		{
			foreach (var toolNode in Tools.SourceCollection.Cast<XtToolNode>())
				toolNode.Save();
		}

		/// <summary>
		/// Cancels the changes
		/// </summary>
		public void Cancel()
		{
			foreach (var toolNode in Tools.SourceCollection.Cast<XtToolNode>())
				toolNode.Cancel();
		}

		/// <summary>
		/// Filters the tool items. Used as Predicate in ICollectionview.Filter
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private bool FilterTool(object item)
		{
			var toolNode = item as XtToolNode;
			if (toolNode == null || toolNode.AreAllPropertiesHidden)
				return false;

			if (string.IsNullOrEmpty(_filter))
				return true;
			return toolNode.Match(_filter);
		}

		/// <summary>
		/// Resets the tool to the default values. Called by the property changed command mapped to the context menu item
		/// </summary>
		/// <param name="toolNode"></param>
		private void ResetToolValuesToDefault(XtToolNode toolNode)
		{
			if (toolNode == null)
				return;

			toolNode.ResetToDefault();
		}

		public string HelpName
		{
			get { return GetType().Name; }
		}

		public void ShowHelp()
		{
			var toolNode = Tools.CurrentItem as XtToolNode;
			var currentTool = toolNode != null
				? toolNode.Customizer.Tool as IXtComponent
				: null;

			int? helpContextId = null;
			if (currentTool != null && !string.IsNullOrEmpty(currentTool.Name))
			{
				try
				{
					helpContextId = global::IxdaVan.ErrorCodeMap.LookupErrorCode(currentTool.Name);
				}
				catch (Exception)
				{}
			}

			if (!helpContextId.HasValue)
				helpContextId = global::IxdaVan.ErrorCodeMap.LookupErrorCode(GetType().Name);

			global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, helpContextId.Value);
		}

		#region -------------------- XtBaseVM implementation -------------------------------------

		#region IXtCorePythonButtonVM members

		/// <summary>
		/// Gets a flag indicating if the script parameters can be saved (not available)
		/// </summary>
		public bool CanSave { get { return false; } }

		/// <summary>
		/// Gets a flag indicating if the tool can be run as a script (not available)
		/// </summary>
		public bool CanRunAsScript { get { return false; } }

		/// <summary>
		/// Gets a flag indicating if a screenshot can be taken
		/// </summary>
		public bool CanScreenshot { get { return true; } }

		/// <summary>
		/// Gets the flag indicating the capability of saving the UI settings
		/// </summary>
		public bool IsCustomizable { get { return false; } }

		public bool IsEnabledScreenshot { get { return true; } }

		public bool IsEnabledSave { get { return false; } }

		#endregion

		#region IXtCoreToolVideoVM members

		/// <summary>
		/// Gets the video id of the with changes mapped command
		/// </summary>
		public string VideoId
		{
			get { return GetType().Name; }
		}

		public string VideoLink
		{
			get { return ToolVideoLinks.VideoLinkText50; }
		}

		#endregion

		/// <summary>
		/// Gets the save command mapped in the button
		/// </summary>
		public ICommand SaveCommand
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the parameters of the save and run in Python Adapter command mapped in the button
		/// </summary>
		public XtToolParametersEventArgs PythonScriptParameters
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the parameters of the reporting component command mapped in the button
		/// </summary>
		public XtComponentEventArgs ReportParameters
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the tool parameters which allow showing the user statistics
		/// </summary>
		public XtComponentEventArgs CustomTool
		{
			get
			{
				return null;
			}
		}

		#endregion
	}
}
