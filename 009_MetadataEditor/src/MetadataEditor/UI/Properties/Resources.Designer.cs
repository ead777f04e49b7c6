namespace MetadataEditor.UI.Properties {
    
    
    // 016's MetadataEditor.UI.Properties.Resources holds the resource manager, culture and constructor this part's
    // strings are read through (the same generated members).
    internal partial class Resources {
        
        
        internal static string ResourceText001 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40511), resourceCulture);
            }
        }
        
        internal static string ResourceText002 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40532), resourceCulture);
            }
        }
        
        internal static string ResourceText003 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40581), resourceCulture);
            }
        }
        
        internal static string ResourceText004 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40621), resourceCulture);
            }
        }
        
        internal static string ResourceText005 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40651), resourceCulture);
            }
        }
        
        internal static string ResourceText006 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40659), resourceCulture);
            }
        }
        
        internal static string ResourceText007 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40675), resourceCulture);
            }
        }
        
        internal static string ResourceText008 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40205), resourceCulture);
            }
        }
        
        internal static string ResourceText009 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40194), resourceCulture);
            }
        }
        
        internal static string ResourceText010 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40248), resourceCulture);
            }
        }
        
        internal static string ResourceText011 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40241), resourceCulture);
            }
        }
        
        internal static string ResourceText012 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40274), resourceCulture);
            }
        }
        
        internal static string ResourceText013 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40302), resourceCulture);
            }
        }
        
        internal static string ResourceText014 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40317), resourceCulture);
            }
        }
        
        internal static string ResourceText015 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40334), resourceCulture);
            }
        }
        
        internal static string ResourceText016 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40365), resourceCulture);
            }
        }
        
        internal static string ResourceText017 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40395), resourceCulture);
            }
        }
        
        internal static string ResourceText018 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40425), resourceCulture);
            }
        }
        
        internal static string ResourceText019 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40433), resourceCulture);
            }
        }
        
        internal static string ResourceText020 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39953), resourceCulture);
            }
        }
        
        internal static string ResourceText021 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39981), resourceCulture);
            }
        }
        
        internal static string ResourceText022 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39992), resourceCulture);
            }
        }
        
        internal static string ResourceText023 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39987), resourceCulture);
            }
        }
        
        internal static string ResourceText024 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40014), resourceCulture);
            }
        }
        
        internal static string ResourceText025 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40027), resourceCulture);
            }
        }
        
        internal static string ResourceText026 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40044), resourceCulture);
            }
        }
        
        internal static string ResourceText027 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40051), resourceCulture);
            }
        }
        
        internal static string ResourceText028 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40071), resourceCulture);
            }
        }
        
        internal static string ResourceText029 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40101), resourceCulture);
            }
        }
        
        internal static string ResourceText030 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40135), resourceCulture);
            }
        }
        
        internal static string ResourceText031 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40185), resourceCulture);
            }
        }
        
        internal static string ResourceText032 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40179), resourceCulture);
            }
        }
        
        internal static string ResourceText033 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39709), resourceCulture);
            }
        }
        
        internal static string ResourceText034 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39714), resourceCulture);
            }
        }
        
        internal static string ResourceText035 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39743), resourceCulture);
            }
        }
        
        internal static string ResourceText036 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39753), resourceCulture);
            }
        }
        
        internal static string ResourceText037 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39787), resourceCulture);
            }
        }
        
        internal static string ResourceText038 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39793), resourceCulture);
            }
        }
        
        internal static string ResourceText039 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39835), resourceCulture);
            }
        }
        
        internal static string ResourceText040 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39870), resourceCulture);
            }
        }
        
        internal static string ResourceText041 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39897), resourceCulture);
            }
        }
        
        internal static string ResourceText042 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39909), resourceCulture);
            }
        }
        
        internal static string ResourceText043 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39926), resourceCulture);
            }
        }
        
        internal static string ResourceText044 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39466), resourceCulture);
            }
        }
        
        internal static string ResourceText045 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39480), resourceCulture);
            }
        }
        
        internal static string ResourceText046 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39477), resourceCulture);
            }
        }
        
        internal static string ResourceText047 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39547), resourceCulture);
            }
        }
        
        internal static string ResourceText048 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39577), resourceCulture);
            }
        }
        
        internal static string ResourceText049 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39591), resourceCulture);
            }
        }
        
        internal static string ResourceText050 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39621), resourceCulture);
            }
        }
        
        internal static string ResourceText051 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39651), resourceCulture);
            }
        }
        
        internal static string ResourceText052 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39671), resourceCulture);
            }
        }
        
        internal static string ResourceText053 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39203), resourceCulture);
            }
        }
        
        internal static string ResourceText054 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39263), resourceCulture);
            }
        }
        
        internal static string ResourceText055 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39307), resourceCulture);
            }
        }
        
        internal static string ResourceText056 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39335), resourceCulture);
            }
        }
        
        internal static string ResourceText057 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39379), resourceCulture);
            }
        }
        
        internal static string ResourceText058 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(38913), resourceCulture);
            }
        }
        
        internal static string ResourceText059 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(38975), resourceCulture);
            }
        }
        
        internal static string ResourceText060 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39021), resourceCulture);
            }
        }
        
        internal static string ResourceText061 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39067), resourceCulture);
            }
        }
        
        internal static string ResourceText062 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39079), resourceCulture);
            }
        }
        
        internal static string ResourceText063 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(39122), resourceCulture);
            }
        }
        
        internal static string ResourceText064 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34568), resourceCulture);
            }
        }
        
        internal static string ResourceText065 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34606), resourceCulture);
            }
        }
        
        internal static string ResourceText066 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34628), resourceCulture);
            }
        }
        
        internal static string ResourceText067 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34682), resourceCulture);
            }
        }
        
        internal static string ResourceText068 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34704), resourceCulture);
            }
        }
        
        internal static string ResourceText069 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34742), resourceCulture);
            }
        }
        
        internal static string ResourceText070 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34796), resourceCulture);
            }
        }
        
        internal static string ResourceText071 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34306), resourceCulture);
            }
        }
        
        internal static string ResourceText072 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34341), resourceCulture);
            }
        }
        
        internal static string ResourceText073 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34392), resourceCulture);
            }
        }
        
        internal static string ResourceText074 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34427), resourceCulture);
            }
        }
        
        internal static string ResourceText075 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34462), resourceCulture);
            }
        }
        
        internal static string ResourceText076 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34481), resourceCulture);
            }
        }
        
        internal static string ResourceText077 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34515), resourceCulture);
            }
        }
        
        internal static string ResourceText078 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34550), resourceCulture);
            }
        }
        
        internal static string ResourceText079 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34089), resourceCulture);
            }
        }
        
        internal static string ResourceText080 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34124), resourceCulture);
            }
        }
        
        internal static string ResourceText081 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34159), resourceCulture);
            }
        }
        
        internal static string ResourceText082 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34178), resourceCulture);
            }
        }
        
        internal static string ResourceText083 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34212), resourceCulture);
            }
        }
        
        internal static string ResourceText084 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34246), resourceCulture);
            }
        }
        
        internal static string ResourceText085 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34296), resourceCulture);
            }
        }
        
        internal static string ResourceText086 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33818), resourceCulture);
            }
        }
        
        internal static string ResourceText087 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33852), resourceCulture);
            }
        }
        
        internal static string ResourceText088 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33886), resourceCulture);
            }
        }
        
        internal static string ResourceText089 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33904), resourceCulture);
            }
        }
        
        internal static string ResourceText090 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33938), resourceCulture);
            }
        }
        
        internal static string ResourceText091 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33973), resourceCulture);
            }
        }
        
        internal static string ResourceText092 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34024), resourceCulture);
            }
        }
        
        internal static string ResourceText093 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33545), resourceCulture);
            }
        }
        
        internal static string ResourceText094 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33578), resourceCulture);
            }
        }
        
        internal static string ResourceText095 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33611), resourceCulture);
            }
        }
        
        internal static string ResourceText096 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33644), resourceCulture);
            }
        }
        
        internal static string ResourceText097 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33677), resourceCulture);
            }
        }
        
        internal static string ResourceText098 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33710), resourceCulture);
            }
        }
        
        internal static string ResourceText099 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33743), resourceCulture);
            }
        }
        
        internal static string ResourceText100 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33760), resourceCulture);
            }
        }
        
        internal static string ResourceText101 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33281), resourceCulture);
            }
        }
        
        internal static string ResourceText102 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33314), resourceCulture);
            }
        }
        
        internal static string ResourceText103 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33347), resourceCulture);
            }
        }
        
        internal static string ResourceText104 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33381), resourceCulture);
            }
        }
        
        internal static string ResourceText105 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33415), resourceCulture);
            }
        }
        
        internal static string ResourceText106 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33465), resourceCulture);
            }
        }
        
        internal static string ResourceText107 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33499), resourceCulture);
            }
        }
        
        internal static string ResourceText108 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33533), resourceCulture);
            }
        }
        
        internal static string ResourceText109 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33055), resourceCulture);
            }
        }
        
        internal static string ResourceText110 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33073), resourceCulture);
            }
        }
        
        internal static string ResourceText111 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33106), resourceCulture);
            }
        }
        
        internal static string ResourceText112 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33139), resourceCulture);
            }
        }
        
        internal static string ResourceText113 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33172), resourceCulture);
            }
        }
        
        internal static string ResourceText114 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33205), resourceCulture);
            }
        }
        
        internal static string ResourceText115 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33238), resourceCulture);
            }
        }
        
        internal static string ResourceText116 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33271), resourceCulture);
            }
        }
        
        internal static string ResourceText117 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(32808), resourceCulture);
            }
        }
        
        internal static string ResourceText118 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(32841), resourceCulture);
            }
        }
        
        internal static string ResourceText119 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(32871), resourceCulture);
            }
        }
        
        internal static string ResourceText120 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(32917), resourceCulture);
            }
        }
        
        internal static string ResourceText121 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(32975), resourceCulture);
            }
        }
        
        internal static string ResourceText122 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(33017), resourceCulture);
            }
        }
        
        internal static string ResourceText123 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36637), resourceCulture);
            }
        }
        
        internal static string ResourceText124 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36657), resourceCulture);
            }
        }
        
        internal static string ResourceText125 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36693), resourceCulture);
            }
        }
        
        internal static string ResourceText126 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36731), resourceCulture);
            }
        }
        
        internal static string ResourceText127 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36752), resourceCulture);
            }
        }
        
        internal static string ResourceText128 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36789), resourceCulture);
            }
        }
        
        internal static string ResourceText129 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36842), resourceCulture);
            }
        }
        
        internal static string ResourceText130 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36367), resourceCulture);
            }
        }
        
        internal static string ResourceText131 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36388), resourceCulture);
            }
        }
        
        internal static string ResourceText132 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36441), resourceCulture);
            }
        }
        
        internal static string ResourceText133 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36510), resourceCulture);
            }
        }
        
        internal static string ResourceText134 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36584), resourceCulture);
            }
        }
        
        internal static string ResourceText135 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36126), resourceCulture);
            }
        }
        
        internal static string ResourceText136 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36174), resourceCulture);
            }
        }
        
        internal static string ResourceText137 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36219), resourceCulture);
            }
        }
        
        internal static string ResourceText138 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36264), resourceCulture);
            }
        }
        
        internal static string ResourceText139 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36293), resourceCulture);
            }
        }
        
        internal static string ResourceText140 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36338), resourceCulture);
            }
        }
        
        internal static string ResourceText141 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35887), resourceCulture);
            }
        }
        
        internal static string ResourceText142 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35932), resourceCulture);
            }
        }
        
        internal static string ResourceText143 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35977), resourceCulture);
            }
        }
        
        internal static string ResourceText144 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36006), resourceCulture);
            }
        }
        
        internal static string ResourceText145 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36060), resourceCulture);
            }
        }
        
        internal static string ResourceText146 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(36082), resourceCulture);
            }
        }
        
        internal static string ResourceText147 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35630), resourceCulture);
            }
        }
        
        internal static string ResourceText148 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35674), resourceCulture);
            }
        }
        
        internal static string ResourceText149 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35702), resourceCulture);
            }
        }
        
        internal static string ResourceText150 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35745), resourceCulture);
            }
        }
        
        internal static string ResourceText151 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35804), resourceCulture);
            }
        }
        
        internal static string ResourceText152 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35831), resourceCulture);
            }
        }
        
        internal static string ResourceText153 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35362), resourceCulture);
            }
        }
        
        internal static string ResourceText154 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35392), resourceCulture);
            }
        }
        
        internal static string ResourceText155 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35438), resourceCulture);
            }
        }
        
        internal static string ResourceText156 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35468), resourceCulture);
            }
        }
        
        internal static string ResourceText157 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35498), resourceCulture);
            }
        }
        
        internal static string ResourceText158 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35523), resourceCulture);
            }
        }
        
        internal static string ResourceText159 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35580), resourceCulture);
            }
        }
        
        internal static string ResourceText160 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35093), resourceCulture);
            }
        }
        
        internal static string ResourceText161 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35150), resourceCulture);
            }
        }
        
        internal static string ResourceText162 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35175), resourceCulture);
            }
        }
        
        internal static string ResourceText163 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35216), resourceCulture);
            }
        }
        
        internal static string ResourceText164 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35273), resourceCulture);
            }
        }
        
        internal static string ResourceText165 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35298), resourceCulture);
            }
        }
        
        internal static string ResourceText166 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34843), resourceCulture);
            }
        }
        
        internal static string ResourceText167 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34896), resourceCulture);
            }
        }
        
        internal static string ResourceText168 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34952), resourceCulture);
            }
        }
        
        internal static string ResourceText169 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(34976), resourceCulture);
            }
        }
        
        internal static string ResourceText170 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35032), resourceCulture);
            }
        }
        
        internal static string ResourceText171 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(35056), resourceCulture);
            }
        }
        
        internal static string ResourceText172 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46888), resourceCulture);
            }
        }
        
        internal static string ResourceText173 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46912), resourceCulture);
            }
        }
        
        internal static string ResourceText174 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46968), resourceCulture);
            }
        }
        
        internal static string ResourceText175 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46992), resourceCulture);
            }
        }
        
        internal static string ResourceText176 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47048), resourceCulture);
            }
        }
        
        internal static string ResourceText177 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47081), resourceCulture);
            }
        }
        
        internal static string ResourceText178 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46602), resourceCulture);
            }
        }
        
        internal static string ResourceText179 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46636), resourceCulture);
            }
        }
        
        internal static string ResourceText180 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46669), resourceCulture);
            }
        }
        
        internal static string ResourceText181 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46702), resourceCulture);
            }
        }
        
        internal static string ResourceText182 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46735), resourceCulture);
            }
        }
        
        internal static string ResourceText183 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46752), resourceCulture);
            }
        }
        
        internal static string ResourceText184 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46785), resourceCulture);
            }
        }
        
        internal static string ResourceText185 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46818), resourceCulture);
            }
        }
        
        internal static string ResourceText186 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46339), resourceCulture);
            }
        }
        
        internal static string ResourceText187 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46372), resourceCulture);
            }
        }
        
        internal static string ResourceText188 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46425), resourceCulture);
            }
        }
        
        internal static string ResourceText189 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46462), resourceCulture);
            }
        }
        
        internal static string ResourceText190 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46483), resourceCulture);
            }
        }
        
        internal static string ResourceText191 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46536), resourceCulture);
            }
        }
        
        internal static string ResourceText192 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46573), resourceCulture);
            }
        }
        
        internal static string ResourceText193 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46091), resourceCulture);
            }
        }
        
        internal static string ResourceText194 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46121), resourceCulture);
            }
        }
        
        internal static string ResourceText195 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46135), resourceCulture);
            }
        }
        
        internal static string ResourceText196 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46165), resourceCulture);
            }
        }
        
        internal static string ResourceText197 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46195), resourceCulture);
            }
        }
        
        internal static string ResourceText198 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46225), resourceCulture);
            }
        }
        
        internal static string ResourceText199 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46271), resourceCulture);
            }
        }
        
        internal static string ResourceText200 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46301), resourceCulture);
            }
        }
        
        internal static string ResourceText201 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46323), resourceCulture);
            }
        }
        
        internal static string ResourceText202 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45865), resourceCulture);
            }
        }
        
        internal static string ResourceText203 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45903), resourceCulture);
            }
        }
        
        internal static string ResourceText204 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45925), resourceCulture);
            }
        }
        
        internal static string ResourceText205 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45979), resourceCulture);
            }
        }
        
        internal static string ResourceText206 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46001), resourceCulture);
            }
        }
        
        internal static string ResourceText207 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(46039), resourceCulture);
            }
        }
        
        internal static string ResourceText208 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45581), resourceCulture);
            }
        }
        
        internal static string ResourceText209 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45603), resourceCulture);
            }
        }
        
        internal static string ResourceText210 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45628), resourceCulture);
            }
        }
        
        internal static string ResourceText211 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45637), resourceCulture);
            }
        }
        
        internal static string ResourceText212 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45688), resourceCulture);
            }
        }
        
        internal static string ResourceText213 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45723), resourceCulture);
            }
        }
        
        internal static string ResourceText214 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45758), resourceCulture);
            }
        }
        
        internal static string ResourceText215 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45777), resourceCulture);
            }
        }
        
        internal static string ResourceText216 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45312), resourceCulture);
            }
        }
        
        internal static string ResourceText217 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45375), resourceCulture);
            }
        }
        
        internal static string ResourceText218 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45422), resourceCulture);
            }
        }
        
        internal static string ResourceText219 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45449), resourceCulture);
            }
        }
        
        internal static string ResourceText220 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45460), resourceCulture);
            }
        }
        
        internal static string ResourceText221 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45503), resourceCulture);
            }
        }
        
        internal static string ResourceText222 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45532), resourceCulture);
            }
        }
        
        internal static string ResourceText223 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45561), resourceCulture);
            }
        }
        
        internal static string ResourceText224 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45062), resourceCulture);
            }
        }
        
        internal static string ResourceText225 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45091), resourceCulture);
            }
        }
        
        internal static string ResourceText226 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45120), resourceCulture);
            }
        }
        
        internal static string ResourceText227 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45165), resourceCulture);
            }
        }
        
        internal static string ResourceText228 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45213), resourceCulture);
            }
        }
        
        internal static string ResourceText229 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45243), resourceCulture);
            }
        }
        
        internal static string ResourceText230 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45273), resourceCulture);
            }
        }
        
        internal static string ResourceText231 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45287), resourceCulture);
            }
        }
        
        internal static string ResourceText232 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48901), resourceCulture);
            }
        }
        
        internal static string ResourceText233 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48959), resourceCulture);
            }
        }
        
        internal static string ResourceText234 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(49001), resourceCulture);
            }
        }
        
        internal static string ResourceText235 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(49034), resourceCulture);
            }
        }
        
        internal static string ResourceText236 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(49067), resourceCulture);
            }
        }
        
        internal static string ResourceText237 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(49114), resourceCulture);
            }
        }
        
        internal static string ResourceText238 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48648), resourceCulture);
            }
        }
        
        internal static string ResourceText239 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48712), resourceCulture);
            }
        }
        
        internal static string ResourceText240 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48742), resourceCulture);
            }
        }
        
        internal static string ResourceText241 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48788), resourceCulture);
            }
        }
        
        internal static string ResourceText242 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48835), resourceCulture);
            }
        }
        
        internal static string ResourceText243 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48882), resourceCulture);
            }
        }
        
        internal static string ResourceText244 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48417), resourceCulture);
            }
        }
        
        internal static string ResourceText245 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48479), resourceCulture);
            }
        }
        
        internal static string ResourceText246 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48525), resourceCulture);
            }
        }
        
        internal static string ResourceText247 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48571), resourceCulture);
            }
        }
        
        internal static string ResourceText248 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48617), resourceCulture);
            }
        }
        
        internal static string ResourceText249 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48135), resourceCulture);
            }
        }
        
        internal static string ResourceText250 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48181), resourceCulture);
            }
        }
        
        internal static string ResourceText251 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48227), resourceCulture);
            }
        }
        
        internal static string ResourceText252 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48273), resourceCulture);
            }
        }
        
        internal static string ResourceText253 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48351), resourceCulture);
            }
        }
        
        internal static string ResourceText254 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48371), resourceCulture);
            }
        }
        
        internal static string ResourceText255 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47895), resourceCulture);
            }
        }
        
        internal static string ResourceText256 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47924), resourceCulture);
            }
        }
        
        internal static string ResourceText257 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47953), resourceCulture);
            }
        }
        
        internal static string ResourceText258 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47998), resourceCulture);
            }
        }
        
        internal static string ResourceText259 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48027), resourceCulture);
            }
        }
        
        internal static string ResourceText260 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48056), resourceCulture);
            }
        }
        
        internal static string ResourceText261 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48069), resourceCulture);
            }
        }
        
        internal static string ResourceText262 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(48098), resourceCulture);
            }
        }
        
        internal static string ResourceText263 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47623), resourceCulture);
            }
        }
        
        internal static string ResourceText264 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47676), resourceCulture);
            }
        }
        
        internal static string ResourceText265 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47697), resourceCulture);
            }
        }
        
        internal static string ResourceText266 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47734), resourceCulture);
            }
        }
        
        internal static string ResourceText267 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47787), resourceCulture);
            }
        }
        
        internal static string ResourceText268 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47808), resourceCulture);
            }
        }
        
        internal static string ResourceText269 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47844), resourceCulture);
            }
        }
        
        internal static string ResourceText270 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47384), resourceCulture);
            }
        }
        
        internal static string ResourceText271 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47420), resourceCulture);
            }
        }
        
        internal static string ResourceText272 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47440), resourceCulture);
            }
        }
        
        internal static string ResourceText273 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47476), resourceCulture);
            }
        }
        
        internal static string ResourceText274 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47506), resourceCulture);
            }
        }
        
        internal static string ResourceText275 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47536), resourceCulture);
            }
        }
        
        internal static string ResourceText276 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47593), resourceCulture);
            }
        }
        
        internal static string ResourceText277 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47106), resourceCulture);
            }
        }
        
        internal static string ResourceText278 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47160), resourceCulture);
            }
        }
        
        internal static string ResourceText279 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47198), resourceCulture);
            }
        }
        
        internal static string ResourceText280 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47220), resourceCulture);
            }
        }
        
        internal static string ResourceText281 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47274), resourceCulture);
            }
        }
        
        internal static string ResourceText282 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47287), resourceCulture);
            }
        }
        
        internal static string ResourceText283 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(47336), resourceCulture);
            }
        }
        
        internal static string ResourceText284 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42761), resourceCulture);
            }
        }
        
        internal static string ResourceText285 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42794), resourceCulture);
            }
        }
        
        internal static string ResourceText286 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42827), resourceCulture);
            }
        }
        
        internal static string ResourceText287 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42860), resourceCulture);
            }
        }
        
        internal static string ResourceText288 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42893), resourceCulture);
            }
        }
        
        internal static string ResourceText289 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42926), resourceCulture);
            }
        }
        
        internal static string ResourceText290 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42959), resourceCulture);
            }
        }
        
        internal static string ResourceText291 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42976), resourceCulture);
            }
        }
        
        internal static string ResourceText292 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42497), resourceCulture);
            }
        }
        
        internal static string ResourceText293 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42530), resourceCulture);
            }
        }
        
        internal static string ResourceText294 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42563), resourceCulture);
            }
        }
        
        internal static string ResourceText295 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42596), resourceCulture);
            }
        }
        
        internal static string ResourceText296 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42626), resourceCulture);
            }
        }
        
        internal static string ResourceText297 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42656), resourceCulture);
            }
        }
        
        internal static string ResourceText298 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42703), resourceCulture);
            }
        }
        
        internal static string ResourceText299 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42734), resourceCulture);
            }
        }
        
        internal static string ResourceText300 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42253), resourceCulture);
            }
        }
        
        internal static string ResourceText301 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42284), resourceCulture);
            }
        }
        
        internal static string ResourceText302 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42315), resourceCulture);
            }
        }
        
        internal static string ResourceText303 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42346), resourceCulture);
            }
        }
        
        internal static string ResourceText304 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42377), resourceCulture);
            }
        }
        
        internal static string ResourceText305 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42408), resourceCulture);
            }
        }
        
        internal static string ResourceText306 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42422), resourceCulture);
            }
        }
        
        internal static string ResourceText307 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42452), resourceCulture);
            }
        }
        
        internal static string ResourceText308 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42482), resourceCulture);
            }
        }
        
        internal static string ResourceText309 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42000), resourceCulture);
            }
        }
        
        internal static string ResourceText310 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42046), resourceCulture);
            }
        }
        
        internal static string ResourceText311 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42076), resourceCulture);
            }
        }
        
        internal static string ResourceText312 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42106), resourceCulture);
            }
        }
        
        internal static string ResourceText313 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42136), resourceCulture);
            }
        }
        
        internal static string ResourceText314 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42150), resourceCulture);
            }
        }
        
        internal static string ResourceText315 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42200), resourceCulture);
            }
        }
        
        internal static string ResourceText316 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(42234), resourceCulture);
            }
        }
        
        internal static string ResourceText317 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41756), resourceCulture);
            }
        }
        
        internal static string ResourceText318 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41822), resourceCulture);
            }
        }
        
        internal static string ResourceText319 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41858), resourceCulture);
            }
        }
        
        internal static string ResourceText320 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41910), resourceCulture);
            }
        }
        
        internal static string ResourceText321 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41965), resourceCulture);
            }
        }
        
        internal static string ResourceText322 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41476), resourceCulture);
            }
        }
        
        internal static string ResourceText323 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41531), resourceCulture);
            }
        }
        
        internal static string ResourceText324 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41554), resourceCulture);
            }
        }
        
        internal static string ResourceText325 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41609), resourceCulture);
            }
        }
        
        internal static string ResourceText326 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41632), resourceCulture);
            }
        }
        
        internal static string ResourceText327 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41671), resourceCulture);
            }
        }
        
        internal static string ResourceText328 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41726), resourceCulture);
            }
        }
        
        internal static string ResourceText329 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41237), resourceCulture);
            }
        }
        
        internal static string ResourceText330 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41267), resourceCulture);
            }
        }
        
        internal static string ResourceText331 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41297), resourceCulture);
            }
        }
        
        internal static string ResourceText332 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41355), resourceCulture);
            }
        }
        
        internal static string ResourceText333 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41381), resourceCulture);
            }
        }
        
        internal static string ResourceText334 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41439), resourceCulture);
            }
        }
        
        internal static string ResourceText335 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40969), resourceCulture);
            }
        }
        
        internal static string ResourceText336 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(40995), resourceCulture);
            }
        }
        
        internal static string ResourceText337 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41053), resourceCulture);
            }
        }
        
        internal static string ResourceText338 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41079), resourceCulture);
            }
        }
        
        internal static string ResourceText339 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41130), resourceCulture);
            }
        }
        
        internal static string ResourceText340 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41165), resourceCulture);
            }
        }
        
        internal static string ResourceText341 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(41184), resourceCulture);
            }
        }
        
        internal static string ResourceText342 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44810), resourceCulture);
            }
        }
        
        internal static string ResourceText343 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44836), resourceCulture);
            }
        }
        
        internal static string ResourceText344 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44894), resourceCulture);
            }
        }
        
        internal static string ResourceText345 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44936), resourceCulture);
            }
        }
        
        internal static string ResourceText346 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44962), resourceCulture);
            }
        }
        
        internal static string ResourceText347 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45020), resourceCulture);
            }
        }
        
        internal static string ResourceText348 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(45048), resourceCulture);
            }
        }
        
        internal static string ResourceText349 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44548), resourceCulture);
            }
        }
        
        internal static string ResourceText350 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44617), resourceCulture);
            }
        }
        
        internal static string ResourceText351 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44649), resourceCulture);
            }
        }
        
        internal static string ResourceText352 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44681), resourceCulture);
            }
        }
        
        internal static string ResourceText353 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44713), resourceCulture);
            }
        }
        
        internal static string ResourceText354 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44745), resourceCulture);
            }
        }
        
        internal static string ResourceText355 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44777), resourceCulture);
            }
        }
        
        internal static string ResourceText356 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44297), resourceCulture);
            }
        }
        
        internal static string ResourceText357 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44329), resourceCulture);
            }
        }
        
        internal static string ResourceText358 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44343), resourceCulture);
            }
        }
        
        internal static string ResourceText359 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44393), resourceCulture);
            }
        }
        
        internal static string ResourceText360 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44420), resourceCulture);
            }
        }
        
        internal static string ResourceText361 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44461), resourceCulture);
            }
        }
        
        internal static string ResourceText362 {
            get {
                return ResourceManager.GetString(global::ResourceLoading.ResourceLoader.LookupString(44470), resourceCulture);
            }
        }
    }
}
