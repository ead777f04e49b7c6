using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.View
{
     /// <summary>
    /// Provides suggestions for auto-completion
    /// </summary>
	public interface IAutoCompleteSuggestionProvider
	{
        /// <summary>
        /// Gets a list of strings which auto-completion should be based on.
        /// </summary>
        /// <param name="input">Text from which autocompletion should be based on.</param>
        /// <param name="maxCount">Maximum number of suggestions. Implementations should not return more suggestions.</param>
	    IEnumerable<string> GetSuggestions(string input, int maxCount);
	}
}
