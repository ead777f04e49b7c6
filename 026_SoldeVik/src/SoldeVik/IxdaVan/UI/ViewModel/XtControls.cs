/*
 * View models for a tool's parameter UI. A boolean control writes its value into the parameter,
 * passes the whole parameter set back to the tool, raises change events and then revalidates. Two
 * tool view models add their pages in a fixed order, select the first page and push the initial
 * parameters to the tool. A collection view groups property nodes by their first parent display
 * name, attaches the customizer whose DisplayName matches, and lists groups whose IsSpecialized is
 * false first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Binds one boolean parameter and reacts only to changes of that parameter's Enabled or
    /// ValueAsText.
    /// </summary>
    public sealed class XtBooleanControlVM : XtBaseControlVM
    {
        private IXtBooleanParameter _booleanParameter;

        public XtBooleanControlVM(IXtTool tool, XtBaseToolVM toolVM, IXtBooleanParameter booleanParameter)
            : base(tool, toolVM)
        {
            if (booleanParameter is null) throw new ArgumentNullException(nameof(booleanParameter));
            _booleanParameter = booleanParameter;
        }

        public string Tooltip => _booleanParameter.Tooltip;
        public string Description => _booleanParameter.Description;
        public bool Enabled { get => _booleanParameter.Enabled; set => _booleanParameter.Enabled = value; }
        public string Label => _booleanParameter.DisplayName;

        public bool Value
        {
            get => _booleanParameter.Value;
            set
            {
                // An unchanged value returns early, so no events, tool update or validation run.
                if (value == _booleanParameter.Value)
                    return;

                OnPropertyChanging(nameof(Value));
                _booleanParameter.Value = value;
                // The tool gets the full parameter set after the write and before PropertyChanged,
                // so dependent parameters are current when bindings refresh.
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(nameof(Value));
                ValidateValue();
            }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // Notifications arrive for every parameter of the tool, so any parameter other than
            // this control's own is ignored.
            if (!ReferenceEquals(parameter, _booleanParameter))
                return;

            if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
            {
                // An empty property name tells bindings that every property changed, which
                // refreshes Enabled, Value and the labels together.
                OnPropertyChanged(string.Empty);
                ValidateValue();
            }
            else if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
            {
                OnPropertyChanged(string.Empty);
                ValidateValue();
            }
        }

        private void ValidateValue()
        {
            // A disabled parameter gets a null result, which clears the Value messages. The cast
            // requires the parameter to be an XtBooleanValueParameter and throws
            // InvalidCastException otherwise.
            var validationResult = Enabled ? _tool.ValidateParameter(_booleanParameter, _toolVM.Parameters,
                null, false, ((XtBooleanValueParameter)_booleanParameter).ForceValidate) : null;
            SetMessages(nameof(Value), validationResult, true);
        }
    }

    public sealed class XtEraseFeaturesVM : XtBaseToolVM
    {
        public XtEraseFeaturesVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            // The erase and identity selectors each list the other's parameter name in
            // ParameterNamesToTrack.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtEraseFeaturesBase.EraseFeaturesParamName,
                withAllPoints: false, isCompactMode: null)
            { ParameterNamesToTrack = new string[] { XtEraseFeaturesBase.IdentityFeaturesParamName } });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtEraseFeatures.ErasedFeaturesType));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtEraseFeaturesBase.IdentityFeaturesParamName,
                withAllPoints: false, isCompactMode: null)
            { ParameterNamesToTrack = new string[] { XtEraseFeaturesBase.EraseFeaturesParamName } });
            _pageVMList.Add(new XtDistancePageVM(tool, this, XtEraseFeatures.ClusterTolerancePtParamName) { ShowLabel = false });
            // The first page added, the erase features selector, becomes current.
            CurrentPage = _pageVMList.FirstOrDefault();
            // Runs once all pages exist, so the tool starts from the parameter set they expose.
            tool.UpdateParameters(Parameters);
        }
    }

    public class XtConvexHullVM : XtBaseToolVM
    {
        public XtConvexHullVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtConvexHullBase.InputPolygonParameterName));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtConvexHullBase.Point2ExcludeParamName));
            _pageVMList.Add(new XtFieldsPageVM(tool, this, XtConvexHullBase.OneHullPerChoosenFieldValuesParamName, true));
            _pageVMList.Add(new XtDistancePageVM(tool, this, XtConvexHullBase.Point2ExcludeDistanceParamName) { ShowLabel = false });
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }

        protected override void    OnParameterPropertyChanged (IXtParameter parameter, string parameterPropertyName)
        {
            // When the input polygon's ValueAsText changes, its layer fields are copied into the
            // one-hull-per-field parameter, so the field choices follow the chosen layer. Both
            // casts require those concrete types.
            if (parameter.Name == XtConvexHullBase.InputPolygonParameterName)
                if (ReflectionUtils.GetPropertyName (() => parameter.ValueAsText) == parameterPropertyName)
    			((IXtFieldsBasedParameter)this.Parameters [XtConvexHullBase.OneHullPerChoosenFieldValuesParamName]).Fields = ((XtFeatureLayerParameter)parameter).Fields;
            
            // The base handler still runs for every change, including the one handled above.
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);
        }
    }

    public sealed partial class XtPropertyNodesGroup : CollectionViewGroup
    {
        public XtPropertyNodesGroup(IEnumerable<XtPropertyNode> nodes, XtPropertyCustomizer customizer = null)
            :this(customizer)
        {
            // Nodes are added in the order given, after the customizer constructor has run.
            foreach (var node in nodes)
                this.ProtectedItems.Add(node);
        }

        public string Description { get; private set; }
        public bool IsGeneral { get; private set; }

        public bool IsSpecialized => !IsGeneral;
        /// <summary>
        /// True marks each group as holding nodes directly, with no subgroups.
        /// </summary>
        public override bool IsBottomLevel => true;
    }

    /// <summary>
    /// Controls how to show parameters in hierarchy props.
    /// </summary>
    public sealed class XtPropertiesCollectionView : ListCollectionView
    {
        private IEnumerable<XtPropertyCustomizer> _propertyCustomizers;

        public XtPropertiesCollectionView(IEnumerable<XtPropertyNode> propertyNodes,
            IEnumerable<XtPropertyCustomizer> propertyCustomizers)
            : base(propertyNodes.ToList())
        {
            _propertyCustomizers = propertyCustomizers;
        }

        public override ReadOnlyObservableCollection<object> Groups
        {
            get
            {
                // Each read builds a new collection from the view's current items. OrderBy is
                // stable, so groups keep their first-seen order within each IsSpecialized value.
                return new ReadOnlyObservableCollection<object>(
                    new ObservableCollection<object>(
                        GetGroupsEnum(this.Cast<XtPropertyNode>(), _propertyCustomizers).OrderBy(g => g.IsSpecialized)));
            }
        }

        private static IEnumerable<XtPropertyNodesGroup> GetGroupsEnum(IEnumerable<XtPropertyNode> items,
            IEnumerable<XtPropertyCustomizer> propertyCustomizers)
        {
            // The key is a node's first parent display name, or null when the list is null or
            // empty. For example, nodes with parents [A, B], [A] and none form group A with two
            // nodes and a null-key group with one node. A null or empty key gets no customizer,
            // and an unmatched name gets null from FirstOrDefault.
            return items.GroupBy(node => node.ParentDisplayNames?.Any() == true ? node.ParentDisplayNames.First() : null)
                        .Select(group => new XtPropertyNodesGroup (
                            group,
                            string.IsNullOrEmpty(group.Key) ? null : propertyCustomizers.FirstOrDefault(c => c.DisplayName == group.Key)));
        }
    }
}
