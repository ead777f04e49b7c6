/*
 * Base parameter contract. It covers names, description, tooltip and label, a settable text value
 * and its display form, direction and type, enabled and empty state, and a
 * SoldeVikGPParameterBase. Parameters are linked through AddDependency, and the links read back as
 * HostParameters and Dependencies. Reset and Clone round it out.
 */
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtParameter {
        string DataSourceFullPath { get; }
        string Name { get; }
        string DisplayName { get; }
        string Description { get; }
        string Tooltip { get; }
        string Label { get; }

        string ValueAsText { get; set; }
        string DisplayValue { get; }
        XtParameterDirection Direction { get; }
        XtParameterType ParamType { get; }
        bool Enabled { get; set; }

        SoldeVikGPParameterBase GpParameter { get; }
        bool IsEmpty { get; }

        bool ShouldBeInitialized { get; set; }

        /// <summary>
        /// onlyAsHost is optional and is false unless the caller passes it.
        /// </summary>
        void AddDependency(IXtParameter anotherParameter, bool onlyAsHost=false);
        IEnumerable<IXtParameter> HostParameters { get; }
        IEnumerable<IXtParameter> Dependencies { get; }
        
        void ForcePropertyChanged(string propertyName);

        void Reset();

        IXtParameter Clone();
    }
}
