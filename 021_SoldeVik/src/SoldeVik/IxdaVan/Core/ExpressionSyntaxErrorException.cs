using System;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Exception representing a syntax error in an expression.
    /// </summary>
    public class ExpressionSyntaxErrorException : Exception
    {
        /// <summary>
        /// Position of the error.
        /// </summary>
        private readonly int _position;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoldeVik.IxdaVan.Core.ExpressionSyntaxErrorException"/> class.
        /// </summary>
        /// <param name="position">The position of the syntax error.</param>
        public ExpressionSyntaxErrorException(int position)
            : base(Properties.Resources.Expression_SyntaxError)
        {
            _position = position;
        }

        /// <summary>
        /// Gets the position of the syntax error.
        /// </summary>
        /// <value>The position of the syntax error.</value>
        public int Position
        {
            get { return _position; }
        }
    }
}
