/*
 * Builds a fresh node from either a property or an existing node, choosing the node class by the
 * property's type: DefinitionQuery yields a DefinitionQueryNode and every other type a plain
 * DocumentInfoNode. Both overloads wrap a new DocumentProperty built from the source and pass the
 * optional change handler to both the property and the node.
 */
using System;
using System.ComponentModel;
using BriteTra.MxdInfo;

namespace IxdaVan
{
    internal static class NodeFactory
    {
        public static DocumentInfoNode CreateNode(DocumentProperty documentProperty, PropertyChangedEventHandler propertyChanged = null)
        {
            if (documentProperty == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 59322));

            switch (documentProperty.PropertyType)
            {
                case MxdInfoPropertyType.DefinitionQuery:
                {
                    return new DefinitionQueryNode(new DocumentProperty(documentProperty, propertyChanged), propertyChanged);
                }

                default:
                {
                    return new DocumentInfoNode(new DocumentProperty(documentProperty, propertyChanged), propertyChanged);
                }
            }
        }

        /// <summary>
        /// Copying a DefinitionQuery node also carries over its Layer; the cast requires that any
        /// node whose property type is DefinitionQuery is a DefinitionQueryNode, and otherwise
        /// throws InvalidCastException.
        /// </summary>
        public static DocumentInfoNode CreateNode(DocumentInfoNode documentInfoNode,
            PropertyChangedEventHandler propertyChanged = null)
        {
            if (documentInfoNode == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 58586));

            switch (documentInfoNode.Value.PropertyType)
            {
                case MxdInfoPropertyType.DefinitionQuery:
                {
                    return new DefinitionQueryNode(new DocumentProperty(documentInfoNode.Value, propertyChanged), propertyChanged)
                    {
                        Layer =
                            ((DefinitionQueryNode) documentInfoNode).Layer
                    };
                }

                default:
                {
                    return new DocumentInfoNode(new DocumentProperty(documentInfoNode.Value, propertyChanged), propertyChanged);
                }
            }
        }
    }
}
