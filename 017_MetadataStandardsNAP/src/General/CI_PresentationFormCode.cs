/*
 * Holds one presentation-form code from a fixed set of twenty digital and hardcopy kinds, and maps
 * codes to text. An instance keeps a single settable code, which defaults to documentDigital. The
 * static GetName looks up display text from EnumResources. GetDescription builds a fixed key from
 * the type name and the member name. The Description property goes through the key-building
 * overload, not GetName, and both lookups return an empty string for values not declared in the
 * enum.
 */
using System;

namespace Metadata.Standards.NAP.General
{
	/// <summary>
	/// The runtime serializer can persist instances, and the only state it writes is the _code
	/// field.
	/// </summary>
	[Serializable]
	public class CI_PresentationFormCode
	{
        /// <summary>
        /// Members have no explicit values, so they number from 0 in declaration order, with
        /// documentDigital as 0 and diagramHardcopy as 19. Reordering them changes the numbers
        /// stored for existing data.
        /// </summary>
        public enum Codes { documentDigital, documentHardcopy, imageDigital, imageHardcopy, mapDigital, mapHardcopy,
            modelDigital, modelHardcopy, profileDigital, profileHardcopy, tableDigital, tableHardcopy,
            videoDigital, videoHardcopy, audioDigital, audioHardcopy, multimediaDigital, multimediaHardcopy,
            diagramDigital, diagramHardcopy }

        private Codes _code;

        /// <summary>
        /// Chains to the code constructor with documentDigital, which is also the enum's zero
        /// value.
        /// </summary>
        public CI_PresentationFormCode() : this(Codes.documentDigital) { }

        public CI_PresentationFormCode(Codes code)
        {
            _code = code;
        }

        /// <summary>
        /// The setter has no range check, so a cast integer such as (Codes)25 is stored as is, and
        /// both lookups later give an empty string for it.
        /// </summary>
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Gives the key rather than resource text. For example, Codes.mapDigital yields
        /// "CI_PresentationFormCode_mapDigital".
        /// </summary>
        public string Description => GetDescription(_code);

        /// <summary>
        /// Returns only the type-level key, which is the prefix the per-code overload puts in front
        /// of each member name.
        /// </summary>
        public static string GetDescription()
        {
            return "CI_PresentationFormCode";
        }

        /// <summary>
        /// Each code reads its own EnumResources property, and the resource numbers do not follow
        /// enum order. A new code therefore needs its own case here and in GetDescription.
        /// </summary>
        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.documentDigital: return EnumResources.ResourceString29;
                case Codes.documentHardcopy: return EnumResources.ResourceString32;
                case Codes.imageDigital: return EnumResources.ResourceString22;
                case Codes.imageHardcopy: return EnumResources.ResourceString33;
                case Codes.mapDigital: return EnumResources.ResourceString23;
                case Codes.mapHardcopy: return EnumResources.ResourceString34;
                case Codes.modelDigital: return EnumResources.ResourceString24;
                case Codes.modelHardcopy: return EnumResources.ResourceString35;
                case Codes.profileDigital: return EnumResources.ResourceString26;
                case Codes.profileHardcopy: return EnumResources.ResourceString39;
                case Codes.tableDigital: return EnumResources.ResourceString27;
                case Codes.tableHardcopy: return EnumResources.ResourceString37;
                case Codes.videoDigital: return EnumResources.ResourceString28;
                case Codes.videoHardcopy: return EnumResources.ResourceString38;
                case Codes.audioDigital: return EnumResources.ResourceString20;
                case Codes.audioHardcopy: return EnumResources.ResourceString30;
                case Codes.multimediaDigital: return EnumResources.ResourceString25;
                case Codes.multimediaHardcopy: return EnumResources.ResourceString36;
                case Codes.diagramDigital: return EnumResources.ResourceString21;
                case Codes.diagramHardcopy: return EnumResources.ResourceString31;
                // Reached only for values outside the declared members, such as (Codes)20.
                default: return string.Empty;
            }
        }

        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.documentDigital: return "CI_PresentationFormCode_documentDigital";
                case Codes.documentHardcopy: return "CI_PresentationFormCode_documentHardcopy";
                case Codes.imageDigital: return "CI_PresentationFormCode_imageDigital";
                case Codes.imageHardcopy: return "CI_PresentationFormCode_imageHardcopy";
                case Codes.mapDigital: return "CI_PresentationFormCode_mapDigital";
                case Codes.mapHardcopy: return "CI_PresentationFormCode_mapHardcopy";
                case Codes.modelDigital: return "CI_PresentationFormCode_modelDigital";
                case Codes.modelHardcopy: return "CI_PresentationFormCode_modelHardcopy";
                case Codes.profileDigital: return "CI_PresentationFormCode_profileDigital";
                case Codes.profileHardcopy: return "CI_PresentationFormCode_profileHardcopy";
                case Codes.tableDigital: return "CI_PresentationFormCode_tableDigital";
                case Codes.tableHardcopy: return "CI_PresentationFormCode_tableHardcopy";
                case Codes.videoDigital: return "CI_PresentationFormCode_videoDigital";
                case Codes.videoHardcopy: return "CI_PresentationFormCode_videoHardcopy";
                case Codes.audioDigital: return "CI_PresentationFormCode_audioDigital";
                case Codes.audioHardcopy: return "CI_PresentationFormCode_audioHardcopy";
                case Codes.multimediaDigital: return "CI_PresentationFormCode_multimediaDigital";
                case Codes.multimediaHardcopy: return "CI_PresentationFormCode_multimediaHardcopy";
                case Codes.diagramDigital: return "CI_PresentationFormCode_diagramDigital";
                case Codes.diagramHardcopy: return "CI_PresentationFormCode_diagramHardcopy";
                // Undeclared values get an empty key, matching the fallback in GetName.
                default: return string.Empty;
            }
        }
	}
}
