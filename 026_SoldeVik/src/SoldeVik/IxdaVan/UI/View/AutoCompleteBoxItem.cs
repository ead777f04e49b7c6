/*
 * Defines the container that wraps one non-TextBox item in the boxes list and switches its visual
 * state between "Normal" and "Disabled". The state is re-evaluated each time IsEnabled changes.
 */
using System.Windows;
using System.Windows.Controls;
using System;

namespace SoldeVik.IxdaVan.UI.View
{
    [TemplateVisualState(Name = AutoCompleteBoxItem.CommonState_Normal, GroupName = AutoCompleteBoxItem.StateGroup_Common)]
    [TemplateVisualState(Name = AutoCompleteBoxItem.CommonState_Disabled, GroupName = AutoCompleteBoxItem.StateGroup_Common)]
    public class AutoCompleteBoxItem : ContentControl
    {
        protected const string StateGroup_Common = "CommonStates";
        protected const string CommonState_Disabled = "Disabled";
        protected const string CommonState_Normal = "Normal";

        /// <summary>
        /// Points the default style key at this type so the theme lookup picks a style keyed by
        /// AutoCompleteBoxItem instead of the ContentControl style.
        /// </summary>
        static AutoCompleteBoxItem()
        {
            DefaultStyleKeyProperty
                .OverrideMetadata(typeof(AutoCompleteBoxItem), new FrameworkPropertyMetadata(typeof(AutoCompleteBoxItem)));
        }

        public AutoCompleteBoxItem()
        {
            // Subscribing here means every enable or disable toggle moves the control into the
            // matching visual state.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(OnIsEnabledChanged);
        }

        protected virtual void GoToState(bool useTransition)
        {
            // The literals match CommonState_Normal and CommonState_Disabled declared above.
            GoToState(IsEnabled ? "Normal" : "Disabled", useTransition);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GoToState(true);
        }

        private void GoToState(string name, bool useTransitions)
        {
            // An empty or null state name is ignored rather than passed to VisualStateManager.
            if (!String.IsNullOrEmpty(name))
            {
                VisualStateManager.GoToState(this, name, useTransitions);
            }
        }
    }
}
