/*
 * Lists index labelling styles with explicit values 1 to 3.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum IndexStyle
    {
        [DescriptionLocalizable(typeof(Resource), "IndexStyle_NumberStartingWithZero")]
        NumberStartingWithZero = 1,
        [DescriptionLocalizable(typeof(Resource), "IndexStyle_CapitalLetter")]
        CapitalLetter = 2,
        /// <summary>
        /// NumberStartingWithOne is 3 and not next to NumberStartingWithZero, so numeric order does
        /// not group the two number styles.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "IndexStyle_NumberStartingWithOne")]
        NumberStartingWithOne = 3
    }
}
