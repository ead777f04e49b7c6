namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtSplitLayerByAttributes_Confirmation_AddOutputs_FeatureLayers {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("geee\"%v|\u0081n\u0083c\u0088\u0081\u0086x", 62658), resourceCulture);
            }
        }
        
        public static string XtSplitLayerByAttributes_Confirmation_DontAddOutputs_FeatureClasses {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("ds/zfekfukhBtgsmuj0zjbbpmJ{#i3_,i|,\u007fe5bs;u1-", 59629), resourceCulture);
            }
        }
        
        public static string XtSplitLayerByAttributes_Confirmation_DontAddOutputs_FeatureLayers {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("e(!ed4q~x3Dr`g0jkkxw$::i6e4olx)uh~v2$?2pc:2:_=0!2?!$;>a^vpjiiEohc5je`iqjo(-.(zz#n", 62071), resourceCulture);
            }
        }
        
        public static string XtSplitLayerByAttributesOutputPage_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("ov44rq4q!yDb~bhzj{kBh:<|i0:w?e564oeh$aju/3)c)w^=ey", 59691), resourceCulture);
            }
        }

        public static string XtStringControl_ValueNotInAutoCompleteList {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("#q5k#|g/3%i)oc-k175ckao$k{bk/bc`kg!d=<;f*0=f98}", 58344), resourceCulture);
            }
        }
        
        public static string XtSystemInformationWindow_CopyToClipboard {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("$jofr~l}}2Ew{2`wy0ye$i91.,k<{s4r~{~ug'f5e*:nn;n!?8ek-es", 57591), resourceCulture);
            }
        }
        
        public static string XtSystemInformationWindow_CopyToClipboardError {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("t`t> hr1f;dj*k>c?cud#clcefa<aj>}%s?{,;?c8ak!$6*-*<i*;!=3<nkk{\u007fp-*SNVBX4UX4M29175:2#=f\u007f0d`199/?p5l#hjqso{.", 63627), resourceCulture);
            }
        }
        
        public static string XtSystemInformationWindow_SaveToFile {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("kk3=~(>bl0e/!s#{c3?!lc{f#%|*i0k!nk+>$c9:>5b8:d5>56on1q~", 61394), resourceCulture);
            }
        }
        
        public static string XtSystemInformationWindow_SaveToFileFilter {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("}kbmnikpj$(-SXNN1j{okw{~|,r-xql2~a<ti%lb`n$?%hftp?;ls1:m!tg2bc8nqmhm", 61735), resourceCulture);
            }
        }
        
        public static string XtSystemInformationWindow_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("nf,ju&2jk.]p?vaqrj|u%|n.s){y})+dci7}|e2g9hp237:f/<c2pd66<epz", 61188), resourceCulture);
            }
        }
        
        public static string XtTable2FileFieldsPage_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("x)2t'FuaSrr0udifoznv_:Q\\\\`\\\\]j}k7aj,is>iohmbcv}zig", 60822), resourceCulture);
            }
        }
        
        public static string XtTable2FileOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("gv.-zdvzv>~{}Uppj\u007fzrwb>hk8)*-f\"6c,7>7/$9509c!#9&2=d273mk|i5s0{ik~too|q8/mbaqlfcfV&V)>.\"k6g2j6x", 58828), resourceCulture);
            }
        }
        
        public static string XtTable2FileOptionsPage_TemplateSelector_QuickLinksLabel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("q|&-)K~nky3_zqyqhvkurs?rvx)s48j}i;g8u7~=8}4g|svgsz%a>fv|~dvtyv~ul{l", 59558), resourceCulture);
            }
        }
        
        public static string XtTableRestructureForm_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("nm't}|z:Gpv_t{zsy{&lukve{x2WW_42piwo7\\aa`k>l++pc~", 63456), resourceCulture);
            }
        }
        
        public static string XtTableRestructureForm_RunButton_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("}.3;m$x}~vk*Wl1:ef?;0h,I\\_267f2619)epp~v}eECPO?3<43+2/78jZoolkt", 58749), resourceCulture);
            }
        }
        
        public static string XtTableTemplateToXlsxOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("adac?{ezojfs~:JklcelbndNsp{q9ce8aba7/?g}mino?9>/?15!<e!4-6mtd,2fg`+b18mac{rs-f3##%*o*<w#", 57542), resourceCulture);
            }
        }
        
        public static string XtTocControl_Filter {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("+SjKkh~im>xtuq}t$,zq}woq2w+wq&0*ui}}lp4mo^j%,dby`,d}k9bb3=0`2c5a9a|l761-3,83f%`5y07(lrp#0z", 62864), resourceCulture);
            }
        }
        
        public static string XtUpdateNotificationWindow_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("+Tfju1{M{3Sbav%vj_wvi0<k;vr{u81d?50>=indh?7-,$&0)-$)$|<=M99=;98=5=01<9X4899o", 62172), resourceCulture);
            }
        }

        public static string XTUpdateNotificationWindow_DisableUpdateNotification {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("4}'r)wh,~0n%t)z&~vq~$5jzeKj`Fd|bz`r%$n8e+l&xow.}5m1u7d4~;v1yx/", 60218), resourceCulture);
            }
        }
        
        public static string XTUpdateNotificationWindow_DoNotNotifyAboutThisVersion {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("\u007fas{u{po+%,d%+tn8(hh.1/\u007fbj<t9u23\"e&|{\u007fj|x0?c018", 58588), resourceCulture);
            }
        }
        
        public static string XTUpdateNotificationWindow_Download {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("gxchmu+]}Zx|9jk62s-;1z?m}5}vz/7p|r)", 58315), resourceCulture);
            }
        }
        
        public static string XTUpdateNotificationWindow_InstalledVersion {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("jcj|id~sz~}P}|z8572e3=`59:uxqwre3?2=883?3?3F?q", 60870), resourceCulture);
            }
        }
        
        public static string XTUpdateNotificationWindow_NewVersion {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("jgun{rw^{{\u007f|`7;4g|zunkm:<;=23e999ffjduz\u007f|y/17+8o", 63047), resourceCulture);
            }
        }
        
        public static string XTUpdateNotificationWindow_SeeWhatsNew {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("%y}|)H{vyM|Gxau}~$<cy}mpmck43;1:i9;9ytey~a|+027)>", 61614), resourceCulture);
            }
        }
        
        public static string XtVariable_ExistingFieldWarning {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("\u007f1jy#ohob00j68e|}=febc%d)!<g?d$d!&6:a+1-9.<5b?a1?>8*<( If you do, you may lose existing data.\r\n\r\nDo you want to add this variable?", 63118), resourceCulture);
            }
        }
        
        public static string XtViewModelMessageSeverity_Error_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("#q}#~lk&W~}r`rd4/+?%>k(j(feh*?*<=|vzzp$+0$->!5", 58851), resourceCulture);
            }
        }
        
        public static string XtViewModelMessageSeverity_Info_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("hp~w+kspW{\u007falm186:/}=~px/6c7<:347753<:==883!", 61510), resourceCulture);
            }
        }
        
        public static string XtViewModelMessageSeverity_Warning_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("dq-|c|i,H|xspqt$'?-;'.#0/}bq989<'4km>;>?==<8<8<o", 60279), resourceCulture);
            }
        }
        
        public static string XtWizard_AddResults_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("nnu}`rO~{{}~|l|wphoyq8oqp?qs+<i|p!1)|=|x/'!$><;%;yy}o&8)/.)3^kjerW\\`fNRSV`fdybl4c<s/`!}}}e3889\"163é$2d7!pn?>9v", 59332), resourceCulture);
            }
        }
        
        public static string XtWizard_BackgroundButton_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("m c#~j(!7fwcgQ|g{{\\t~pp}|xxxrn/ss01%|usgqv,2$`4c<!4s7:88j42l22>3'77iokpZ]c`Qmz?052}}~h'21$2%+%*$#74*k&tcs(l>:<5062p", 58908), resourceCulture);
            }
        }
        
        public static string XtWizard_CancelButton_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt(" d }!h%p EtcpsaMzvvrMwtknos}niZ\"/4758?;>m9<>;?l-l<54)", 58688), resourceCulture);
            }
        }

        public static string XtWizard_CloseToolWindowOnRun_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("WVA>>=L?5988:<>>761#,?l<!-\",1{l665\"\";!`:\"9d2?  =!<0", 63004), resourceCulture);
            }
        }
        
        public static string XtWizard_Error_FailToMakePython {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("wd )blx|#03n/12&{(34(j+devhui~~so't~z{wj)}Z[VUSMR^Khj7kbg<:4?=:;`0=?07b7bcea4;;?9}nQSXVI", 59375), resourceCulture);
            }
        }
        
        public static string XtWizard_Error_FailToMakeReport {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("\u007f Q}}UQuupsuuXz}xumqpzmh~vl@;?33<91:1=(4'0204>&-.*<.%|s}vXNXOA", 57611), resourceCulture);
            }
        }
        
        public static string XtWizard_Error_FailToMakeScreenshot {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("k gl/~u|ia~:>;<>;<:+9>10}8=4~~l*/d?e:?#2a+\"4&9-{)\"{79>8;:81?7>>YJ}ybjcwrR_\\XV[m\"q26bjr( (?*)3p&5uxvt,&/8:>z", 57986), resourceCulture);
            }
        }
        
        public static string XtWizard_Error_FailToOpenCustomize {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("r f~Dtu!~stmsovqpnkyq}_\\rn^uVc/.-8!t4a$&cd?a=d7d5c#+ioslc`llb{`nNhs8rx", 60698), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Customize_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("::r+gvi(wpphzi/0}ijijihb|~ej&dd{?3>?&{{}(h}uxt~}&&kb#!-42;XP`f\\hn:0){\"e~f{x+}}q{l'p&`w%'\",slk)'!.", 59989), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Help_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57878), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Python_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62921), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Report_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60362), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Save_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58787), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Screenshot_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("p++*0qi/fM'k,l-.l&2(n18;`$aa3145+<ki\"x~<r7<$6bqon{wt}xyu%>/ehaaT+le0jl}p~yz8}83>3553>", 58579), resourceCulture);
            }
        }
        
        public static string XtWizard_Extras_Tutorial_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("r*+%~h?*\"/bjbr{x<#|`#~+-+kh>.|}zx}r>\"tu q77etb#- /kk30j4m;n;oha68bb&&$9fj:&*&)&8!)&s#c537). You can also tweak whether fields are defaulted.", 59464), resourceCulture);
            }
        }

        public static string XtWizard_FixErrors_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("fD3 43jii`~f>32c1102g;g(&}/k6<739,8=,<:^TNecdib,0;87168662()7608161mnm!20;`;1>>*rc~v2)", 58207), resourceCulture);
            }
        }
        
        public static string XtWizard_GeneralError_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("'~^tClVtbRk~dpcvtvqtyrq-kssz;ovyr/?|23:.nd-&$){{k\"8-)', v.", 58603), resourceCulture);
            }
        }
        
        public static string XtWizard_GeneralSuccess_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("|lr|{~*Tpgjqx1qqhvz{rvrtx..t}x8>?0}\"\"s.1r 56#ez,,$xz2pc;\"ljw}guk`;(<,/ 5550", 59432), resourceCulture);
            }
        }
        
        public static string XtWizard_GenericRunToolFailure_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("ddPsojt!xkb%eZjDb8Jfrduj_s7r|C6[N0Nq;#M38s8Q0!8@2@,\\7%;_-v8\\b`\\}d?<nj451oiy'4;xisDpy`otzlRri}mvFcqpet}OxbBzt,3%=P~n)<am%cmb}bl!@\"(vIF$~_=$\"=183;d*t5rls4>?2<&<:1Bp.ao-j1-pu/a*.l) Information to try to figure these out is found in the messages in the Results window below. Also, use 'Extras' above to check for help, or use the 'Feedback' button to contact us..", 58973), resourceCulture);
            }
        }
        
        public static string XtWizard_Incomplete_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("35jenkcb#!y1g4nt2z`$}adeay30?18%\"{718#18z:1 .$)+|", 60790), resourceCulture);
            }
        }
        
        public static string XtWizard_OpenOutputFolder {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("op}mt8}vo~jymnzyymvaXmzu<}/1}}m+m3?!2jdjbzfd5<3b h\"~k1*{g96/0.- 1#$$ :.d%&8((#0v*p,.$c3a", 61449), resourceCulture);
            }
        }
    }
}
