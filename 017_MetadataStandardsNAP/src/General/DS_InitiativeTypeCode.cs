namespace Metadata.Standards.NAP.General
{
    /// <summary>
    /// Category of the initiative
    /// </summary>
    [System.Serializable()]
    public class DS_InitiativeTypeCode 
    {
        #region Codes enum

        /// <summary>
        /// Category of the initiative
        /// </summary>
        /// <unitId>KP00557</unitId>
        public enum Codes
        { 
            /// <summary>
            /// Activity composed of a number of initiatives that were developed independently of each other,
            /// but whose results fit within an overall framework.
            /// </summary>
            campaign = 0,

            /// <summary>
            /// Assemblage of data composed of a number of initiatives that were developed independently of each other,
            /// potentially using different methodologies.
            /// </summary>
            collection,

            /// <summary>
            /// Coordinated activity undertaken to achieve given objectives.
            /// </summary>
            exercise,

            /// <summary>
            /// Trial undertaken to investigate a hypothesis.
            /// </summary>
            experiment,

            /// <summary>
            /// Study undertaken to systematically inquire into data characteristics.
            /// </summary>
            investigation,

            /// <summary>
            /// Nature and extent of specified, usually finite, tasks to be performed or problems to be solved.
            /// </summary>
            mission,

            /// <summary>
            /// Device that measures, monitors, records, or transmits phenomena or physical characteristics of target objects.
            /// </summary>
            sensor,

            /// <summary>
            /// Coordinated mission conducted by designated military, paramilitary, police, and/or civilian forces to achieve
            /// the desired objective(s).
            /// </summary>
            operation,

            /// <summary>
            /// Observations gathered from an identified platform that supports one or more sensors.
            /// </summary>
            platform,

            /// <summary>
            /// Methodology or course of action used to attain a goal which produced a data set.
            /// </summary>
            process,

            /// <summary>
            /// Set of planned, ongoing activities that may be characterized as a major function and/or
            /// whose support is derived from multiple agencies or sources.
            /// </summary>
            program,

            /// <summary>
            /// Systematic long-term, ordered series of tasks with complex interactions normally carried out by several
            /// persons under unified control and in coherent association.
            /// </summary>
            project,

            /// <summary>
            /// Methodical and ongoing examination or investigation of a subject.
            /// </summary>
            study,

            /// <summary>
            /// Action/actions performed.
            /// </summary>
            task,

            /// <summary>
            /// Set of data gathered independently for use in a process.
            /// </summary>
            trial
        };

        #endregion

        #region Private fields, Accessors

        private Codes _code;
        /// <summary>
        /// <see cref="DS_InitiativeTypeCode.Codes"/>
        /// </summary>
        public Codes Code { get { return _code; } set { _code = value; } }
        /// <summary>
        /// Metadata defining text.
        /// </summary>
        public string Description { get { return GetDescription(_code); } }
        #endregion

        public static string GetDescription()
        {
            return @"
associationType is no longer applicable and has moved to the DS_Association
";
        }
        #region GetName, GetDescription

        /// <summary>
        /// Metadata defining text string.
        /// </summary>
        /// <param name="code"><see cref="Codes"/> of the value to return.</param>
        /// <returns>
        /// Name of the enumeration value.
        /// </returns>
        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.campaign:
                    return EnumResources.ResourceString70;
                case Codes.collection:
                    return EnumResources.ResourceString71;
                case Codes.exercise:
                    return EnumResources.ResourceString72;
                case Codes.experiment:
                    return EnumResources.ResourceString73;
                case Codes.investigation:
                    return EnumResources.ResourceString74;
                case Codes.mission:
                    return EnumResources.ResourceString75;
                case Codes.sensor:
                    return EnumResources.ResourceString81;
                case Codes.operation:
                    return EnumResources.ResourceString76;
                case Codes.platform:
                    return EnumResources.ResourceString77;
                case Codes.process:
                    return EnumResources.ResourceString78;
                case Codes.program:
                    return EnumResources.ResourceString79;
                case Codes.project:
                    return EnumResources.ResourceString80;
                case Codes.study:
                    return EnumResources.ResourceString82;
                case Codes.task:
                    return EnumResources.ResourceString83;
                case Codes.trial:
                    return EnumResources.ResourceString84;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Metadata defining text.
        /// </summary>
        /// <param name="code"><see cref="Codes"/> of the value to return.</param>
        /// <returns>Description of the enumeration value.</returns>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.campaign:
                    return @"Activity composed of a number of initiatives that were developed independently of
each other, but whose results fit within an overall frameworks.
";
                case Codes.collection:
                    return @"Assemblage of data composed of a number of initiatives that were developed independently
of each other, potentially using different methodologies.
";
                case Codes.exercise:
                    return @"Coordinated activity undertaken to achieve given objectives.";
                case Codes.experiment:
                    return @"Trial undertaken to investigate a hypothesis.";
                case Codes.investigation:
                    return @"Study undertaken to systematically inquire into data characteristics.";
                case Codes.mission:
                    return @"Nature and extent of specified, usually finite, tasks to be performed or problems
to be solved.
";
                case Codes.sensor:
                    return @"Device that measures, monitors, records, or transmits phenomena or physical characteristics of target objects.";
                case Codes.operation:
                    return @"Coordinated mission conducted by designated military, paramilitary, police, and/or
civilian forces to achieve the desired objective(s).
";
                case Codes.platform:
                    return @"Observations gathered from an identified platform that supports one or more sensors.";
                case Codes.process:
                    return @"Methodology or course of action used to attain a goal which produced a data set.";
                case Codes.program:
                    return @"Set of planned, ongoing activities that may be characterized as a major function
and/or whose support is derived from multiple agencies or sources.
";
                case Codes.project:
                    return @"Systematic long-term, ordered series of tasks with complex interactions normally
carried out by several persons under unified control and in coherent association.
";
                case Codes.study:
                    return @"Methodical and ongoing examination or investigation of a subject.";
                case Codes.task:
                    return @"Action/actions performed.";
                case Codes.trial:
                    return @"Set of data gathered independently for use in a process.";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
