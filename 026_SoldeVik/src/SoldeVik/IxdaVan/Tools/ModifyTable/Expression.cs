/*
 * Holds one computed-value definition: expression text, an optional code block and its script
 * type. FieldMetaInfo writes these into a field's model name and reads them back.
 */
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    public class Expression
    {
        #region Private Fields

        private string _exprText;
        private string _codeBlock;
        private ScriptType _scriptType;

        #endregion

        #region Public Properties

        public string Text
        {
            get => _exprText;
            set => _exprText = value;
        }

        public string CodeBlock
        {
            get => _codeBlock;
            set => _codeBlock = value;
        }

        public ScriptType ScriptType
        {
            get => _scriptType;
            set => _scriptType = value;
        }

        #endregion
    }
    }
