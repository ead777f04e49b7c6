using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.Utils.ArcMap
{
    /// <summary>
    /// Allows getting ESRI ArcGIS interface contracts for all loaded ArcGIS UI Elements (Commands and Extensions)
    /// </summary>
    public class UIElementsFactory
    {
        private readonly IApplication _application;

        public UIElementsFactory(IApplication application)
        {
            _application=application;
        }

        #region Commands
        /// <summary>
        /// Returns a ctual ICommandItem for a given Uid
        /// </summary>
        /// <param name="uid">Command's Uid (COM GUID)</param>
        /// <returns>An ICommandItem interface contract for the command</returns>
        public ICommandItem GetObjectByUID(string uid)
        {
            ICommandItem ret = null;
            try
            {
                UID type = new UIDClass { Value = uid };
                ret = GetObjectByUID(type);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, StringLookup.blr("", 59268), uid);
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Get Command for Uid
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public ICommandItem GetObjectByUID(UID uid)
        {
            if (uid == null)
                return null;

            try
            {
                return _application.Document.CommandBars.Find(uid, false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, StringLookup.blr("", 59268), uid.Value);
                return null;
            }
        }
        #endregion

        #region Extensions
        /// <summary>
        /// Returns an IExtension for a given Uid for ArcGIS Extensions
        /// </summary>
        /// <typeparam name="T">Type of the extension returned</typeparam>
        /// <param name="uid">ArcGIS GUID (COM) for the extension</param>
        /// <returns>An instance of type T casted to IExtension contract if the extension exists, null otherwise</returns>
        public T GetExtensionByUID<T>(string uid) where T : class, IExtension
        {
            T ret = null;
            try
            {
                UID type = new UIDClass { Value = uid };
                ret = _application.FindExtensionByCLSID(type) as T;
                return ret;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, StringLookup.blr("", 61453), uid);
                ret = null;
                return ret;
            }
        }
        #endregion

        #region Customize dialog helpers
        /// <summary>
        /// Helper to add a predifined command or Toolbar
        /// </summary>
        /// <param name="bar">Reference to the Container Toolbar or Menu</param>
        /// <param name="index">Index where to add the command when placed inside a Container</param>
        /// <param name="group">Determines if the command or toolbar should start a new menu group or Toolbar division</param>
        /// <param name="uidValue">ArcGIS Guid of the element</param>
        /// <returns>An interface reference to the newly created element</returns>
        public static ICommandItem AddCommandInBar(ICommandBar bar,
            object index,
            bool group,
            string uidValue)
        {
            UID uid = new UIDClass();
            uid.Value = uidValue;
            if (bar.Find(uid, true) != null)
                return null;
            ICommandItem ret = bar.Add(uid, ref index);
            ret.Group = group;
            return ret;
        }
        
        /// <summary>
        /// Helper to add a predifined command or Toolbar
        /// </summary>
        /// <param name="bar">Reference to the Container Toolbar or Menu</param>
        /// <param name="uId">ArcGIS Guid of the element</param>
        /// <param name="group">Determines if the command or toolbar should start a new menu group or Toolbar division</param>
        /// <param name="parentUid">ArcGIS Guid of the parent element(menu/toolbar).NOTE the element should already be a child of the parent element.</param>
        /// <param name="replace">Determines if after adjusting the place where the element is added all siblings elements after it should be replaced or just shifted to accomodate the new inserted element (false) </param>
        /// <returns></returns>
        public static ICommandItem AddCommandInBar(ICommandBar bar,
            string uId,
            bool group,
            string parentUid,
            bool replace)
        {
            if(bar == null) return null;
            UID idUid = new UIDClass();
            idUid.Value = uId;
            ICommandItem actual = bar.Find(idUid, true);
            if (actual != null)
                actual.Delete();
            if (string.IsNullOrEmpty(parentUid))
            {
                return AddCommandInBar(bar, 0, group, uId);
            }
            UID parentUidV = new UIDClass();
            parentUidV.Value = parentUid;
            if (bar.Find(parentUidV, true) == null)
            {
                return AddCommandInBar(bar, 0, group, uId);
            }
            ICommandItem ret = null;
            object index = Type.Missing;
            int i = bar.Count;
            while (i-- > 0)
            {
                ICommandItem item = bar[0];
                bool wasGroup = item.Group;
                item.Delete();
                if (string.Equals(item.ID.Value.ToString(), parentUid, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!replace)
                    {
                        bar.Add(item.ID, ref index).Group = wasGroup;
                    }
                    ret = AddCommandInBar(bar, index, group, uId);
                }
                else
                {
                    bar.Add(item.ID, ref index).Group = wasGroup;
                }
            }            
            return ret;
        }
        #endregion

        /// <summary>
        /// Refresh's the button's Icon (can be used to Simulate enable/default/disable icons)
        /// </summary>
        /// <param name="commandId"></param>
        public void RefreshBitmap(string commandId)
        {
            UID uid = new UIDClass { Value = commandId };
            IApplicationRefreshBitmap refresher = _application as IApplicationRefreshBitmap;
            if (refresher != null)
                refresher.RefreshBitmap(uid);
            ICommandItem command = GetObjectByUID(uid);
            if (command != null)
                command.Refresh();
        }
    }
}
