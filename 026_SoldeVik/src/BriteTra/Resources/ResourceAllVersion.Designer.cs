namespace BriteTra.Resources {
    public partial class Resource {
        
        public static string MxdInfoArcMapFileFilter {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("wh+FH2kqlFJ_BfRNv5QL94xbxdbx5UuK_IrZNGVzBe3coxv2YvtLthI8Y + bVHcIdWpfA / hduE5 / JTer / p9oVKovG / 9Rw ==", 59166), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrAuthor {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf8fkuwld + kgiKb9lXqbcQ + HYQuy3vPw52dZ9Wo3G5IU6c6kJdjw =", 58367), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrCategory {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nfsG + wWrJtIsov3azGRgxgdg / Qs + u2lo4qVK9EgQQNuE=", 60786), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrComment {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nfsG + wWrJtIsov3azGRgxgdg / Qs + u2lo4+cbFpvuXGE =", 60302), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrCredits {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf8fkuwld + kgiKb9lXqbcQ + HYQuy3vPw52dZ9Wo3G5IU6c6kJdjw =", 59736), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrDateAccessed {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf8aDwSYdXYSYxzrs0zYmfx1OVVPtBo8C9FEczhRE9d4o=", 63283), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrDateCreated {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nfpspZFu0amto74ba1tX99W9DJbaYdlyKTGVlx2xPxoqk=", 61820), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrDateExported {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nfpu7nRUo1kjvvgWtRapSiDTGy65D1X4bvXUximctit3w=", 60164), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrDateModified {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf9E95tGBFYUfvPitFPlghgtpVolx61DJ1wBYXOcwd7Y=", 60016), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrDatePrinted {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf8Uc/thw/+Yb68CYJysCrjaiCtfHVGDMZFgJL8kUNPdg=", 59748), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrDateSaved {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf1i51BOkyHL8y2BpD4qeoiW2hHmmrASqiguM=", 62776), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrHyperlink {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf995hIB9GWAmAi + aUUiZyGqf5H4qd + 4ZjuJV0lxNN4CI=", 59731), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrKeywords {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nff95p7s + yobnDhI / Ih88De8Yg = ", 63283), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrRelPath {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nff8D + zPE9Rfly35xJa2rBlPKrUYcJWUdWGiI=", 57420), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrSavePreview {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf8LwazpF9cLon8pnG8LUG1v / S6FXRXsBdkbYcZOAT2bS9M9SlG4J8nfnkT4ME / JtLrt + empkwmB96uEyghpEwEk0rWgnupb7WE=", 63495), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrStyle {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nfwY1vdDXGgIMKi + bLbZD7cHCSFNslepy5Cwso=", 58000), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrSubject {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nfwemXaaW7onu5X7CF3pRLfraIlUHy9kl3I1c=", 62432), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrTemplate {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nffHwvfFWyF / WWv83H+PhhTCq8YXCW71glC8= ", 61064), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrTitle {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf9Hh1QOyDuNAe2LMYYRaH38lWqH5M2EaX3W0=", 58701), resourceCulture);
            }
        }
        
        public static string MxdInfoAttrVersion {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("rIVLGtFjLNHEGZNicFFBDYrSNx+6 / ViPF9nf96MHnhRNfjzdNWNTelJCueHZPkkQqyjlyqKk=", 61775), resourceCulture);
            }
        }
        
        public static string MxdInfoDataFrameName {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucCAyw0pjjxAohiBxxIqBf5IkOrwmYdqZtCYho8LWMb2c", 60019), resourceCulture);
            }
        }
        
        public static string MxdInfoDatasetName {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucLPCS4LaMwH7oRmSS8Fkt2T4dWB6k5fviPOd6tCfJ8D5", 59964), resourceCulture);
            }
        }
        
        public static string MxdInfoDate {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lale", 59888), resourceCulture);
            }
        }
        
        public static string MxdInfoDefaultGeodatabase {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucMMNIDounaZ5jaPHa5ssnfVuYvwnMGMC0z/ECx+rtmOt", 59097), resourceCulture);
            }
        }
        
        public static string MxdInfoDefragmentation {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucOANw0jUFQJ/ZvByDeww77M4Plwp7ZbvFdkSf6DzKL7O/Z2VSAcBhYEu38KMfnXF3w ==", 61881), resourceCulture);
            }
        }
        
        public static string MxdInfoDefragmentationIsFinished {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("8HfcpRVwPiVZH8O2WNVh+6vlVPW7BquirnjGKSckIOgmZwH0Rz93Q6dBXKbAgHbidAM0yxvy6QjXwKXmV46dPuBI9F3TpyvBJkLQfomMg9882Q==", 63477), resourceCulture);
            }
        }
        
        public static string MxdInfoDispalyUnits {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucOAKx1jc41kvLKzmAjyITPxlXT88p8MCsQq6fdAHrZnxQsR6", 62478), resourceCulture);
            }
        }
        
        public static string MxdInfoDocumentIsLoaded {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("8fScbr3EiPyrnvqXUwHTRIF9IyfRK43bbeURbgrzImiSuDiEkoj8J39+4IVNaqFjgA==", 61317), resourceCulture);
            }
        }
        
        public static string MxdInfoDocumentLoaded {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucAIslpH51L3eUTeb9BEeEia6ZKJ+k/Xrr+uLPdOaPBRxXpZA", 63479), resourceCulture);
            }
        }
        
        public static string MxdInfoExtent {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucPFI4h+kmOOlE0OktCMIfpE=", 62546), resourceCulture);
            }
        }
        
        public static string MxdInfoFeatureCountInLayer {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("85CWOIg0DLfiAOlMaE4aRhMVnG+gcC0VSSLq2WyzsJ5NIeLhl/EaM3eXB2+ND2MJITJ09+I=", 62559), resourceCulture);
            }
        }
        
        public static string MxdInfoFieldCount {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNBp8dEgLCRJabscHt6F3lA=", 63242), resourceCulture);
            }
        }
        
        public static string MxdInfoFieldTransparency {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("600i11xusqPyLzH0Ve2C9DBS2t1RKI7xm + XyBGfDVmKFlaiinWlzqJdKn0gPSCM1u", 61820), resourceCulture);
            }
        }
        
        public static string MxdInfoFile {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucA==", 61932), resourceCulture);
            }
        }
        
        public static string MxdInfoGeneralInfo {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("ShepG01nO9YLreektSVd2832HAETEiyaXYjkEriDyvc=", 57507), resourceCulture);
            }
        }
        
        public static string MxdInfoGeometryType {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8laluc+8Z66lbNhgVad0tyB/Yrsg=", 58832), resourceCulture);
            }
        }
        
        public static string MxdInfoHasMValue {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("mBB9hrZgyj3BV2Zhj1wRkxSjU+gzCafEAgBJ7flE/YI=", 58104), resourceCulture);
            }
        }
        
        public static string MxdInfoHasZValue {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucKQrRETlqeEp/YAWXu7gb34=", 59802), resourceCulture);
            }
        }
        
        public static string MxdInfoInitialData {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucO0/wRrGX/8YWEKKMJMLm20Z1z06/v51rm6RqK7P66ay", 62418), resourceCulture);
            }
        }
        
        public static string MxdInfoInnerJoin {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucHjqYDTz4WzcMqwcoKNAPuo=", 58962), resourceCulture);
            }
        }
        
        public static string MxdInfoJoinField {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("dNd427uy4chjmHJCkXzY8EcyOXGTFGRs3fmyo5kRe30=", 58809), resourceCulture);
            }
        }
        
        public static string MxdInfoJoinTable {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("kX65yzSFzWrhjkLQ7CAMf/P/l49dBQeyeKmidAEXuyg=", 57593), resourceCulture);
            }
        }
        
        public static string MxdInfoJoinTables {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("lCUag1Pd+BRog9K45Iowj/gRoBPkLJSTZl1m2fApV0Q=", 57501), resourceCulture);
            }
        }
        
        public static string MxdInfoJoinType {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNhyHtgatEtNYJ+1fR9pnh8=", 61485), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerCredits {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucEmmajEpLz2CKjbDOFKPD1w=", 59659), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerDefinitionQuery {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucH5oD0/tRVLtXhxEzrZy7ipWmgf7bG6yEG4ecYClN4J+1wk2JHZ9+I4TpcI=", 62943), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerDescription {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucD+h4Hy/tr/2wireE6Tr/Ek=", 57440), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerEnableTiming {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucHBfIsatFhXTxM3rHx7ewe8=", 62026), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerLabeled {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucGPNJHZxzB1m0r1ldaLt2C4=", 58473), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerMaxScale {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNHhease1SCHxlNnh/hob0k=", 63187), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerMinScale {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucMBfQ2HBRPBirct2gKkA1cI=", 60236), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerName {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucLRauGQ3vdmt7ENpDflKaMI=", 62343), resourceCulture);
            }
        }
        
        public static string MxdInfoLayers {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucJkaPYnqoxORL6Mm+Rua+U8=", 58789), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerTransparency {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("600i11xusqPyLzH0Ve2C9ECV6u+pHfaD9QUB15akNfCOyL2GcQnKT0lYICI8Ze9Zc", 61716), resourceCulture);
            }
        }
        
        public static string MxdInfoLayerVisible {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNi28PpzyXBF3DZJ3nM3660=", 61359), resourceCulture);
            }
        }
        
        public static string MxdInfoMapCredits {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNMK9ZRJ4G/UDaRa0Xv83Po=", 62945), resourceCulture);
            }
        }
        
        public static string MxdInfoMapDescription {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucGEs52Hz0E/QitDgDsk1OKoNOsKDeeMgXDi0CCsw7YSp", 62221), resourceCulture);
            }
        }
        
        public static string MxdInfoMaps {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucHu501uYoDCTnmsPCBFGnBI=", 59033), resourceCulture);
            }
        }
        
        public static string MxdInfoMapUnits {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucKm7mpT/GKQYSRfYCrGXeJw=", 62163), resourceCulture);
            }
        }
        
        public static string MxdInfoMxdOpening {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucCAm7JAaNI3UnMK3/FeNH9E=", 60002), resourceCulture);
            }
        }
        
        public static string MxdInfoNoneScale {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucLsHvPwE27fDL2A6hPOzRpA=", 58149), resourceCulture);
            }
        }
        
        public static string MxdInfoOuterJoin {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucB2gbUq2mtXfl6H3epCGTnc=", 57847), resourceCulture);
            }
        }
        
        public static string MxdInfoPath {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8laluc+f+GJapc5AVr0xt8hhjlcY=", 60427), resourceCulture);
            }
        }
        
        public static string MxdInfoProperty {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucO8gAmIJMqpOptKgSS2sp6k=", 61212), resourceCulture);
            }
        }
        
        public static string MxdInfoRasterizingGroupSublayer {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucG6GrB+k5PG9M0wYPq1mzZo0Aj5e35JWxQ/hkFkFuJhQ98fV6EPY0ATgx3yT", 60931), resourceCulture);
            }
        }
        
        public static string MxdInfoRasterizingLayers {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucG0YRPdRlTLhYg2dX07vwEFerLNc4XBX2VIcEVZG2EpT", 63276), resourceCulture);
            }
        }
        
        public static string MxdInfoRasterLayer {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucLlbI86+uu3smeOum+EbFWI=", 61653), resourceCulture);
            }
        }
        
        public static string MxdInfoRasterSublayer {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucDqX9GIamPh4H/HsmCORign4VAJSCbwpYqUxKDGxp+4e", 58695), resourceCulture);
            }
        }
        
        public static string MxdInfoRasterSymbol {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucHhCnon1bhjE6M+M3M7Vsu4=", 63655), resourceCulture);
            }
        }
        
        public static string MxdInfoReferenceScale {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucEM95gBwPzBxE2X1oJrBLOs=", 62007), resourceCulture);
            }
        }
        
        public static string MxdInfoRelatedField {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("pG8g3NhU2qydWDVUxhSmYfoLCCYqrP6lMjbXIUTRh/I=", 63639), resourceCulture);
            }
        }
        
        public static string MxdInfoRelatedTable {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("kX65yzSFzWrhjkLQ7CAMf52MVOgjomr/IrYu16lH2bw=", 59974), resourceCulture);
            }
        }
        
        public static string MxdInfoRelationshipClasses {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucG951bqgCCYTnZoSQ+mv+aWmFoj4TXRG3YXLRPlJUG3q", 62388), resourceCulture);
            }
        }
        
        public static string MxdInfoRotation {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNhGdui5OLqWPiurO7HBlwU=", 63482), resourceCulture);
            }
        }
        
        public static string MxdInfoSaveButton {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("Bwcz+q9EnnRHsuThTqXR461adu2OncDPaCAsradydUE=", 60310), resourceCulture);
            }
        }
        
        public static string MxdInfoSaveToFileFilter {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("ja4+6gDyK+nuA1/i/Z6LGeSMDx95M3BxVXwFgydgPFCzt6gEofP0x6SJjJZC2mr8yPA3kQZEFkchfR + Iq4zYdA ==", 59769), resourceCulture);
            }
        }
        
        public static string MxdInfoSpatialReference {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucNt4L/tlQcmtnK23EXM+jpI=", 59806), resourceCulture);
            }
        }
        
        public static string MxdInfoSublayerFieldTransparency {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucOYn81nLZlt/wQtsey2J3vV0hjHVGO4UqLk+a/pmG5Q4d2oP+jMhCL2tOZgD6buwuw ==", 62146), resourceCulture);
            }
        }
        
        public static string MxdInfoSublayerRasterSymbol {
            get {
                return ResourceManager.GetString(StringLookup.Decrypt("YDpD6QzgCth+s4g8lalucMPKEpBKNoUbdJX46ZoEzHVIn7Ygg2RcfLDKHjd3paRHJvcwJZgkQwEwfrOJE3J8Yg ==", 63180), resourceCulture);
            }
        }
    }
}
