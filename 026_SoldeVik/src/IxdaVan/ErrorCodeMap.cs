/*
 * Turns a function name into a numeric function identifier by looking it up in a static
 * dictionary, and rethrows lookup failures as argument exceptions. Every key and every exception
 * message comes from StringLookup.Decrypt, called with a text and a number, so the exact stored
 * keys depend on that method. The dictionary is filled once by its field initializer before the
 * class is first used, and afterwards it is only read.
 */
namespace IxdaVan
{
	/// <summary>
	/// Holds no instance state. The private map is shared by every caller, and nothing in this
	/// class writes to it after initialization, so lookups never change it.
	/// </summary>
	internal static class ErrorCodeMap
	{
		/// <summary>
		/// Returns the identifier stored for functionName. The dictionary uses the default string
		/// comparer, so matching is exact and case-sensitive: a name that differs only in letter
		/// case is not found. Null and unknown names never return a value. Each raises an exception
		/// whose InnerException is the original dictionary exception.
		/// </summary>
		public static int LookupErrorCode(string functionName)
		{
			// The try covers only the indexer read, so the two catch blocks translate dictionary
			// errors and nothing else.
			try
			{
				// A hit returns the stored int unchanged; for example, a key stored with 10000
				// returns 10000. The indexer throws ArgumentNullException for a null key and
				// KeyNotFoundException for a missing one, and the handlers below map these one to
				// one.
				return errorCodes[functionName];
			}
			catch (System.ArgumentNullException ex)
			{
				// Rethrown as a new ArgumentNullException. The two-argument constructor takes a
				// message and an inner exception, so the decrypted text becomes the message, not
				// the parameter name.
				throw new System.ArgumentNullException(StringLookup.Decrypt("ExtractVRFunctionId called with a null argument. (Expects: .NET VendorReport function name)", 59339), ex);
			}
			catch (System.Collections.Generic.KeyNotFoundException ex2)
			{
				// Reached when the key is absent, for example a name with a typo or different
				// casing. The KeyNotFoundException becomes an ArgumentOutOfRangeException, so
				// callers must catch that type rather than KeyNotFoundException.
				throw new System.ArgumentOutOfRangeException(StringLookup.Decrypt("No function identifier found for the given function name.", 58725), ex2);
			}
		}

		/// <summary>
		/// The collection initializer calls Add for each pair, and Add throws when a key is already
		/// present. Every decrypted key must therefore be distinct, or static initialization throws
		/// TypeInitializationException. Several text arguments repeat with different numbers, so
		/// whether the keys are distinct rests on what Decrypt returns. Values need not be
		/// distinct: 10044, 10045 and 10206 each appear more than once, so an identifier does not
		/// map back to a single name. All identifiers lie between 10000 and 10215, in no sorted
		/// order.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, int> errorCodes = new System.Collections.Generic.Dictionary<string, int>
		{
			{
				StringLookup.Decrypt("System.Windows.Application.Run", 60587),
				10000
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.SoldeVikUpdate.CancelAsync", 59546),
				10087
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.SoldeVikUpdate.UpdateExtensionsAsync", 63147),
				10086
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.Updater.Restart", 59847),
				10002
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.DataServicesClient.CheckForExtensionUpdatesAsync", 61550),
				10009
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.DataServicesClient.GetExtensionsAsync", 58620),
				10073
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.DataServicesClient.GetExtensionsAsync", 61561),
				10054
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.DataServicesClient.CheckForClientUpdate", 58661),
				10001
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.DataServicesClient.CheckForClientUpdateAsync", 61793),
				10068
			},
			{
				StringLookup.Decrypt("SoldeVik.Updater.DataServicesClient.CheckForExtensionUpdates", 62329),
				10012
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.GetSearchResults", 58749),
				10210
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetExtensions", 63599),
				10020
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSearchList", 60355),
				10021
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSearchResult", 60331),
				10044
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSearchResult", 60615),
				10044
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSearchResult", 59414),
				10044
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetExtensionType", 63544),
				10015
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSearchResultsAtLeastTwoWords", 63478),
				10082
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.DoSearch", 63620),
				10208
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.OpenExtension", 62984),
				10209
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.GetApplicablePlatforms", 58064),
				10204
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.AddTags", 57609),
				10212
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSearchResults", 63424),
				10037
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetMostViewedExtensions", 59533),
				10053
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetDetails", 57882),
				10016
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.RateClicked", 59526),
				10206
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowExtensionsListClicked", 60126),
				10206
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowExtensionsSearchClicked", 59026),
				10206
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.RateAndReviewClicked", 57445),
				10206
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetHistoryListForCurrentUser", 63036),
				10034
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetMostRecentExtensions", 58317),
				10045
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetMostViewedExtensions", 60574),
				10045
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetNewlyUpdatedExtensions", 61926),
				10045
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.SearchPlatform.HandleMostViewedExtensions", 60784),
				10066
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.ShowAccessControlForm", 58547),
				10205
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowRequestExtensionFormClicked", 61719),
				10036
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowRequestPaidExtensionsFormClicked", 61298),
				10071
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetSimilarExtensions", 63277),
				10038
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.FilterExtensionsFromRequestsList", 57481),
				10043
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.ForceUpgrade", 58627),
				10079
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.AddPlatform", 58332),
				10207
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.RecordInstallTime", 59798),
				10088
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ListExtensions", 61883),
				10005
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowExtensionsInModalWindow", 62838),
				10096
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.GetApplicablePlatforms", 63640),
				10203
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowExtensionsInModalWindow", 63556),
				10097
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetMostRecentExtensions", 63028),
				10026
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetMostViewedExtensions", 63357),
				10027
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetRecentlyInstalledExtensions", 59103),
				10029
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetRequestedExtensionsList", 61862),
				10028
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ShowURL", 59672),
				10089
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.InstallPlatformConfirmClicked", 63514),
				10055
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetExtensionsCommentsForListView", 61109),
				10011
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.DeleteReviewButtonClicked", 63453),
				10051
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetPostedCommentsForListView", 59193),
				10065
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.LoadRatingsAndReviews", 61420),
				10080
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetReviewForCurrentUser", 59106),
				10052
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.AddOrUpdateReviewForCurrentUser", 62468),
				10049
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetReviewInformationsForCurrentFilter", 57441),
				10050
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.DisplayExtensionDetails", 57394),
				10040
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.SendReport", 63307),
				10041
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.ForceNoCacheRefresh", 58926),
				10010
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.SimilarExtensionsFinished", 58780),
				10085
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.GetFullRequestInformations", 59050),
				10039
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.SearchForPlatforms", 63195),
				10211
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.SaveAndUploadChanges", 61868),
				10213
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Design.AccessControl.AddLinks", 58481),
				10214
			},
			{
				StringLookup.Decrypt("SoldeVik.Productivity.Core.ListExtensions.RefreshExtensionsList", 62644),
				10215
			}
		};
	}
}
