/*
 * Wraps the ArcGIS single sign-on object for one portal URL and caches the user name and token it
 * reports. The constructor and every IsSignedIn call read the current token again through
 * GetToken, so the sign-in state is fetched each time rather than remembered. GetAccessToken and
 * SignOut2 both go through IsSignedIn. RequestToken passes the application window handle to the
 * sign-on object and stores what comes back, returning it as a SignOnResult.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.SystemUI;
    using System;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline;

    /// <summary>
    /// Class to manage signin to an ArcGIS Online portal
    /// </summary>
    public class ArcGisSession
    {
        /// <summary>
        /// Both fields become null if reading the token throws; the IsNullOrEmpty checks treat that
        /// the same as empty.
        /// </summary>
        private string _AccessToken = "";
        private string _AccessName = "";

        private readonly Uri PortalUrl;        

        internal ArcGisSession(Uri portalUrl)
        {
            PortalUrl = portalUrl;
            // Reads the sign-on state at once, so the fields are filled from construction onward.
            GetToken();
        }

        public Uri PortalUri
        {
            get { return PortalUrl; }
        }

        internal void ResetState()
        {
        }

        /// <summary>
        /// Validate current signin and refresh token if it has expired
        /// </summary>
        /// <returns></returns>
        public bool IsSignedIn()
        {
            // Queries the sign-on object again on each call, so the answer reflects its state at
            // that moment.
            GetToken();
            return (!string.IsNullOrEmpty(_AccessToken));
        }
        /// <summary>
        /// Returns the current access token
        /// </summary>
        /// <returns></returns>
        public string GetAccessToken()
        {
            // Because IsSignedIn refreshes first, a failed or missing token gives an empty string
            // here.
            if (!IsSignedIn()) return "";
            return _AccessName;
        }

        private void GetToken()
        {
            ResetState();

            try
            {
                string name = "";
                string pwd = "" ;
                int port = 20160;
                string token = "";
                new ArcGISSingleSignonClass().GetCurrentToken(ref name, ref pwd, ref port, ref token);

                _AccessName = name;
                _AccessToken = token;
            }
            catch (Exception e)
            {
                // Any failure clears both fields, which IsSignedIn then reports as signed out.
                _AccessToken = null;
                _AccessName  = null;
            }
        }

        public SignOnResult RequestToken()
        {
            ResetState();

            SignOnResult result = new SignOnResult();
            result.HasToken = false;
            result.Token = "";

            try
            {
                string name = "";
                string pwd = "";
                int port = 20160;
                string token = "";

                ArcGISSingleSignonClass signin = new ArcGISSingleSignonClass();
                signin.GetToken(ArcGisUtils.Application.hWnd, ref name, ref pwd, ref port, ref token);

                // Success is judged by a non-empty name, not by the token; on failure the cached
                // fields keep their previous values.
                bool isSuccess = !string.IsNullOrEmpty(name);
                if (isSuccess)
                {
                    _AccessToken = token;
                    _AccessName = name;
                    result.HasToken = isSuccess;
                    result.Token = name;
                }
            }
            catch (Exception)
            {
            }

            // If GetToken throws or returns no name, the result still has HasToken false and an
            // empty Token.
            return result;
        }
        /// <summary>
        /// Clear local user signin
        /// </summary>
        /// <returns></returns>
        public bool SignOut2()
        {
            ResetState();

            try
            {
                ArcGISSingleSignonClass signout = new ArcGISSingleSignonClass();
                signout.SignOut();
            }
            catch
            {
            }
            // Reads the token again after signing out, so true means the sign-on object no longer
            // reports one; an exception from SignOut is ignored and only this check decides the
            // result.
            return (!IsSignedIn());
        }

        public void Refresh()
        {
            ResetState();
        }
    }

    /// <summary>
    /// Mutable holder filled by RequestToken; its internal constructor means only code in this
    /// assembly can create one.
    /// </summary>
    public class SignOnResult
    {
        private bool bHasToken;
        private string sToken;

        internal SignOnResult()
        {
        }

        public bool HasToken
        {
            get
            {
                return bHasToken;
            }

            set
            {
                bHasToken = value;
            }
        }

        public string Token
        {
            get
            {
                return sToken;
            }

            set
            {
                sToken = value;
            }
        }
    }
}
