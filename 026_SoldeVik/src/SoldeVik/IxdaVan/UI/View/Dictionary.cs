using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Таблица соответствия типов ViewModel и типов шаблонов визуализации
    /// </summary>
    public class TypeToStringDictionary : Dictionary<Type, string>
    {
        public TypeToStringDictionary()
            : base()
        {

        }
    }

    /// <summary>
    /// Селектор для шаблонов визуализации
    /// </summary>
    public sealed class ItemTypeTemplateSelector : DataTemplateSelector
    {
        #region Fields
        private TypeToStringDictionary _map;
        private string _test;
        #endregion

        #region Constructor

        public ItemTypeTemplateSelector() : base()
        {
            Map = new TypeToStringDictionary();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Таблица соответствия типов ViewModel и типов шаблонов визуализации
        /// </summary>
        public TypeToStringDictionary Map 
        {
            get { return _map; }
            set { _map = value; }
        }

        public string Test
        {
            get { return _test; }
            set { _test = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Метод выбора правильного шаблона
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Если item не определен, то отдаем шаблон по умолчанию
            if (item == null)
            {
                return base.SelectTemplate(item, container);
            }

            // Если не удалось поратить элемент визуального дерова к типу FrameworkElement,
            // Или если вообще не удалось получить тип item, или получить шаблон из шаблонов приложения
            // Так же возвращаем шаблон по умолчанию
            try
            {
                FrameworkElement element = (FrameworkElement)container;
                string resourceName;

                if (Map.TryGetValue(item.GetType(), out resourceName))
                {
                    DataTemplate result = (DataTemplate)element.FindResource(resourceName);

                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Нельзя определить шаблон визуализации для типа {0}", item.GetType()));
            }
            return base.SelectTemplate(item, container);
        }
        #endregion
    }
}
