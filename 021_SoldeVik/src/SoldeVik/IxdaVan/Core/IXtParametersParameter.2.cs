/*
 * Maps struct keys to chosen strings and to descriptions, lists the available keys, and holds
 * reserved field names.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
	public interface IXtParametersParameter<TParam> : IXtParameter where TParam : struct {
		IDictionary<TParam, string> SelectedParameters { get; set; }
		IEnumerable<TParam> AvailableKeys { get; }
		IDictionary<TParam, XtParameterDescription> Descriptions { get; set; }
		IEnumerable<string> ReservedFieldNames { get; set; }
	}
}
