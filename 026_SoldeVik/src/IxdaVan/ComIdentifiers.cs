using System;

namespace IxdaVan
{
	internal static class ComIdentifiers
	{
		public const string PackageGuid = "{96063DB3-3C11-47DF-8B79-8E3DEAA67065}";

		public static string[] PendingNames = new string[0];

		public static string[] LookupNames = new string[]
		{
			StringLookup.Decrypt("", 60476), StringLookup.Decrypt("", 61879), StringLookup.Decrypt("", 61169), StringLookup.Decrypt("", 60273),
			StringLookup.Decrypt("", 58711), StringLookup.Decrypt("", 62950), StringLookup.Decrypt("", 62250), StringLookup.Decrypt("", 60439),
			StringLookup.Decrypt("", 62050), StringLookup.Decrypt("", 59080), StringLookup.Decrypt("", 62627), StringLookup.Decrypt("", 63001),
			StringLookup.Decrypt("", 59719), StringLookup.Decrypt("", 57947), StringLookup.Decrypt("", 61546), StringLookup.Decrypt("", 62691),
			StringLookup.Decrypt("", 59228), StringLookup.Decrypt("", 58867), StringLookup.Decrypt("", 61429), StringLookup.Decrypt("", 63709),
			StringLookup.Decrypt("", 60653), StringLookup.Decrypt("", 58595), StringLookup.Decrypt("", 61117), StringLookup.Decrypt("", 58373),
			StringLookup.Decrypt("", 61914), StringLookup.Decrypt("", 58323), StringLookup.Decrypt("", 62401), StringLookup.Decrypt("", 59818),
			StringLookup.Decrypt("", 60908), StringLookup.Decrypt("", 61655), StringLookup.Decrypt("", 60534), StringLookup.Decrypt("", 60873),
			StringLookup.Decrypt("", 57728), StringLookup.Decrypt("", 59559), StringLookup.Decrypt("", 63483), StringLookup.Decrypt("", 61873),
			StringLookup.Decrypt("", 59334), StringLookup.Decrypt("", 59531), StringLookup.Decrypt("", 57996), StringLookup.Decrypt("", 60338),
			StringLookup.Decrypt("", 57385), StringLookup.Decrypt("", 63626), StringLookup.Decrypt("", 58052), StringLookup.Decrypt("", 63231),
			StringLookup.Decrypt("", 57620), StringLookup.Decrypt("", 61778), StringLookup.Decrypt("", 59073), StringLookup.Decrypt("", 59029),
			StringLookup.Decrypt("", 61341), StringLookup.Decrypt("", 58822), StringLookup.Decrypt("", 62643), StringLookup.Decrypt("", 60781),
			StringLookup.Decrypt("", 63609), StringLookup.Decrypt("", 59354), StringLookup.Decrypt("", 59764), StringLookup.Decrypt("", 63079),
			StringLookup.Decrypt("", 62339), StringLookup.Decrypt("", 61653), StringLookup.Decrypt("", 63086), StringLookup.Decrypt("", 57438),
			StringLookup.Decrypt("", 59967), StringLookup.Decrypt("", 57434), StringLookup.Decrypt("", 62437), StringLookup.Decrypt("", 59749),
			StringLookup.Decrypt("", 62594), StringLookup.Decrypt("", 58300), StringLookup.Decrypt("", 60742), StringLookup.Decrypt("", 63684),
			StringLookup.Decrypt("", 58349), StringLookup.Decrypt("", 59889), StringLookup.Decrypt("", 62895), StringLookup.Decrypt("", 63209),
			StringLookup.Decrypt("", 59128), StringLookup.Decrypt("", 62309), StringLookup.Decrypt("", 63488), StringLookup.Decrypt("", 60439),
			StringLookup.Decrypt("", 62349), StringLookup.Decrypt("", 63123), StringLookup.Decrypt("", 57905), StringLookup.Decrypt("", 61982),
			StringLookup.Decrypt("", 59740), StringLookup.Decrypt("", 58591), StringLookup.Decrypt("", 63394), StringLookup.Decrypt("", 61979),
			StringLookup.Decrypt("", 59174), StringLookup.Decrypt("", 62216), StringLookup.Decrypt("", 58477), StringLookup.Decrypt("", 58758),
			StringLookup.Decrypt("", 59951), StringLookup.Decrypt("", 58898), StringLookup.Decrypt("", 58113), StringLookup.Decrypt("", 61536),
			StringLookup.Decrypt("", 57707), StringLookup.Decrypt("", 59131), StringLookup.Decrypt("", 61648), StringLookup.Decrypt("", 59582),
			StringLookup.Decrypt("", 58704), StringLookup.Decrypt("", 57741), StringLookup.Decrypt("", 63727), StringLookup.Decrypt("", 61778),
			StringLookup.Decrypt("", 57857), StringLookup.Decrypt("", 63110), StringLookup.Decrypt("", 59441), StringLookup.Decrypt("", 59301),
			StringLookup.Decrypt("", 57933), StringLookup.Decrypt("", 58534), StringLookup.Decrypt("", 58420), StringLookup.Decrypt("", 60475),
			StringLookup.Decrypt("", 63495), StringLookup.Decrypt("", 60876), StringLookup.Decrypt("", 59832), StringLookup.Decrypt("", 57679),
			StringLookup.Decrypt("", 60772), StringLookup.Decrypt("", 62927), StringLookup.Decrypt("", 59670), StringLookup.Decrypt("", 63177),
			StringLookup.Decrypt("", 62215), StringLookup.Decrypt("", 57465), StringLookup.Decrypt("", 61827), StringLookup.Decrypt("", 62658),
			StringLookup.Decrypt("", 61158), StringLookup.Decrypt("", 63699), StringLookup.Decrypt("", 61778), StringLookup.Decrypt("", 63413),
			StringLookup.Decrypt("", 60690), StringLookup.Decrypt("", 62590), StringLookup.Decrypt("", 60315), StringLookup.Decrypt("", 57538),
			StringLookup.Decrypt("", 59197), StringLookup.Decrypt("", 60607), StringLookup.Decrypt("", 61275), StringLookup.Decrypt("", 60620),
			StringLookup.Decrypt("", 61460), StringLookup.Decrypt("", 62091), StringLookup.Decrypt("", 59188), StringLookup.Decrypt("", 62914),
			StringLookup.Decrypt("", 60555), StringLookup.Decrypt("", 58101), StringLookup.Decrypt("", 58590), StringLookup.Decrypt("", 60413),
			StringLookup.Decrypt("", 62812), StringLookup.Decrypt("", 57874), StringLookup.Decrypt("", 57722), StringLookup.Decrypt("", 58342),
			StringLookup.Decrypt("", 60391), StringLookup.Decrypt("", 62534), StringLookup.Decrypt("", 63113), StringLookup.Decrypt("", 62230),
			StringLookup.Decrypt("", 63651), StringLookup.Decrypt("", 58255), StringLookup.Decrypt("", 59965), StringLookup.Decrypt("", 62795),
			StringLookup.Decrypt("", 63247)
		};

		public static Guid[] ServiceGuidList = new Guid[]
		{
			ServiceGuids.FirstServiceGuid,
			ServiceGuids.SecondServiceGuid,
			ServiceGuids.ThirdServiceGuid,
			ServiceGuids.FourthServiceGuid,
			ServiceGuids.FifthServiceGuid
		};

		public static class GuidTable
		{
			public static Guid GuidTable001 = new Guid(StringLookup.Decrypt("", 62782));

			public static Guid GuidTable002 = new Guid(StringLookup.Decrypt("", 60273));

			public static Guid GuidTable003 = new Guid(StringLookup.Decrypt("", 58711));

			public static Guid GuidTable004 = new Guid(StringLookup.Decrypt("", 61977));

			public static Guid GuidTable005 = new Guid(StringLookup.Decrypt("", 60794));

			public static Guid GuidTable006 = new Guid(StringLookup.Decrypt("", 62250));

			public static Guid GuidTable007 = new Guid(StringLookup.Decrypt("", 60439));

			public static Guid GuidTable008 = new Guid(StringLookup.Decrypt("", 62050));

			public static Guid GuidTable009 = new Guid(StringLookup.Decrypt("", 59354));

			public static Guid GuidTable010 = new Guid(StringLookup.Decrypt("", 59080));

			public static Guid GuidTable011 = new Guid(StringLookup.Decrypt("", 63001));

			public static Guid GuidTable012 = new Guid(StringLookup.Decrypt("", 63250));

			public static Guid GuidTable013 = new Guid(StringLookup.Decrypt("", 62627));

			public static Guid GuidTable014 = new Guid(StringLookup.Decrypt("", 57947));

			public static Guid GuidTable015 = new Guid(StringLookup.Decrypt("", 61546));

			public static Guid GuidTable016 = new Guid(StringLookup.Decrypt("", 58867));

			public static Guid GuidTable017 = new Guid(StringLookup.Decrypt("", 61429));

			public static Guid GuidTable018 = new Guid(StringLookup.Decrypt("", 63709));

			public static Guid GuidTable019 = new Guid(StringLookup.Decrypt("", 58595));

			public static Guid GuidTable020 = new Guid(StringLookup.Decrypt("", 62930));

			public static Guid GuidTable021 = new Guid(StringLookup.Decrypt("", 61025));

			public static Guid GuidTable022 = new Guid(StringLookup.Decrypt("", 61117));

			public static Guid GuidTable023 = new Guid(StringLookup.Decrypt("", 58373));

			public static Guid GuidTable024 = new Guid(StringLookup.Decrypt("", 61914));

			public static Guid GuidTable025 = new Guid(StringLookup.Decrypt("", 62401));

			public static Guid GuidTable026 = new Guid(StringLookup.Decrypt("", 60908));

			public static Guid GuidTable027 = new Guid(StringLookup.Decrypt("", 61655));

			public static Guid GuidTable028 = new Guid(StringLookup.Decrypt("", 60534));

			public static Guid GuidTable029 = new Guid(StringLookup.Decrypt("", 60873));

			public static Guid GuidTable030 = new Guid(StringLookup.Decrypt("", 57728));

			public static Guid GuidTable031 = new Guid(StringLookup.Decrypt("", 59559));

			public static Guid GuidTable032 = new Guid(StringLookup.Decrypt("", 63483));

			public static Guid GuidTable033 = new Guid(StringLookup.Decrypt("", 61873));

			public static Guid GuidTable034 = new Guid(StringLookup.Decrypt("", 61918));

			public static Guid GuidTable035 = new Guid(StringLookup.Decrypt("", 59334));

			public static Guid GuidTable036 = new Guid(StringLookup.Decrypt("", 59531));

			public static Guid GuidTable037 = new Guid(StringLookup.Decrypt("", 59073));

			public static Guid GuidTable038 = new Guid(StringLookup.Decrypt("", 57996));

			public static Guid GuidTable039 = new Guid(StringLookup.Decrypt("", 60338));

			public static Guid GuidTable040 = new Guid(StringLookup.Decrypt("", 59582));

			public static Guid GuidTable041 = new Guid(StringLookup.Decrypt("", 59029));

			public static Guid GuidTable042 = new Guid(StringLookup.Decrypt("", 58822));

			public static Guid GuidTable043 = new Guid(StringLookup.Decrypt("", 62643));

			public static Guid GuidTable044 = new Guid(StringLookup.Decrypt("", 60781));

			public static Guid GuidTable045 = new Guid(StringLookup.Decrypt("", 63609));

			public static Guid GuidTable046 = new Guid(StringLookup.Decrypt("", 63079));

			public static Guid GuidTable047 = new Guid(StringLookup.Decrypt("", 63626));

			public static Guid GuidTable048 = new Guid(StringLookup.Decrypt("", 58052));

			public static Guid GuidTable049 = new Guid(StringLookup.Decrypt("", 60005));

			public static Guid GuidTable050 = new Guid(StringLookup.Decrypt("", 61115));

			public static Guid GuidTable051 = new Guid(StringLookup.Decrypt("", 59764));

			public static Guid GuidTable052 = new Guid(StringLookup.Decrypt("", 62339));

			public static Guid GuidTable053 = new Guid(StringLookup.Decrypt("", 61653));

			public static Guid GuidTable054 = new Guid(StringLookup.Decrypt("", 63086));

			public static Guid GuidTable055 = new Guid(StringLookup.Decrypt("", 63209));

			public static Guid GuidTable056 = new Guid(StringLookup.Decrypt("", 57465));

			public static Guid GuidTable057 = new Guid(StringLookup.Decrypt("", 62895));

			public static Guid GuidTable058 = new Guid(StringLookup.Decrypt("", 59128));

			public static Guid GuidTable059 = new Guid(StringLookup.Decrypt("", 63488));

			public static Guid GuidTable060 = new Guid(StringLookup.Decrypt("", 60439));

			public static Guid GuidTable061 = new Guid(StringLookup.Decrypt("", 62349));

			public static Guid GuidTable062 = new Guid(StringLookup.Decrypt("", 62309));

			public static Guid GuidTable063 = new Guid(StringLookup.Decrypt("", 63123));

			public static Guid GuidTable064 = new Guid(StringLookup.Decrypt("", 57905));

			public static Guid GuidTable065 = new Guid(StringLookup.Decrypt("", 59740));

			public static Guid GuidTable066 = new Guid(StringLookup.Decrypt("", 63231));

			public static Guid GuidTable067 = new Guid(StringLookup.Decrypt("", 58591));

			public static Guid GuidTable068 = new Guid(StringLookup.Decrypt("", 61982));

			public static Guid GuidTable069 = new Guid(StringLookup.Decrypt("", 63394));

			public static Guid GuidTable070 = new Guid(StringLookup.Decrypt("", 59830));

			public static Guid GuidTable071 = new Guid(StringLookup.Decrypt("", 61979));

			public static Guid GuidTable072 = new Guid(StringLookup.Decrypt("", 59174));

			public static Guid GuidTable073 = new Guid(StringLookup.Decrypt("", 62216));

			public static Guid GuidTable074 = new Guid(StringLookup.Decrypt("", 58477));

			public static Guid GuidTable075 = new Guid(StringLookup.Decrypt("", 58758));

			public static Guid GuidTable076 = new Guid(StringLookup.Decrypt("", 59951));

			public static Guid GuidTable077 = new Guid(StringLookup.Decrypt("", 58113));

			public static Guid GuidTable078 = new Guid(StringLookup.Decrypt("", 57707));

			public static Guid GuidTable079 = new Guid(StringLookup.Decrypt("", 59131));

			public static Guid GuidTable080 = new Guid(StringLookup.Decrypt("", 58704));

			public static Guid GuidTable081 = new Guid(StringLookup.Decrypt("", 57741));

			public static Guid GuidTable082 = new Guid(StringLookup.Decrypt("", 63110));

			public static Guid GuidTable083 = new Guid(StringLookup.Decrypt("", 61778));

			public static Guid GuidTable084 = new Guid(StringLookup.Decrypt("", 57857));

			public static Guid GuidTable085 = new Guid(StringLookup.Decrypt("", 59441));

			public static Guid GuidTable086 = new Guid(StringLookup.Decrypt("", 59982));

			public static Guid GuidTable087 = new Guid(StringLookup.Decrypt("", 59301));

			public static Guid GuidTable088 = new Guid(StringLookup.Decrypt("", 60697));

			public static Guid GuidTable089 = new Guid(StringLookup.Decrypt("", 61580));

			public static Guid GuidTable090 = new Guid(StringLookup.Decrypt("", 58534));

			public static Guid GuidTable091 = new Guid(StringLookup.Decrypt("", 58420));

			public static Guid GuidTable092 = new Guid(StringLookup.Decrypt("", 60475));

			public static Guid GuidTable093 = new Guid(StringLookup.Decrypt("", 60876));

			public static Guid GuidTable094 = new Guid(StringLookup.Decrypt("", 59832));

			public static Guid GuidTable095 = new Guid(StringLookup.Decrypt("", 57679));

			public static Guid GuidTable096 = new Guid(StringLookup.Decrypt("", 60772));

			public static Guid GuidTable097 = new Guid(StringLookup.Decrypt("", 62927));

			public static Guid GuidTable098 = new Guid(StringLookup.Decrypt("", 59670));

			public static Guid GuidTable099 = new Guid(StringLookup.Decrypt("", 62215));

			public static Guid GuidTable100 = new Guid(StringLookup.Decrypt("", 61827));

			public static Guid GuidTable101 = new Guid(StringLookup.Decrypt("", 62658));

			public static Guid GuidTable102 = new Guid(StringLookup.Decrypt("", 61158));

			public static Guid GuidTable103 = new Guid(StringLookup.Decrypt("", 63699));

			public static Guid GuidTable104 = new Guid(StringLookup.Decrypt("", 61778));

			public static Guid GuidTable105 = new Guid(StringLookup.Decrypt("", 60690));

			public static Guid GuidTable106 = new Guid(StringLookup.Decrypt("", 60315));

			public static Guid GuidTable107 = new Guid(StringLookup.Decrypt("", 57538));

			public static Guid GuidTable108 = new Guid(StringLookup.Decrypt("", 63413));

			public static Guid GuidTable109 = new Guid(StringLookup.Decrypt("", 62590));

			public static Guid GuidTable110 = new Guid(StringLookup.Decrypt("", 59197));

			public static Guid GuidTable111 = new Guid(StringLookup.Decrypt("", 60607));

			public static Guid GuidTable112 = new Guid(StringLookup.Decrypt("", 61275));

			public static Guid GuidTable113 = new Guid(StringLookup.Decrypt("", 59188));

			public static Guid GuidTable114 = new Guid(StringLookup.Decrypt("", 62914));

			public static Guid GuidTable115 = new Guid(StringLookup.Decrypt("", 60620));

			public static Guid GuidTable116 = new Guid(StringLookup.Decrypt("", 60555));

			public static Guid GuidTable117 = new Guid(StringLookup.Decrypt("", 61778));

			public static Guid GuidTable118 = new Guid(StringLookup.Decrypt("", 63727));

			public static Guid GuidTable119 = new Guid(StringLookup.Decrypt("", 61095));

			public static Guid GuidTable120 = new Guid(StringLookup.Decrypt("", 63177));

			public static Guid GuidTable121 = new Guid(StringLookup.Decrypt("", 61460));

			public static Guid GuidTable122 = new Guid(StringLookup.Decrypt("", 62091));

			public static Guid GuidTable123 = new Guid(StringLookup.Decrypt("", 58101));

			public static Guid GuidTable124 = new Guid(StringLookup.Decrypt("", 58590));

			public static Guid GuidTable125 = new Guid(StringLookup.Decrypt("", 57874));

			public static Guid GuidTable126 = new Guid(StringLookup.Decrypt("", 60413));

			public static Guid GuidTable127 = new Guid(StringLookup.Decrypt("", 60476));

			public static Guid GuidTable128 = new Guid(StringLookup.Decrypt("", 61879));

			public static Guid GuidTable129 = new Guid(StringLookup.Decrypt("", 62812));
		}

		public static class ResourceLabels
		{
			public static string PrimaryLabel = StringLookup.Decrypt("", 60138);

			public static string SecondaryLabel = StringLookup.Decrypt("", 62437);

			public static string TertiaryLabel = StringLookup.Decrypt("", 60400);

			public static string QuaternaryLabel = StringLookup.Decrypt("", 58747);

			public static string HeaderLabel = StringLookup.Decrypt("", 60817);

			public static string SelectedLabel = StringLookup.Decrypt("", 57587);
		}

		public static class LabelTexts
		{
			public static string TitleText = StringLookup.Decrypt("", 57988);

			public static string SubtitleText = StringLookup.Decrypt("", 60697);

			public static string DescriptionText = StringLookup.Decrypt("", 57560);

			public static string AdditionalText = StringLookup.Decrypt("", 58507);
		}

		public static class ServiceGuids
		{
			public static Guid FirstServiceGuid = new Guid(StringLookup.Decrypt("", 62169));

			public static Guid SecondServiceGuid = new Guid(StringLookup.Decrypt("", 58323));

			public static Guid ThirdServiceGuid = new Guid(StringLookup.Decrypt("", 61341));

			public static Guid FourthServiceGuid = new Guid(StringLookup.Decrypt("", 61648));

			public static Guid FifthServiceGuid = new Guid(StringLookup.Decrypt("", 63495));
		}

		public static class ToolGuids
		{
			public static Guid PrimaryToolGuid = new Guid(StringLookup.Decrypt("", 58423));

			public static Guid SecondaryToolGuid = new Guid(StringLookup.Decrypt("", 61684));

			public static Guid TertiaryToolGuid = new Guid(StringLookup.Decrypt("", 57709));
		}
	}
}
