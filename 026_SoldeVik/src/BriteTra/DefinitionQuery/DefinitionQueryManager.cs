using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.EventManagers;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;
using BriteTra.UI.Dialogs;
using IxdaVan;
using static SoldeVik.Common.Licensing.License;

namespace BriteTra.DefinitionQuery
{
    /// <summary>
    /// Класс менеджера запросов.
    /// </summary>
    public sealed partial class DefinitionQueryManager
    {
        #region Поля

        /// <summary>
        /// Ссылка на приложение.
        /// </summary>
        private readonly IApplication application;

        #region События

        /// <summary>
        /// Подключённое событие получения активного представления карты.
        /// </summary>
        private IActiveViewEvents_Event activeViewEvents;

        private readonly List<IActiveViewEvents_Event> connectedActiveViewEvents =
            new List<IActiveViewEvents_Event>();
        
        #endregion

        /// <summary>
        /// Подключённое событие наличия расширения.
        /// </summary>
        private ExtensionEventManager extensionEventManager;

        /// <summary>
        /// События документа карты.
        /// </summary>
        private DocumentEventBridge documentEvents;

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает ссылку на документ карты.
        /// </summary>
        /// <returns>Ссылка на документ карты.</returns>
        public IMxDocument MxDocument
        {
            get
            {
                return application.Document as IMxDocument;
            }
        }
        
        /// <summary>
        /// Выбранный слой.
        /// </summary>
        /// <returns>Ссылка на выбранный слой.</returns>
        private IFeatureLayer GetSelectedLayer()
        {
            var document = MxDocument;

            if (document == null)
            {
                return null;
            }

            var layer = document.ContextItem as IFeatureLayer;

            return IsQueryableLayer(layer) ? layer : null;
        }

        /// <summary>
        /// Выбранные слои.
        /// </summary>
        /// <returns>Коллекция выбранных слоёв.</returns>
        private IEnumerable<IFeatureLayer> GetSelectedLayers()
        {
            var document = MxDocument;

            if (document == null)
            {
                return Enumerable.Empty<IFeatureLayer>();
            }

            var uid = new UIDClass
            {
                Value = typeof(IFeatureLayer).GUID.ToString(
                    StringLookup.Decrypt("", 61981))
            };

            return
                document.FocusMap.GetLayers(
                    uid, true, IsQueryableLayer).OfType<IFeatureLayer>();
        }

        #endregion

        #region Основные методы

        /// <summary>
        /// Проверяет, поддерживает ли слой определения запросов.
        /// </summary>
        /// <param name="layer">Проверяемый слой.</param>
        /// <returns>True, если слой поддерживает определения запросов и
        /// расширения.</returns>
        internal bool IsQueryableLayer(ILayer layer)
        {
            return layer is IFeatureLayerDefinition &&
                layer is ILayerExtensions;
        }

        /// <summary>
        /// Возбуждает исключение, если слой не поддерживает определения
        /// запросов.
        /// </summary>
        /// <param name="layer">Проверяемый слой.</param>
        private void EnsureQueryableLayer(IFeatureLayer layer)
        {
            if (!IsQueryableLayer(layer))
            {
                throw new ArgumentException(
                    Resource.DefinitionQueryManager_FeatureLayerRequired,
                    "layer");
            }
        }

        /// <summary>
        /// Перечислитель объектов класса <see cref="IFeature"/>.
        /// </summary>
        /// <param name="layer">Перечисляемый слой объектов.</param>
        /// <returns>Перечислитель объектов класса <see cref="IFeature"/>.
        /// </returns>
        private static IEnumerable<IFeature> EnumerateFeatures(IFeatureLayer layer)
        {
            IFeatureCursor cursor = null;
            try
            {
                cursor = layer.Search(new QueryFilterClass(), true);
                while (true)
                {
                    IFeature feature = cursor.NextFeature();
                    if (feature == null)
                    {
                        break;
                    }

                    yield return feature;
                }
            }
            finally
            {
                if (cursor != null)
                {
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        /// <summary>
        /// Возвращает диапазон всех объектов слоя.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <returns>Диапазон объектов слоя или null, если объектов с
        /// геометрией нет.</returns>
        private static IEnvelope GetExtent(IFeatureLayer layer)
        {
            IEnvelope extent = null;

            foreach (var feature in EnumerateFeatures(layer))
            {
                var shape = feature.Shape;

                if (!GeometryUtils.IsNullOrEmpty(shape))
                {
                    var envelope = shape.Envelope;

                    if (extent == null)
                    {
                        extent = envelope;
                    }
                    else
                    {
                        extent.Union(envelope);
                    }
                }
            }

            return extent;
        }
        
        /// <summary>
        /// Возвращает полный диапазон слоя, соответствующий указанным
        /// выражениям.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <param name="queries">Запросы.</param>
        /// <returns>Полный диапазон слоя, соответствующий указанным
        /// выражениям.</returns>
        public static IEnvelope GetFullExtent(
            IFeatureLayer layer, IEnumerable<string> queries)
        {
            IEnvelope fullExtent = null;

            if (layer is IFeatureLayerDefinition layerDefinition)
            {
                // Слой со всеми своими объектами
                var featureLayer = new ObjectCopyClass().
                    Copy(layer) as IFeatureLayer;

                var layerDef1 = featureLayer as IFeatureLayerDefinition;
                var hasEmptyExpressions = false;

                foreach (var query in queries)
                {
                    var query2 = query;

                    if (IsNullOrEmpty(ref query2))
                    {
                        if (hasEmptyExpressions)
                        {
                            continue;
                        }

                        hasEmptyExpressions = true;
                    }

                    try
                    {
                        layerDef1.DefinitionExpression = query2;
                    }
                    catch (Exception exception)
                    {
                        // Не удалось выполнить запрос ({0}) для слоя '{1}'
                        Logger.Error(exception,
                            Resource.DefinitionQueryManager_CantExecuteQueryForLayer,
                            query, featureLayer.Name);

                        continue;
                    }

                    var envelope = GetExtent(featureLayer);

                    if (envelope != null)
                    {
                        if (fullExtent == null)
                        {
                            fullExtent = envelope;
                        }
                        else
                        {
                            fullExtent.Union(envelope);
                        }
                    }
                }
            }

            return fullExtent;
        }

        /// <summary>
        /// Проверяет, пуста ли строка. Заданная строка обрезается.
        /// </summary>
        /// <param name="value">Строка.</param>
        /// <returns>True, если строка пуста.</returns>
        public static bool IsNullOrEmpty(ref string value)
        {
            // Строка не задана
            if (value == null)
            {
                return true;
            }

            // Строка задана, удаляем пробелы по краям
            value = value.Trim();

            return value.Length == 0;
        }

        #endregion

        #region Конструкторы и методы класса

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="application">Ссылка на приложение.</param>
        public DefinitionQueryManager(IApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            this.application = application;
        }

        /// <summary>
        /// Подключение расширения.
        /// </summary>
        private void ConnectExtension()
        {
            try
            {
                var helper = new IxdaVanExtensionHelper(application);

                extensionEventManager = new ExtensionEventManager(helper.ExtensionConfig);
                extensionEventManager.EnabledChanged +=
                    OnExtensionEnabledChanged;
            }
            catch (Exception exception)
            {
                // Не удалось подключиться к расширению
                Logger.Error(exception,
                    Resource.DefinitionQueryManager_CantConnectExtension);
            }
        }

        /// <summary>
        /// Обработчик изменения доступности расширения.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Данные события.</param>
        private void OnExtensionEnabledChanged(object sender, ExtensionEventArgs e)
        {
            if (!(e.Enabled ?? false))
            {
                Close();
            }
        }

        /// <summary>
        /// Отключение расширения.
        /// </summary>
        private void DisconnectExtension()
        {
            if (extensionEventManager != null)
            {
                extensionEventManager.EnabledChanged -=
                    OnExtensionEnabledChanged;
                extensionEventManager = null;
            }
        }

        /// <summary>
        /// Подключение событий документа карты.
        /// </summary>
        private void ConnectDocumentEvents()
        {
            documentEvents = new DocumentEventBridge(MxDocument);

            if (documentEvents != null)
            {
                documentEvents.SelectionChanged +=
                    OnLayersChanged;
                documentEvents.ViewReplaced +=
                    OnLayersChanged;
                documentEvents.CloseDocument +=
                    OnCloseDocument;
                documentEvents.NewDocument +=
                    OnNewDocument;
                documentEvents.ActiveViewChanged +=
                    OnActiveViewChanged;
            }
        }

        /// <summary>
        /// Отключение событий документа карты.
        /// </summary>
        private void DisconnectDocumentEvents()
        {
            var events = documentEvents;
            if (events != null)
            {
                documentEvents.SelectionChanged -=
                    OnLayersChanged;
                documentEvents.ViewReplaced -=
                    OnLayersChanged;
                documentEvents.CloseDocument -=
                    OnCloseDocument;
                documentEvents.NewDocument -=
                    OnNewDocument;
                documentEvents.ActiveViewChanged -=
                    OnActiveViewChanged;
                documentEvents.Dispose();
                documentEvents = null;
            }
        }

        /// <summary>
        /// Обработчик изменения выборки или замены представления карты.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        private void OnLayersChanged(object sender)
        {
            UpdateFormLayers();
        }

        #region События приложения

        /// <summary>
        /// Обработчик закрытия документа.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        private void OnCloseDocument(object sender)
        {
            var form = GetQueryForm();

            if (form != null && form.Visible)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Обработчик создания нового документа.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        private void OnNewDocument(object sender)
        {
            tgw();
            tgv();
            
            UpdateFormLayers();
        }

        /// <summary>
        /// Обработчик изменения активного представления.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        private void OnActiveViewChanged(object sender)
        {
            tgz();
            
            tgy();
        }

        /// <summary>
        /// Обновляет список слоёв формы запросов.
        /// </summary>
        private void RefreshLayers()
        {
            UpdateFormLayers();
        }

        #endregion

        #region Оболочка формы

        /// <summary>
        /// Обработчик добавления элемента в представление карты.
        /// </summary>
        /// <param name="item">Добавленный элемент.</param>
        private void OnItemAdded(object item)
        {
            if (!(item is IFeatureLayer layer) || !IsQueryableLayer(layer))
            {
                return;
            }

            var form = GetQueryForm();
            
            if (form != null && form.Visible)
            {
                form.sic(layer);
            }
        }

        /// <summary>
        /// Обработчик удаления элемента из представления карты.
        /// </summary>
        /// <param name="item">Удалённый элемент.</param>
        private void OnItemDeleted(object item)
        {
            if (!(item is IFeatureLayer layer) || !IsQueryableLayer(layer))
            {
                return;
            }

            var form = GetQueryForm();

            if (form != null && form.Visible)
            {
                form.sid(layer);
            }
        }

        /// <summary>
        /// Обновляет слои в отображаемой форме запросов.
        /// </summary>
        private void UpdateFormLayers()
        {
            var form = GetQueryForm();

            if (form != null && form.Visible)
            {
                form.SelectedLayer = null;
                form.sic(GetSelectedLayers());
            }
        }

        /// <summary>
        /// Возвращает ссылку на форму запросов.
        /// </summary>
        /// <returns>Ссылка на форму запросов, если она есть, иначе - null.</returns>
        private static DefinitionQueryForm GetQueryForm()
        {
            return
                System.Windows.Forms.Application.OpenForms.OfType<DefinitionQueryForm>().
                    FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// Помечает документ карты как изменённый.
        /// </summary>
        private void SetDocumentDirty()
        {
            if (MxDocument as IDocumentDirty is IDocumentDirty documentDirty)
            {
                documentDirty.SetDirty();
            }
        }

        /// <summary>
        /// Обновляет представление карты.
        /// </summary>
        internal void RefreshActiveView()
        {
            if (MxDocument is IMxDocument document)
            {
                document.ActiveView.Refresh();
            }
        }
                
        /// <summary>
        /// Отображает/скрывает диалог менеджера.
        /// </summary>
        /// <param name="value">Значение, указывающее, нужно ли отобразить
        /// диалог.</param>
        internal bool Visible
        {
            set
            {
                if (value)
                {
                    ShowDefinitionDialog();
                }
                else
                {
                    Close();
                }
            }
            get
            {
                var dialog = GetQueryForm();

                return dialog != null && dialog.Visible;
            }
        }

        /// <summary>
        /// Отображает менеджер определений запросов.
        /// </summary>
        internal void ShowDefinitionDialog()
        {
            OpenQueryDialog(GetSelectedLayer());
        }

        /// <summary>
        /// Отображает менеджер определений запросов для слоя.
        /// </summary>
        /// <param name="layer">Слой.</param>
        internal void OpenQueryDialog(IFeatureLayer layer)
        {
            // Проверка привязки лицензии к компьютеру
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                var hostId = TimeLimitedLicense.Lic.HostID;

                if (!hostId.HasValue ||
                    hostId.Value != MachineIdentity.MachineCode)
                {
                    throw new LicenseInvalidException();
                }
            }

            // Обработка лицензии
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                #region Бессрочная и пробная лицензия

                // Бессрочная и пробная лицензия
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    var creationDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ??
                        new DateTime(1, 1, 1);
                    var minDate = DateTime.MinValue;
                    var maxDate = DateTime.MaxValue;
                    
                    if (minDate < creationDate)
                    {
                        minDate = creationDate;
                    }

                    // Лицензия имеет дату создания
                    if (TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        // Минимальная дата не раньше даты создания
                        if (minDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            minDate = TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                    }

                    //======================
                    // Проверка даты активации

                    // Лицензия имеет дату активации
                    if (TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        // Минимальная дата не раньше даты активации
                        if (minDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            minDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }

                        // Ограничение дней после активации задано
                        if (TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            // Ограничение дней после активации содержит дни
                            if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // Конечная дата не позже даты активации,
                                // сдвинутой на ограничение дней
                                if (maxDate >
                                    TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    maxDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                    }

                    //======================

                    //==========================================
                    // Проверка максимальной и минимальной даты

                    // Лицензия имеет дату истечения
                    if (TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        // Задействование даты истечения
                        if (TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (maxDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                maxDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                    }

                    // Ограничение дней действия лицензии не равно
                    // null
                    if (TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        // Ограничение дней действия лицензии содержит дни
                        if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            // Конечная дата не позже даты создания,
                            // сдвинутой на количество дней ограничения
                            // действия лицензии
                            if (maxDate > creationDate.AddDays(
                                TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                maxDate = creationDate.AddDays(
                                    TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                    }

                    var delta = new TimeSpan(1, 0, 0, 0);

                    var timeNow = DateTime.Now;

                    var universalTimeNow = timeNow.ToUniversalTime();

                    if (!(minDate <= universalTimeNow + delta) ||
                        !(universalTimeNow <= maxDate))
                    {
                        throw new LicenseExpiredException();
                    }

                    if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                    {
                        throw new InvalidCastException();
                    }

                    break;
                }

                #endregion

                #region Подписка

                // Подписка
                case LicenseUsageType.Subscription:
                {
                    //======================
                    // Проверка срока действия

                    // Лицензия имеет срок действия подписки
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        var timeSpan = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;

                        if (timeSpan.TotalSeconds > 0)
                        {
                            break;
                        }

                        // Лицензия имеет дополнительный срок подписки
                        if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                        {
                            var extraTimeSpan = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;

                            if (extraTimeSpan.TotalSeconds > 0)
                            {
                                break;
                            }
                        }

                        throw new NullReferenceException();
                    }

                    //======================

                    break;
                }

                #endregion

                #region Не авторизован

                // Не авторизован
                case LicenseUsageType.None:
                    throw new LicenseNoneException();

                #endregion

                default:
                    throw new InvalidCastException();
            }

            var form = GetQueryForm() ?? new DefinitionQueryForm(this);

            if (form.Visible)
            {
                form.SelectedLayer = layer;
                form.Activate();

                return;
            }

            if (form.SelectedLayer != layer)
            {
                form.SelectedLayer = null;
            }

            form.sic(GetSelectedLayers());

            form.SelectedLayer = layer;
            form.Load += OnFormLoad;
            form.FormClosed += OnFormClosed;

            form.Show(Win32Window.From(application));
        }

        /// <summary>
        /// Закрывает менеджер определений запросов.
        /// </summary>
        internal void Close()
        {
            var dialog = GetQueryForm();
            if (dialog != null && dialog.Visible)
            {
                dialog.Close();
            }
        }

        #region Внешний API

        /// <summary>
        /// Отображает диалоговое окно построения запроса с SQL.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="hWnd">Дескриптор родительского окна.</param>
        /// <param name="query">Запрос.</param>
        /// <returns>True, если запрос задан.</returns>
        public bool ShowQueryBulderDialog(IFeatureLayer layer, IntPtr hWnd, ref string query)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }
           
            var hwndInt = hWnd == IntPtr.Zero ?
                application.hWnd :
                hWnd.ToInt32();

            ISQLQueryDialog2 queryDialog = new SQLQueryDialogClass();
            
            try
            {
                // Отображение диалога с SQL-запросом 
                if (!queryDialog.DoModalEx(query ?? 
                    string.Empty, layer, hwndInt))
                {
                    return false;
                }

                // Заполнение SQL-запроса
                query = queryDialog.SQLQuery;

                return true;
            }
            catch (Exception exception)
            {
                // Не удалось отобразить модальный диалог построения выражения для слоя класса объектов '{0}'
                Logger.Error(exception, Resource.DefinitionQueryManager_CantShowSQLQueryDialog,
                    UIDs.GetClassId((IPersist) layer).ToString(
                        Resource.XTrim));
            }
            
            var displayTable = layer as IDisplayTable;

            var featureClass = displayTable != null ?
                (IFeatureClass)displayTable.DisplayTable :
                layer.FeatureClass;

            if (featureClass != null)
            {
                try
                {
                    // Отображение диалога с SQL-запросом 
                    if (queryDialog.DoModal(query ?? 
                        string.Empty, featureClass, hwndInt))
                    {
                        // Заполнение SQL-запроса
                        query = queryDialog.SQLQuery;

                        return true;
                    }

                    return false;
                }
                catch (Exception exception)
                {
                    var guid = Guid.Empty;

                    if (featureClass.CLSID is UID clsId)
                    {
                        guid = new Guid(clsId.Value as string);
                    }

                    // Не удалось отобразить модальный диалог построения выражения для класса объектов '{0}'
                    Logger.Error(exception, Resource.DefinitionQueryManager_CantShowSQLQueryDialogForFeatureClass,
                        guid.ToString(Resource.XTrim));
                }
            }

            // Не удалось отобразить модальный диалог построения выражения
            MessageBox.Show(
                Win32Window.From((IntPtr) hwndInt),
                string.Format(
                    Resource.DefinitionQueryManager_CantShowSQLQueryDialog,
                    layer.Name), Resource.IxdaVanName,
                MessageBoxButtons.OK, MessageBoxIcon.Information);

            return false;
        }

        /// <summary>
        /// Проверяет, установлено ли определение для слоя.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <returns>True, если определение для слоя установлено.</returns>
        internal bool HasDefinitionExpression(IFeatureLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);

            var query = ((IFeatureLayerDefinition)layer).DefinitionExpression;

            return !IsNullOrEmpty(ref query);
        }

        #endregion

        #region Вспомогательные API

        /// <summary>
        /// Добавляет определение запроса для слоя объектов.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <param name="name">Имя запроса.</param>
        /// <param name="expression">Запрос.</param>
        /// <returns>Индекс выражения, если оно добавлено, иначе -1.</returns>
        public int AddExpression(IFeatureLayer layer, string name,
            string expression)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);

            if (name == null && expression == null)
            {
                // Не заданы ни имя, ни выражение
                return -1;
            }

            // Добавляем определение запроса
            var index = AppendExpression(layer, name, expression);

            return index;
        }

        /// <summary>
        /// Добавляет выражение, созданное из выделенных объектов карты.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="name">Имя выражения.</param>
        /// <returns>Индекс выражения, если оно добавлено, иначе -1.</returns>
        internal int AddExpressionFromSelection(IFeatureLayer layer, string name = null)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);
            
            // Имя выражений не задано
            if (name == null)
            {
                name = string.Empty;
            }

            // Выбранные объекты
            var selectionSet = GetLayerSelection(layer);

            if (selectionSet == null || selectionSet.Count == 0)
            {
                return -1;
            }

            // Выбрано более 2000 объектов
            if (selectionSet.Count > 2000)
            {
                ShowTooManyFeaturesMessage();

                return -1;
            }

            var fid = BuildSelectionExpression(selectionSet);

            if (IsNullOrEmpty(ref fid))
            {
                return -1;
            }

            return AddExpression(layer, name, fid);
        }
        
        /// <summary>
        /// Создаёт определение запроса с помощью выделенных объектов карты.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="name">Имя выражений.</param>
        /// <returns>Определение запроса.</returns>
        internal DefinitionQuery CreateDefinitionQuery(IFeatureLayer layer, string name = null)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);
            
            // Имя выражений не задано
            if (name == null)
            {
                name = string.Empty;
            }

            // Выбранные объекты
            var selectionSet = GetLayerSelection(layer);

            if (selectionSet == null || selectionSet.Count == 0)
            {
                return null;
            }

            // Выбрано более 2000 объектов
            if (selectionSet.Count > 2000)
            {
                ShowTooManyFeaturesMessage();

                return null;
            }

            var fid = BuildSelectionExpression(selectionSet);

            if (IsNullOrEmpty(ref fid))
            {
                return null;
            }

            return new DefinitionQuery(name, fid, null);
        }

        /// <summary>
        /// Добавляет запрос для указанного слоя.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="name">Имя запроса.</param>
        /// <param name="expression">Выражение запроса.</param>
        /// <returns>Индекс выражения в наборе выражений определений запросов.
        /// </returns>
        private int AppendExpression(IFeatureLayer layer, string name,
            string expression)
        {
            var extension = GetDefinitionQueryExtension(layer);
            extension.Add(name, expression, null);
            SetDocumentDirty();
            return extension.Count - 1;
        }

        /// <summary>
        /// Удаляет запрос для слоя.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="expressionIndex">Индекс выражения в cписке выражений
        /// определений запросов.</param>
        internal void RemoveExpression(IFeatureLayer layer, int expressionIndex)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);

            var extension = GetDefinitionQueryExtension(layer);

            if (expressionIndex < 0)
            {
                return;
            }

            if (expressionIndex >= extension.Count)
            {
                return;
            }

            var curIndex = extension.CurrentIndex;

            // Удаляем выражение из менеджера
            extension.Remove(expressionIndex);
            SetDocumentDirty();

            // Если определение с удалённым выражением не является текущим,
            // то оно не затрагивает определение слоя, таким образом
            // выходим из процедуры
            if (curIndex != expressionIndex) return;

            // Скрываем определение слоя
            using (new FormUpdateScope())
            {
                // Выполняем запрос
                ((IFeatureLayerDefinition) layer).DefinitionExpression = null;
            }
            RefreshActiveView();
        }

        /// <summary>
        /// Удаляет запросы для слоя.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        internal void ClearExpressions(IFeatureLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }
            
            EnsureQueryableLayer(layer);

            // Очищаем коллекцию запросов
            GetDefinitionQueryExtension(layer).Clear();

            // Скрываем определение слоя
            using (new FormUpdateScope())
            {
                // Выполняем запрос
                ((IFeatureLayerDefinition) layer).DefinitionExpression = null;
            }
                    
            SetDocumentDirty();

            RefreshActiveView();
        }
        
        /// <summary>
        /// Снимает определение запроса со слоя.
        /// </summary>
        /// <param name="layer">Слой.</param>
        internal void ResetDefinitionExpression(IFeatureLayer layer)
        {
            AssignDefinitionExpression(layer, -1);
        }
        
        /// <summary>
        /// Получает расширение определений запросов для слоя. Если расширения
        /// определений запросов нет для слоя, создаёт его.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <returns>
        /// Расширение определений запросов слоя.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public DefinitionQueryExtension GetDefinitionQueryExtension(IFeatureLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);

            DefinitionQueryExtension extension = null;

            #region Удаление повторяющихся расширений

            {
                var extensions = layer as ILayerExtensions;
                for (var i = 0; i < extensions.ExtensionCount; i++)
                {
                    if (extensions.get_Extension(i) is
                            DefinitionQueryExtension currExtension)
                    {
                        if (extension == null)
                        {
                            extension = currExtension;
                        }
                        else
                        {
                            for (var j = 0; j < currExtension.Count; j++)
                            {
                                extension.Add(currExtension.get_Name(j),
                                    currExtension.get_Expression(j), null);
                            }

                            extensions.RemoveExtension(i);

                            i--;
                        }
                    }
                }

                if (extension == null)
                {
                    extension = new DefinitionQueryExtension();
                    extensions.AddExtension(extension);
                }
            }

            #endregion

            #region Синхронизация расширения с определением запроса

            var layerExpression = ((IFeatureLayerDefinition) layer).DefinitionExpression;
            if (!IsNullOrEmpty(ref layerExpression))
            {
                // Если список пуст или не содержит текущего индекса
                if (extension.Count == 0 ||
                    extension.CurrentIndex < 0)
                {
                    // Добавляем текущее определение запроса слоя в качестве
                    // определения по умолчанию
                    extension.Add(null, layerExpression, null);

                    // Устанавливаем текущий индекс
                    extension.CurrentIndex = extension.Count - 1;

                    // Обновляем в карте индекс текущего выражения 
                    SetDocumentDirty();
                }
                else
                    // Если текущее определение запроса менеджера
                    // отличается от определения запроса слоя
                    // то устанавливаем в менеджере текущее определение
                    // запроса слоя взамен определения менеджера
                    if (extension.CurrentIndex >= 0 &&
                        !string.Equals(extension.get_Expression(
                            extension.CurrentIndex), layerExpression))
                    {
                        extension.set_Expression(extension.CurrentIndex,
                            layerExpression);

                        // Обновляем в карте индекс текущего выражения 
                        SetDocumentDirty();
                    }

            }
            else
                // Сбрасываем определение запроса менеджера
                if (extension.CurrentIndex >= 0)
                {
                    if (!string.Equals(
                        extension.get_Expression(extension.CurrentIndex),
                        layerExpression))
                    {
                        extension.set_Expression(extension.CurrentIndex,
                            layerExpression);

                        // Обновляем в карте индекс текущего выражения 
                        SetDocumentDirty();
                    }
                }

            #endregion

            return extension;
        }
        
        /// <summary>
        /// Находит расширение определений запросов среди расширений слоя.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <param name="extension">Расширение.</param>
        /// <returns> True, если слой содержит расширение, иначе - 
        /// false.</returns>
        internal bool TryGetExtension(IFeatureLayer layer,
            out DefinitionQueryExtension extension)
        {
            extension = null;
            
            if (IsQueryableLayer(layer))
            {
                var extensions = (ILayerExtensions) layer;

                for (var i = 0; i < extensions.ExtensionCount; i++)
                {
                    if (extensions.get_Extension(i) is DefinitionQueryExtension current)
                    {
                        extension = current;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Назначает текущий или указанный запрос для слоя.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <param name="expressionIndex">Индекс запроса.</param>
        public void AssignDefinitionExpression(IFeatureLayer layer,
            int expressionIndex)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);
            var currentExpression = ((IFeatureLayerDefinition)layer)
                .DefinitionExpression;
            
            if (IsNullOrEmpty(ref currentExpression)) currentExpression = null;

            var extension = GetDefinitionQueryExtension(layer);

            // Определяем выражение, которое необходимо назначить
            var query = expressionIndex >= 0 ?
                extension.get_Expression(expressionIndex) :
                null;

            if (IsNullOrEmpty(ref query)) query = null;

            try
            {
                using (new FormUpdateScope())
                {
                    // Выполняем назначение выражения
                    ((IFeatureLayerDefinition)layer).DefinitionExpression =
                        query;
                }

                SetDocumentDirty();
            }
            finally
            {
                extension.CurrentIndex = expressionIndex;
            }

            // Если выражения слоя отличаются
            if (!string.Equals(currentExpression, query))
            {
                // Обновляем представление карты
                RefreshActiveView();
            }
        }

        /// <summary>
        /// Назначает текущий или указанный запрос для слоя.
        /// </summary>
        /// <param name="layer">Слой.</param>
        /// <param name="expressionIndex">Индекс запроса.</param>
        public void AssignDefinitionExpression2(IFeatureLayer layer,
            int expressionIndex)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);
            var currentExpression = ((IFeatureLayerDefinition)layer)
                .DefinitionExpression;
            
            if (IsNullOrEmpty(ref currentExpression)) currentExpression = null;

            var extension = DefinitionQueryExtensionsHolder
                .GetFromLayer(layer, true);

            // Определяем выражение, которое необходимо назначить
            var query = expressionIndex >= 0 ?
                extension.get_Expression(expressionIndex) :
                null;

            if (IsNullOrEmpty(ref query)) query = null;

            try
            {
                using (new FormUpdateScope())
                {
                    // Выполняем назначение выражения
                    ((IFeatureLayerDefinition)layer).DefinitionExpression =
                        query;
                }

                SetDocumentDirty();
            }
            finally
            {
                extension.CurrentIndex = expressionIndex;
            }

            // Если выражения слоя отличаются
            if (!string.Equals(currentExpression, query))
            {
                // Обновляем представление карты
                RefreshActiveView();
            }
        }

        #region Расширение

        /// <summary>
        /// Возвращает определение запроса, сохранённое в расширении данного слоя
        /// объектов.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="index">Индекс выражения.</param>
        /// <returns>Выражение запроса.</returns>
        internal string GetExpression(IFeatureLayer layer, int index)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);

            return GetDefinitionQueryExtension(layer).get_Expression(index);
        }

        /// <summary>
        /// Задаёт определение запроса в расширении определений запросов.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="index">Индекс выражения.</param>
        /// <param name="expression">Выражение запроса.</param>
        internal void SetExpression(IFeatureLayer layer, int index, string expression)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }
            
            EnsureQueryableLayer(layer);

            var extension = GetDefinitionQueryExtension(layer);

            extension.set_Expression(index, expression);
            SetDocumentDirty();

            if (extension.CurrentIndex == index)
            {
                using (new FormUpdateScope())
                {
                    // Применяем определение запроса к слою
                    ((IFeatureLayerDefinition) layer).DefinitionExpression =
                        expression;
                }

                RefreshActiveView();
            }
        }

        /// <summary>
        /// Отключает текущий запрос слоя или восстанавливает предыдущий.
        /// </summary>
        /// <param name="layer">Слой.</param>
        internal void ValidateLicenseAndRestore(IFeatureLayer layer)
        {
            // Проверка привязки лицензии к компьютеру
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                var hostId = TimeLimitedLicense.Lic.HostID;

                if (!hostId.HasValue ||
                    hostId.Value != MachineIdentity.MachineCode)
                {
                    throw new LicenseHostException();
                }
            }

            // Обработка лицензии
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                #region Бессрочная и пробная лицензия

                // Бессрочная и пробная лицензия
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    var creationDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ??
                        new DateTime(1, 1, 1);
                    var minDate = DateTime.MinValue;
                    var maxDate = DateTime.MaxValue;
                    
                    if (minDate < creationDate)
                    {
                        minDate = creationDate;
                    }

                    // Лицензия имеет дату создания
                    if (TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        // Минимальная дата не раньше даты создания
                        if (minDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            minDate = TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                    }

                    //======================
                    // Проверка даты активации

                    // Лицензия имеет дату активации
                    if (TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        // Минимальная дата не раньше даты активации
                        if (minDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            minDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                        }

                        // Ограничение дней после активации задано
                        if (TimeLimitedLicense.Lic.ActivationLimit != null)
                        {
                            // Ограничение дней после активации содержит дни
                            if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // Конечная дата не позже даты активации,
                                // сдвинутой на ограничение дней
                                if (maxDate >
                                    TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    maxDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                        TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                    }

                    //======================

                    //==========================================
                    // Проверка максимальной и минимальной даты

                    // Лицензия имеет дату истечения
                    if (TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        // Задействование даты истечения
                        if (TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (maxDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                maxDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                    }

                    // Ограничение дней действия лицензии не равно
                    // null
                    if (TimeLimitedLicense.Lic.DayLimit != null)
                    {
                        // Ограничение дней действия лицензии содержит дни
                        if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            // Конечная дата не позже даты создания,
                            // сдвинутой на количество дней ограничения
                            // действия лицензии
                            if (maxDate > creationDate.AddDays(
                                TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                maxDate = creationDate.AddDays(
                                    TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                    }

                    var delta = new TimeSpan(1, 0, 0, 0);

                    var timeNow = DateTime.Now;

                    var universalTimeNow = timeNow.ToUniversalTime();

                    if (!(minDate <= universalTimeNow + delta) ||
                        !(universalTimeNow <= maxDate))
                    {
                        throw new LicenseStateException();
                    }

                    if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                    {
                        throw new LicenseCastException();
                    }

                    break;
                }

                #endregion

                #region Подписка

                // Подписка
                case LicenseUsageType.Subscription:
                {
                    //======================
                    // Проверка срока действия

                    // Лицензия имеет срок действия подписки
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        var timeSpan = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;

                        if (timeSpan.TotalSeconds > 0)
                        {
                            break;
                        }

                        // Лицензия имеет дополнительный срок подписки
                        if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                        {
                            var extraTimeSpan = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;

                            if (extraTimeSpan.TotalSeconds > 0)
                            {
                                break;
                            }
                        }

                        throw new LicenseNullException();
                    }

                    //======================

                    break;
                }

                #endregion

                #region Не авторизован

                // Не авторизован
                case LicenseUsageType.None:
                    throw new LicenseUsageException();

                #endregion

                default:
                    throw new MemberAccessException();
            }

            var extension = GetDefinitionQueryExtension(layer);

            // Если есть текущее определение запроса
            if (extension.CurrentIndex >= 0)
            {
                // Снятие текущего запроса
                AssignDefinitionExpression(layer, -1);
            }
                // Если есть предыдущее определение запроса
            else
                if (extension.PreviousIndex >= 0)
            {
                // Выполнение предыдущего запроса
                AssignDefinitionExpression(layer, extension.PreviousIndex);
            }
                // Если в расширении есть определения запросов
            else
                if (extension.Count > 0)
            {
                // Выполнение первого запроса
                AssignDefinitionExpression(layer, 0);
            }
        }
        
        /// <summary>
        /// Задаёт имя запроса в расширении.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="index">Индекс выражения.</param>
        /// <param name="name">Имя выражения.</param>
        internal void SetExpressionName(IFeatureLayer layer, int index, string name)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }
            
            EnsureQueryableLayer(layer);

            GetDefinitionQueryExtension(layer).set_Name(index, name);
            SetDocumentDirty();
        }

        /// <summary>
        /// Возвращает имя выражения.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="index">Индекс выражения.</param>
        /// <returns>Имя выражения.</returns>
        internal string GetExpressionName(IFeatureLayer layer, int index)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }
            
            EnsureQueryableLayer(layer);

            return GetDefinitionQueryExtension(layer).get_Name(index);
        }
        
        /// <summary>
        /// Возвращает индекс выбранного в расширении определения запроса.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <returns>Индекс текущего выражения.</returns>
        internal int GetCurrentIndex(IFeatureLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }

            EnsureQueryableLayer(layer);

            return GetDefinitionQueryExtension(layer).CurrentIndex;
        }

        /// <summary>
        /// Возвращает количество объектов, которое будет выбрано после
        /// назначения определения.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <param name="expressionIndex">Индекс выражения.</param>
        /// <returns>Количество объектов.</returns>
        internal int CountFeatures(IFeatureLayer layer, int expressionIndex)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(Resource.ParameterIsNull);
            }
            
            EnsureQueryableLayer(layer);
            
            // Получение расширения
            var extension = GetDefinitionQueryExtension(layer);

            // Если выражение не является текущим, то считаем объекты
            // по копии слоя с назначенным выражением
            if (expressionIndex >= 0 &&
                expressionIndex < extension.Count &&
                extension.CurrentIndex != expressionIndex)
            {
                layer = new ObjectCopyClass().Copy(layer) as IFeatureLayer;

                // Получение выражения индекса
                var expression = extension.get_Expression(expressionIndex);

                if (IsNullOrEmpty(ref expression)) expression = null;

                ((IFeatureLayerDefinition) layer).DefinitionExpression =
                    expression;
            }

            var table = layer as ITable;

            return table == null ?
                EnumerateFeatures(layer).Count() :
                table.RowCount(new QueryFilterClass());
        }

        #endregion

        /// <summary>
        /// Проверяет, выбраны ли какие-либо объекты.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <returns>True, если в слое есть выбранные объекты.</returns>
        internal bool HasSelection(IFeatureLayer layer)
        {
            var selectionSet = GetLayerSelection(layer);
            return selectionSet != null && selectionSet.Count > 0;
        }

        #region Внутренние методы

        /// <summary>
        /// Формирует выражение запроса по идентификаторам выбранных объектов.
        /// </summary>
        /// <param name="selectionSet">Выбранные объекты.</param>
        /// <returns>Выражение запроса.</returns>
        private string BuildSelectionExpression(ISelectionSet selectionSet)
        {
            var target = selectionSet.Target;

            if (!(target is ITable table) || !table.HasOID)
            {
                return null;
            }

            var begining = string.Empty;
            var ending = string.Empty;

            try
            {
                if (table is IDataset dataset)
                {
                    var workspace = dataset.Workspace;
                    if (workspace != null)
                    {
                        if (workspace is ISQLSyntax sqlSyntax)
                        {
                            begining = sqlSyntax.GetSpecialCharacter(
                                esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierPrefix);
                            ending = sqlSyntax.GetSpecialCharacter(
                                esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierSuffix);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Не удалось определить префиксы и суффиксы имён полей
                Logger.Error(exception,
                    Resource.DefinitionQueryManager_CantGetFieldNameDelimiters);
            }

            var definition = new StringBuilder();

            definition.Append(begining).Append(table.OIDFieldName).Append(ending);

            definition.Append(
                StringLookup.Decrypt(" = {0}", 63358));

            foreach (var id in selectionSet.IDs.AsEnumerable().Take(2000))
            {
                if (definition[definition.Length - 1] != '(' &&
                    definition[definition.Length - 1] != ',')
                {
                    definition.Append(StringLookup.Decrypt(", ", 60388));
                }

                definition.Append(id);
            }

            definition.Append(StringLookup.Decrypt(")", 59605));

            return definition.ToString();
        }

        /// <summary>
        /// Сообщает о превышении допустимого количества выбранных объектов.
        /// </summary>
        private void ShowTooManyFeaturesMessage()
        {
            var form = GetQueryForm();

            IWin32Window owner;

            if (form != null &&
                form.IsHandleCreated &&
                form.Visible)
            {
                form.Activate();
                owner = form;
            }
            else
            {
                owner = Win32Window.From(application);
            }

            MessageBox.Show(
                owner,
                string.Format(
                    Resource.DefinitionQueryManager_TooManySelectedFeatures,
                    2000), Resource.IxdaVanName,
                MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
        
        /// <summary>
        /// Возвращает выбранные объекты слоя.
        /// </summary>
        /// <param name="layer">Слой объектов.</param>
        /// <returns>Набор выбранных объектов или null.</returns>
        private static ISelectionSet GetLayerSelection(IFeatureLayer layer)
        {
            return layer as IAttributeTable is IAttributeTable table ?
                TableUtils.GetSelectionSet(table) :
                null;
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Обработчик загрузки формы запросов.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="e">Данные события.</param>
        private void OnFormLoad(object sender, EventArgs e)
        {
            // Подключение расширения
            ConnectExtension();

            ConnectDocumentEvents();

            tgv();
        }

        /// <summary>
        /// Обработчик закрытия формы запросов.
        /// </summary>
        /// <param name="sender">Отправитель сообщения.</param>
        /// <param name="e">Данные события.</param>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            DisconnectExtension();
            
            DisconnectDocumentEvents();
            tgw();
        }
        
        #endregion

        #region Вложенные классы

        private class FormUpdateScope : IDisposable
        {
            private readonly DefinitionQueryForm form;

            public FormUpdateScope()
            {
                form = GetQueryForm();
                if (form != null &&
                    form.IsHandleCreated)
                {
                    form.sic();
                }
            }

            public void Dispose()
            {
                var current = form;
                if (current != null &&
                    form.IsHandleCreated)
                {
                    form.sid();
                }
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
