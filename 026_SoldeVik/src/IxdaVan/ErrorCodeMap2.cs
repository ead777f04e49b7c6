/*
 * Maps command names to numeric codes through one static dictionary and returns 0 when a name is
 * empty or unknown. The keys come from StringLookup.Decrypt calls made once, when the class is
 * first used, so the table is fixed before GetErrorCode can run, even though the field is declared
 * after the method. No entry in the table holds 0, so a 0 result can only mean the name was empty
 * or not found, and both of those cases write an Info log line. Several names share one code, and
 * one entry maps to -2, so callers cannot treat every negative result as a failure.
 */
using System.Collections.Generic;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    /// <summary>
    /// Static and stateless apart from the read-only lookup table, so concurrent calls only read
    /// the dictionary and never change it.
    /// </summary>
    internal static class ErrorCodeMap2
    {
        /// <summary>
        /// Returns the authorization code for the supplied command if present, otherwise logs it and returns 0.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static int GetErrorCode(string command)
        {

            // Filled by TryGetValue; its value is only returned when the lookup succeeds, so its
            // default after a miss never leaks out.
            int code;
            // This guard must come before the lookup, because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key; an empty string would not throw but is handled
            // the same way here.
            if (string.IsNullOrEmpty(command))
            {
                // String interpolation renders a null command as nothing, so both null and empty
                // input log as empty brackets.
                Logger.Info($"Called GetAuthorizationCode from CGeometry to authorizetion command [{command}]");
                // Zero is the shared "no code" result for empty input and for unknown names, so
                // callers cannot tell these two cases apart from the return value alone.
                return 0;
            }

            // The dictionary uses the default string comparer, so the match is exact and
            // case-sensitive; a name that differs only in letter case or in surrounding spaces
            // misses and falls through to the 0 result.
            if (!commandCodes.TryGetValue(command, out code))
            {
                // Unknown names are logged at Info level rather than thrown, so a missing table
                // entry shows up only in the log and never stops the caller.
                Logger.Info($"GetAuthorizationCode for obtect {command}=27 this code hasn't been assigned a number in CommandAuthorization file");
                // Same sentinel as the empty-input path; since no table value is 0, returning 0
                // here cannot be confused with a real code.
                return 0;
            }

            // Returns the stored value exactly as it is, which may be a shared code used by
            // several names or the single negative value -2.
            return code;
        }

        //Mapping between command short name in the configxml and the authorization code.
        private static Dictionary<string, int> commandCodes = new Dictionary<string, int>
        {
            {StringLookup.Decrypt("", 59847), 10100},
            {StringLookup.Decrypt("", 61550), 10200},
            {StringLookup.Decrypt("", 58620), 343},
            {StringLookup.Decrypt("", 61561), 16002},
            {StringLookup.Decrypt("", 58661), 10000},
            {StringLookup.Decrypt("", 61793), 342},
            {StringLookup.Decrypt("", 61578), 12400},
            {StringLookup.Decrypt("", 59475), 12400},
            {StringLookup.Decrypt("", 62329), 11600},
            {StringLookup.Decrypt("", 61700), 16667},
            {StringLookup.Decrypt("", 60331), 15400},
            {StringLookup.Decrypt("", 60615), 15400},
            {StringLookup.Decrypt("", 59414), 15400},
            {StringLookup.Decrypt("", 63544), 11700},
            {StringLookup.Decrypt("", 63478), 350},
            {StringLookup.Decrypt("", 58749), 16644},
            {StringLookup.Decrypt("", 63093), 16668},
            {StringLookup.Decrypt("", 62184), 16656},
            {StringLookup.Decrypt("", 63620), 16669},
            {StringLookup.Decrypt("", 58064), 16664},
            {StringLookup.Decrypt("", 61029), 13600},
            {StringLookup.Decrypt("", 62984), 16670},
            {StringLookup.Decrypt("", 61864), 16671},
            {StringLookup.Decrypt("", 63424), 9700},
            {StringLookup.Decrypt("", 59533), 16632},
            {StringLookup.Decrypt("", 61837), 16643},
            {StringLookup.Decrypt("", 58643), 16652},
            {StringLookup.Decrypt("", 57882), 16696},
            {StringLookup.Decrypt("", 59526), 16665},
            {StringLookup.Decrypt("", 60126), 16665},
            {StringLookup.Decrypt("", 59026), 16665},
            {StringLookup.Decrypt("", 57445), 16665},
            {StringLookup.Decrypt("", 63036), 14300},
            {StringLookup.Decrypt("", 58317), 15600},
            {StringLookup.Decrypt("", 60574), 15600},
            {StringLookup.Decrypt("", 61926), 15600},
            {StringLookup.Decrypt("", 60784), 16004},
            {StringLookup.Decrypt("", 63426), 16657},
            {StringLookup.Decrypt("", 58547), 16660},
            {StringLookup.Decrypt("", 60995), 16686},
            {StringLookup.Decrypt("", 61719), 14600},
            {StringLookup.Decrypt("", 61298), 16673},
            {StringLookup.Decrypt("", 63277), 15200},
            {StringLookup.Decrypt("", 57481), 14400},
            {StringLookup.Decrypt("", 58627), 345},
            {StringLookup.Decrypt("", 58332), 16662},
            {StringLookup.Decrypt("", 59798), 16647},
            {StringLookup.Decrypt("", 61883), 13800},
            {StringLookup.Decrypt("", 61055), 16658},
            {StringLookup.Decrypt("", 62838), 16674},
            {StringLookup.Decrypt("", 61188), 16633},
            {StringLookup.Decrypt("", 63640), 16661},
            {StringLookup.Decrypt("", 63028), 14100},
            {StringLookup.Decrypt("", 63357), 14200},
            {StringLookup.Decrypt("", 59103), 14000},
            {StringLookup.Decrypt("", 61862), 13900},
            {StringLookup.Decrypt("", 58156), 16675},
            {StringLookup.Decrypt("", 59018), 16676},
            {StringLookup.Decrypt("", 59672), 16677},
            {StringLookup.Decrypt("", 63440), 16678},
            {StringLookup.Decrypt("", 63514), 16003},
            {StringLookup.Decrypt("", 61109), 16679},
            {StringLookup.Decrypt("", 63453), 16680},
            {StringLookup.Decrypt("", 59193), 340},
            {StringLookup.Decrypt("", 57559), 16645},
            {StringLookup.Decrypt("", 61420), 347},
            {StringLookup.Decrypt("", 59106), 16001},
            {StringLookup.Decrypt("", 62468), 16681},
            {StringLookup.Decrypt("", 63556), 16682},
            {StringLookup.Decrypt("", 57441), 16000},
            {StringLookup.Decrypt("", 57394), 15300},
            {StringLookup.Decrypt("", 63307), 14800},
            {StringLookup.Decrypt("", 61926), 16683},
            {StringLookup.Decrypt("", 63061), 14500},
            {StringLookup.Decrypt("", 58780), -2},
            {StringLookup.Decrypt("", 59050), 9701},
            {StringLookup.Decrypt("", 57401), 16651},
            {StringLookup.Decrypt("", 59979), 16687},
            {StringLookup.Decrypt("", 59893), 16688},
            {StringLookup.Decrypt("", 61296), 16689},
            {StringLookup.Decrypt("", 59358), 16690},
            {StringLookup.Decrypt("", 63429), 16691},
            {StringLookup.Decrypt("", 60171), 16692},
            {StringLookup.Decrypt("", 59406), 16693},
            {StringLookup.Decrypt("", 58367), 16694},
            {StringLookup.Decrypt("", 62993), 16695},
            {StringLookup.Decrypt("", 59823), 16699},
            {StringLookup.Decrypt("", 60692), 16700},
            {StringLookup.Decrypt("", 59290), 16701},
            {StringLookup.Decrypt("", 60904), 16702},
            {StringLookup.Decrypt("", 62813), 16703},
            {StringLookup.Decrypt("", 58926), 16705},
            {StringLookup.Decrypt("", 60355), 16706},
            {StringLookup.Decrypt("", 63599), 16707},
            {StringLookup.Decrypt("", 63195), 16708},
            {StringLookup.Decrypt("", 59844), 16709},
            {StringLookup.Decrypt("", 61305), 16632},
            {StringLookup.Decrypt("", 57717), 16711},
            {StringLookup.Decrypt("", 58307), 16712},
            {StringLookup.Decrypt("", 62597), 16713},
            {StringLookup.Decrypt("", 62105), 16714},
            {StringLookup.Decrypt("", 57609), 16715},
            {StringLookup.Decrypt("", 59932), 16716},
            {StringLookup.Decrypt("", 63253), 16718},
            {StringLookup.Decrypt("", 58481), 16719},
            {StringLookup.Decrypt("", 62644), 16720},
            {StringLookup.Decrypt("", 61868), 16721}
        };
    }
}
