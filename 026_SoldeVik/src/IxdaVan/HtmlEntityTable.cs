/*
 * Holds fixed sets of strings and one string-to-character table, and answers membership questions
 * about them. The static constructor fills every collection once from StringLookup.Decrypt calls
 * keyed by integers. The five name lists back the Contains methods, two of which lower-case their
 * argument first. The ten pair sets back IsRestrictedPair, which picks a set by hashing its first
 * argument and, in some cases, also requires the second argument to be in namesB. HasEntity and
 * GetEntityChar read the Hashtable built by InitEntities, and only the Init methods write to any
 * of these collections.
 */
namespace IxdaVan
{
	internal sealed class HtmlEntityTable
	{
		/// <summary>
		/// Each list holds the strings Decrypt returns for the keys given in its Init method, in
		/// key order. ArrayList.Contains compares them with string equality, so matching is
		/// case-sensitive.
		/// </summary>
		private static global::System.Collections.ArrayList namesC;
		private static global::System.Collections.ArrayList namesB;
		private static global::System.Collections.ArrayList namesD;
		private static global::System.Collections.ArrayList lowerNamesA;
		private static global::System.Collections.ArrayList lowerNamesE;
		/// <summary>
		/// These are candidate second arguments for IsRestrictedPair, one set per recognized first
		/// argument. Which switch case uses which set is fixed in that method, not by the letter in
		/// the name.
		/// </summary>
		private static global::System.Collections.ArrayList pairSetA;
		private static global::System.Collections.ArrayList pairSetB;
		private static global::System.Collections.ArrayList pairSetC;
		private static global::System.Collections.ArrayList pairSetD;
		private static global::System.Collections.ArrayList pairSetE;
		private static global::System.Collections.ArrayList pairSetF;
		private static global::System.Collections.ArrayList pairSetG;
		private static global::System.Collections.ArrayList pairSetH;
		private static global::System.Collections.ArrayList pairSetI;
		private static global::System.Collections.ArrayList pairSetJ;
		/// <summary>
		/// Maps each decrypted string to a boxed char. Lookups are case-sensitive because Hashtable
		/// uses the string's own hash and equality.
		/// </summary>
		private static global::System.Collections.Hashtable entities;

		/// <summary>
		/// Runs once before the class is first used, so every lookup method sees fully built
		/// collections. The Init calls don't read each other's results, so their relative order has
		/// no effect on the contents.
		/// </summary>
		static HtmlEntityTable()
		{
			InitNamesC();
			InitNamesB();
			InitNamesD();
			InitLowerNamesA();
			InitLowerNamesE();
			InitPairSets();
			InitEntities();
		}

		/// <summary>
		/// Lowers the argument with the current culture before the lookup, and a null argument
		/// throws NullReferenceException from ToLower.
		/// </summary>
		internal static bool ContainsLowerNameA(string a)
		{
			return lowerNamesA.Contains(a.ToLower());
		}
		/// <summary>
		/// Exact, case-sensitive match; IsRestrictedPair also uses this as an extra condition for
		/// some first arguments.
		/// </summary>
		internal static bool ContainsNameB(string a)
		{
			return namesB.Contains(a);
		}
		internal static bool ContainsNameC(string a)
		{
			return namesC.Contains(a);
		}
		internal static bool ContainsNameD(string a)
		{
			return namesD.Contains(a);
		}
		/// <summary>
		/// Same pattern as ContainsLowerNameA, applied to lowerNamesE.
		/// </summary>
		internal static bool ContainsLowerNameE(string a)
		{
			return lowerNamesE.Contains(a.ToLower());
		}
		/// <summary>
		/// Returns true only when a equals one of the eleven strings checked in the switch and b
		/// passes that case's test. Any other a falls through to false, including one whose hash
		/// matches a case but whose text differs.
		/// </summary>
		internal static bool IsRestrictedPair(string a, string b)
		{
			// The hash narrows a to at most one case, and the string comparison inside that case
			// confirms the match, because different strings can share a hash.
			switch (Fnv1aHasher.ComputeHash(a))
			{
			case 150307336u:
				if (a == StringLookup.Decrypt("", 63713))
				{
					// The first three cases require b to be in both the case's own set and namesB;
					// the later cases test a single collection.
					return pairSetA.Contains(b) && ContainsNameB(b);
				}
				break;
			case 1562169397u:
				if (a == StringLookup.Decrypt("", 63177))
				{
					return pairSetB.Contains(b) && ContainsNameB(b);
				}
				break;
			case 1293727493u:
				if (a == StringLookup.Decrypt("", 57472))
				{
					// pairSetC is built empty, so this case returns false for every b.
					return pairSetC.Contains(b) && ContainsNameB(b);
				}
				break;
			case 1077001542u:
				if (a == StringLookup.Decrypt("", 57386))
				{
					return pairSetD.Contains(b);
				}
				break;
			case 4111221743u:
				if (a == StringLookup.Decrypt("", 61600))
				{
					// This case has no set of its own and accepts any b that ContainsNameB
					// accepts.
					return ContainsNameB(b);
				}
				break;
			case 2340213611u:
				if (a == StringLookup.Decrypt("", 60675))
				{
					return pairSetE.Contains(b);
				}
				break;
			case 3216274459u:
				if (a == StringLookup.Decrypt("", 61494))
				{
					return pairSetG.Contains(b);
				}
				break;
			case 2853211801u:
				if (a == StringLookup.Decrypt("", 62274))
				{
					return pairSetH.Contains(b);
				}
				break;
			case 1195724803u:
				if (a == StringLookup.Decrypt("", 57735))
				{
					return pairSetJ.Contains(b);
				}
				break;
			case 1027948613u:
				if (a == StringLookup.Decrypt("", 58816))
				{
					return pairSetF.Contains(b);
				}
				break;
			case 1095059089u:
				if (a == StringLookup.Decrypt("", 58062))
				{
					return pairSetI.Contains(b);
				}
				break;
			}
			return false;
		}
		internal static bool HasEntity(string a)
		{
			return entities.Contains(a);
		}
		/// <summary>
		/// Does two lookups, Contains and then the indexer, and unboxes the stored object to char.
		/// No entry added in InitEntities stores '\0', so that return value means the string isn't
		/// in the table. A null key makes Hashtable throw ArgumentNullException.
		/// </summary>
		internal static char GetEntityChar(string a)
		{
			if (entities.Contains(a))
			{
				return (char)entities[a];
			}
			return '\0';
		}

		/// <summary>
		/// Decrypts each key in argument order and keeps duplicates, so a list can hold the same
		/// string twice. With no keys it returns an empty list.
		/// </summary>
		private static global::System.Collections.ArrayList CreateList(params int[] keys)
		{
			global::System.Collections.ArrayList list = new global::System.Collections.ArrayList();
			foreach (int key in keys)
			{
				list.Add(StringLookup.Decrypt("", key));
			}
			return list;
		}

		/// <summary>
		/// Uses the indexer rather than Hashtable.Add, so if two calls decrypt to the same string,
		/// the later character replaces the earlier one instead of throwing.
		/// </summary>
		private static void AddEntity(int key, char value)
		{
			entities[StringLookup.Decrypt("", key)] = value;
		}

		private static void InitNamesC()
		{
			namesC = CreateList(
				58947, 63222, 58358, 62339, 61981, 60442, 58381, 61552, 63729, 60058,
				57893, 59160, 62084, 57966, 62406, 60401, 59949, 59612, 61322, 60585,
				58654, 57673, 63690, 61078, 61773, 59655, 60646, 61917, 61925);
		}
		private static void InitNamesB()
		{
			namesB = CreateList(
				60138, 61514, 57438, 57652, 63078, 63177, 59324, 62580, 61544, 57472,
				59463, 60399, 61705, 60216, 57972, 61866, 58117, 59025, 57386, 59818,
				61870, 61600, 63269, 60047, 60675, 58816, 60463, 61494, 58062, 62274,
				57735, 63260, 63087);
		}
		/// <summary>
		/// ContainsLowerNameA lowers only its argument, not these stored strings, so a stored
		/// string containing an upper-case letter can never match.
		/// </summary>
		private static void InitLowerNamesA()
		{
			lowerNamesA = CreateList(
				57621, 60491, 63028, 58809, 59738, 62912, 58718, 62644, 60727, 58966,
				60130, 60079, 60935);
		}
		private static void InitNamesD()
		{
			namesD = CreateList(
				60305, 60491, 63028, 63713, 62180, 58255, 59559, 61821, 61796, 57526,
				62341, 61507, 60986, 61650, 62799, 61236, 59798, 60633);
		}
		/// <summary>
		/// As with lowerNamesA, only the argument is lowered at lookup time, so these strings match
		/// only if they are already lower case.
		/// </summary>
		private static void InitLowerNamesE()
		{
			lowerNamesE = CreateList(
				61514, 63713, 63177, 57472, 59559, 59025, 57386, 61600, 60675, 58816,
				61494, 62274, 58062, 57735);
		}
		/// <summary>
		/// pairSetB passes each of its two keys twice, and the duplicates don't change what
		/// Contains returns. pairSetF and pairSetI receive the same keys in the same order.
		/// </summary>
		private static void InitPairSets()
		{
			pairSetA = CreateList(63713, 57735, 62274, 61494, 60675);
			pairSetB = CreateList(63177, 57472, 63177, 57472);
			// Created directly rather than through CreateList, which leaves the set empty.
			pairSetC = new global::System.Collections.ArrayList();
			pairSetD = CreateList(57386);
			pairSetE = CreateList(60675, 62274, 61494);
			pairSetJ = CreateList(62274, 61494, 60675, 57735);
			pairSetF = CreateList(58816, 58062, 57735, 60675, 61494, 62274);
			pairSetI = CreateList(58816, 58062, 57735, 60675, 61494, 62274);
			pairSetH = CreateList(60675, 61494);
			pairSetG = CreateList(60675, 62274);
		}
		private static void InitEntities()
		{
			// The table is allocated here, so HasEntity and GetEntityChar work only after the
			// static constructor has run this method.
			entities = new global::System.Collections.Hashtable();

			// Each call pairs a Decrypt key with the character it maps to; the blank lines between
			// groups have no effect on lookup.
			AddEntity(61686, 'Á');
			AddEntity(62312, 'á');
			AddEntity(60683, 'Â');
			AddEntity(59748, 'â');
			AddEntity(61308, '´');
			AddEntity(59720, 'Æ');
			AddEntity(63530, 'æ');
			AddEntity(62660, 'À');
			AddEntity(59033, 'à');
			AddEntity(57504, 'ℵ');
			AddEntity(58293, 'Α');

			AddEntity(62714, 'α');
			AddEntity(58263, '&');
			AddEntity(61710, '∧');
			AddEntity(58206, '∠');
			AddEntity(57995, 'Å');
			AddEntity(57479, 'å');
			AddEntity(57603, '≈');
			AddEntity(60541, 'Ã');
			AddEntity(62318, 'ã');
			AddEntity(57606, 'Ä');
			AddEntity(62756, 'ä');

			AddEntity(60242, '„');
			AddEntity(63080, 'Β');
			AddEntity(60927, 'β');
			AddEntity(57999, '¦');
			AddEntity(61729, '•');
			AddEntity(63677, '∩');
			AddEntity(59132, 'Ç');
			AddEntity(63528, 'ç');
			AddEntity(58235, '¢');
			AddEntity(62602, 'Χ');
			AddEntity(61789, 'χ');

			AddEntity(59719, 'ˆ');
			AddEntity(59605, '♣');
			AddEntity(57353, '≅');
			AddEntity(63222, '©');
			AddEntity(62772, '↵');
			AddEntity(62755, '∪');
			AddEntity(58347, '¤');
			AddEntity(57680, '†');
			AddEntity(60734, '‡');
			AddEntity(62684, '↓');
			AddEntity(60449, '⇓');

			AddEntity(59330, '°');
			AddEntity(62610, 'Δ');
			AddEntity(59538, 'δ');
			AddEntity(59401, '♦');
			AddEntity(61665, '÷');
			AddEntity(57621, 'É');
			AddEntity(59802, 'é');
			AddEntity(61599, 'Ê');
			AddEntity(62673, 'ê');
			AddEntity(58047, 'È');
			AddEntity(61347, 'è');

			AddEntity(58450, '∅');
			// Some entries map to invisible or space characters written as escapes: U+2003 and
			// U+2002 here, and U+00A0, U+00AD and U+200C to U+200F further down.
			AddEntity(62128, '\u2003');
			AddEntity(63260, '\u2002');
			AddEntity(57775, 'Ε');
			AddEntity(59171, 'ε');
			AddEntity(61847, '≡');
			AddEntity(59395, 'Η');
			AddEntity(61005, 'η');
			AddEntity(59152, 'Ð');
			AddEntity(60734, 'ð');
			AddEntity(59767, 'Ë');

			AddEntity(59348, 'ë');
			AddEntity(61284, '€');
			AddEntity(57710, '∃');
			AddEntity(59662, 'ƒ');
			AddEntity(58886, '∀');
			AddEntity(58910, '½');
			AddEntity(59753, '¼');
			AddEntity(62527, '¾');
			AddEntity(58172, '⁄');
			AddEntity(59493, 'Γ');
			AddEntity(62571, 'γ');

			AddEntity(58134, '≥');
			AddEntity(60825, '>');
			AddEntity(60151, '↔');
			AddEntity(58958, '⇔');
			AddEntity(60765, '♥');
			AddEntity(61085, '…');
			AddEntity(61166, 'Í');
			AddEntity(60101, 'í');
			AddEntity(63516, 'Î');
			AddEntity(60309, 'î');
			AddEntity(60232, '¡');

			AddEntity(60126, 'Ì');
			AddEntity(57885, 'ì');
			AddEntity(58971, 'ℑ');
			AddEntity(62105, '∞');
			AddEntity(63091, '∫');
			AddEntity(57957, 'Ι');
			AddEntity(60243, 'ι');
			AddEntity(58108, '¿');
			AddEntity(60776, '∈');
			AddEntity(60264, 'Ï');
			AddEntity(62279, 'ï');

			AddEntity(61870, 'Κ');
			AddEntity(58303, 'κ');
			AddEntity(61301, 'Λ');
			AddEntity(60494, 'λ');
			AddEntity(60628, '〈');
			AddEntity(63253, '«');
			AddEntity(63670, '←');
			AddEntity(61887, '⇐');
			AddEntity(62411, '⌈');
			AddEntity(58704, '“');
			AddEntity(61814, '≤');

			AddEntity(59692, '⌊');
			AddEntity(59080, '∗');
			AddEntity(57971, '◊');
			AddEntity(62792, '\u200E');
			AddEntity(57898, '‹');
			AddEntity(61393, '‘');
			AddEntity(57884, '<');
			AddEntity(62302, '¯');
			AddEntity(57586, '—');
			AddEntity(62611, 'µ');
			AddEntity(61494, '·');

			AddEntity(59909, '−');
			AddEntity(61520, 'Μ');
			AddEntity(58818, 'μ');
			AddEntity(60751, '∇');
			AddEntity(61503, '\u00A0');
			AddEntity(57947, '–');
			AddEntity(60465, '≠');
			AddEntity(62385, '∋');
			AddEntity(60856, '¬');
			AddEntity(62761, '∉');
			AddEntity(58120, '⊄');

			AddEntity(57469, 'Ñ');
			AddEntity(57520, 'ñ');
			AddEntity(60935, 'Ν');
			AddEntity(61759, 'ν');
			AddEntity(62606, 'Ó');
			AddEntity(61733, 'ô');
			AddEntity(61989, 'Œ');
			AddEntity(62701, 'œ');
			AddEntity(62816, 'Ò');
			AddEntity(59279, 'ò');
			AddEntity(57879, '‾');

			AddEntity(62926, 'Ω');
			AddEntity(61082, 'ω');
			AddEntity(63268, 'Ο');
			AddEntity(57651, 'ο');
			AddEntity(59956, '⊕');
			AddEntity(63461, '∨');
			AddEntity(59436, 'ª');
			AddEntity(60299, 'º');
			AddEntity(58610, 'Ø');
			AddEntity(58606, 'ø');
			AddEntity(58191, 'Õ');

			AddEntity(62149, 'õ');
			AddEntity(63205, '⊗');
			AddEntity(61104, 'Ö');
			AddEntity(61590, 'ö');
			AddEntity(59745, '¶');
			AddEntity(62541, '∂');
			AddEntity(63522, '‰');
			AddEntity(61775, '⊥');
			AddEntity(63592, 'Φ');
			AddEntity(61676, 'φ');
			AddEntity(63725, 'π');

			AddEntity(61619, 'ϖ');
			AddEntity(59507, '±');
			AddEntity(59803, '£');
			AddEntity(57554, '′');
			AddEntity(58264, '″');
			AddEntity(59656, '∏');
			AddEntity(62266, '∝');
			AddEntity(58760, 'Ψ');
			AddEntity(60672, 'ψ');
			AddEntity(58209, '"');
			AddEntity(58583, '√');

			AddEntity(62088, '〉');
			AddEntity(60673, '»');
			AddEntity(58508, '→');
			AddEntity(59032, '⇒');
			AddEntity(60050, '⌉');
			AddEntity(58992, '”');
			AddEntity(59086, 'ℜ');
			AddEntity(62522, '®');
			AddEntity(59553, '⌋');
			AddEntity(62761, 'Ρ');
			AddEntity(63561, 'ρ');

			AddEntity(61793, '\u200F');
			AddEntity(63061, '›');
			AddEntity(57527, '’');
			AddEntity(59733, '‚');
			AddEntity(57961, 'Š');
			AddEntity(58090, 'š');
			AddEntity(63062, '⋅');
			AddEntity(60876, '§');
			AddEntity(57483, '\u00AD');
			AddEntity(62969, 'Σ');
			AddEntity(60721, 'σ');

			AddEntity(57651, 'ς');
			AddEntity(61915, '∼');
			AddEntity(63394, '♠');
			AddEntity(59655, '⊂');
			AddEntity(61392, '⊆');
			AddEntity(60287, '∑');
			AddEntity(60646, '⊃');
			AddEntity(60191, '¹');
			AddEntity(60423, '²');
			AddEntity(60291, '³');
			AddEntity(57633, '⊇');

			AddEntity(58670, 'ß');
			AddEntity(59171, 'Τ');
			AddEntity(63481, 'τ');
			AddEntity(60123, '∴');
			AddEntity(62454, 'Θ');
			AddEntity(57392, 'θ');
			AddEntity(62814, 'ϑ');
			AddEntity(61844, '\u2009');
			AddEntity(62296, 'Þ');
			AddEntity(62518, 'þ');
			AddEntity(59251, '˜');

			AddEntity(61623, '×');
			AddEntity(62671, '™');
			AddEntity(60378, 'Ú');
			AddEntity(59752, 'ú');
			AddEntity(60998, '↑');
			AddEntity(57765, '⇑');
			AddEntity(60142, 'Û');
			AddEntity(62835, 'û');
			AddEntity(58391, 'Ù');
			AddEntity(60669, 'ù');
			AddEntity(62160, '¨');

			AddEntity(60178, 'ϒ');
			AddEntity(58673, 'Υ');
			AddEntity(60875, 'υ');
			AddEntity(61560, 'Ü');
			AddEntity(61781, 'ü');
			AddEntity(60365, '℘');
			AddEntity(58321, 'Ξ');
			AddEntity(63714, 'ξ');
			AddEntity(60405, 'Ý');
			AddEntity(58777, 'ý');
			AddEntity(61315, '¥');

			AddEntity(58544, 'Ÿ');
			AddEntity(60865, 'ÿ');
			AddEntity(63336, 'Ζ');
			AddEntity(59064, 'ζ');
			// GetEntityChar returns these zero-width characters like any other entry, so a caller
			// gets a non-zero char that prints as nothing.
			AddEntity(58991, '\u200D');
			AddEntity(63424, '\u200C');
		}
	}
}
