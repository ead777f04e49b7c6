using System;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    /// <summary>
    ///   Holds a definition query and the layer name it applies to
    /// </summary>
    public class DefinitionQueryItem : IEquatable<DefinitionQueryItem>
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="DefinitionQueryItem" /> class.
        /// </summary>
        private DefinitionQueryItem()
        {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="DefinitionQueryItem" /> class.
        /// </summary>
        /// <param name="name"> Name of the item. </param>
        /// <param name="expression"> Definition query expression. </param>
        public DefinitionQueryItem(string name, string expression)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (expression == null) throw new ArgumentNullException("expression");

            Name = name;
            Expression = expression;
        }

        /// <summary>
        ///   Gets a value describing the empty state of a DefinitionQueryItem.
        /// </summary>
        /// <value> The empty. </value>
        public static readonly DefinitionQueryItem Empty = new DefinitionQueryItem
                                                              {
                                                                  Name = Resources.ResourceText62,
                                                                  Expression = string.Empty
                                                              };

        /// <summary>
        ///   Gets the name of the item.
        /// </summary>
        /// <value> The name of the layer. </value>
        public string Name { get; private set; }

        /// <summary>
        ///   Gets the definition query expression.
        /// </summary>
        /// <value> The expression. </value>
        public string Expression { get; private set; }

        /// <summary>
        ///   Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns> A <see cref="System.String" /> that represents this instance. </returns>
        public override string ToString()
        {
            return Name + " : " + Expression;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DefinitionQueryItem);
        }

        /// <summary>
        ///   Determines whether the specified <see cref="DefinitionQueryItem" />, is equal to this instance.
        /// </summary>
        /// <param name="other"> The <see cref="DefinitionQueryItem" /> to compare with this instance. </param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="DefinitionQueryItem" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(DefinitionQueryItem other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (string.Equals(Name, other.Name, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(Expression, other.Expression, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name)
                   ^ (Expression == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Expression));
        }
    }
}
