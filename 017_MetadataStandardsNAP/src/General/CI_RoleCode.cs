/*
 * Holds one responsible-party role from a fixed list and turns it into text. An instance stores a
 * single Codes value in _code, which the Code property reads and replaces. Description passes that
 * value to the static GetDescription(Codes) on every read, so it always matches the current code.
 * The static members also work without an instance: GetName looks up a display name in
 * EnumResources, GetDescription(Codes) returns fixed English text, and the parameterless
 * GetDescription describes the codelist itself.
 */
using System;

namespace Metadata.Standards.NAP.General
{
  
    [Serializable]
    public class CI_RoleCode
    {
        #region Enumerations

        /// <summary>
        /// No explicit values are given, so each member is numbered by position from zero:
        /// resourceProvider is 0 and rightsHolder is 14. Inserting or reordering members changes
        /// which role a stored number stands for.
        /// </summary>
        public enum Codes
        {
            resourceProvider,
            custodian,
            owner,
            user,
            distributor,
            originator,
            pointOfContact,
            principalInvestigator,
            processor,
            publisher,
            author,
            collaborator,
            editor,
            mediator,
            rightsHolder
        }

        #endregion Enumerations

        #region Fields

        /// <summary>
        /// This is the only instance state, and every instance member reads or writes it.
        /// </summary>
        private Codes _code;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts at user rather than at resourceProvider, the member numbered 0, which
        /// default(Codes) would give.
        /// </summary>
        public CI_RoleCode() : this(Codes.user) { }

        public CI_RoleCode(Codes code)
        {
            _code = code;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter accepts any Codes value, including an integer cast outside the named members.
        /// Such a value makes both GetName and Description return an empty string.
        /// </summary>
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Returns the description of the current code
        /// </summary>
        public string Description
        {
            get { return GetDescription(_code); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Describes the codelist as a whole, not one code, so it takes no argument and gives the
        /// same text for every instance.
        /// </summary>
        public static string GetDescription()
        {
            return "A codelist Type that indicates the function performed by the responsible party";
        }

        /// <summary>
        /// Maps each of the fifteen members to its own EnumResources string. A new enum member
        /// needs a case here, or its name comes back empty.
        /// </summary>
        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.resourceProvider:
                    return EnumResources.ResourceString52;
                case Codes.custodian:
                    return EnumResources.ResourceString42;
                case Codes.owner:
                    return EnumResources.ResourceString47;
                case Codes.user:
                    return EnumResources.ResourceString54;
                case Codes.distributor:
                    return EnumResources.ResourceString43;
                case Codes.originator:
                    return EnumResources.ResourceString46;
                case Codes.pointOfContact:
                    return EnumResources.ResourceString48;
                case Codes.principalInvestigator:
                    return EnumResources.ResourceString49;
                case Codes.processor:
                    return EnumResources.ResourceString50;
                case Codes.publisher:
                    return EnumResources.ResourceString51;
                case Codes.author:
                    return EnumResources.ResourceString40;
                case Codes.collaborator:
                    return EnumResources.ResourceString41;
                case Codes.editor:
                    return EnumResources.ResourceString44;
                case Codes.mediator:
                    return EnumResources.ResourceString45;
                case Codes.rightsHolder:
                    return EnumResources.ResourceString53;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Unlike GetName, this method writes its text inline in English rather than reading it
        /// from EnumResources. A new member needs a case in both switches to get both a name and a
        /// description.
        /// </summary>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.resourceProvider:
                    return "party that supplies the resource";
                case Codes.custodian:
                    return "party that accepts accountability and responsibility for the resource and ensures appropriate care and maintenance of the resource";
                case Codes.owner:
                    return "party that owns the resource";
                case Codes.user:
                    return "party who uses the resource";
                case Codes.distributor:
                    return "party who distributes the resource";
                case Codes.originator:
                    return "party who created the resource";
                case Codes.pointOfContact:
                    return "party who can be contacted for acquiring knowledge about or acquisition of the resource";
                case Codes.principalInvestigator:
                    return "key party responsible for gathering information and conducting research";
                case Codes.processor:
                    return "party who has processed the data in a manner such that the resource has been modified";
                case Codes.publisher:
                    return "party who published the resource";
                case Codes.author:
                    return "party who authored the resource";
                case Codes.collaborator:
                    return "party who assists with the generation of the resource other than the principal investigator";
                case Codes.editor:
                    return "party who reviewed or modified the resource to improve the content";
                case Codes.mediator:
                    return "class of entity that mediates access to the resource and for whom the resource is intended or useful";
                case Codes.rightsHolder:
                    return "party owning or managing rights over the resource";
                default:
                    return string.Empty;
            }
        }

        #endregion Methods
    }
}
