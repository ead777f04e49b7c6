/*
 * UI contract that reports minimum and maximum WPF sizes and switches between collapsed and
 * expanded states.
 */
using System.Windows;

namespace IxdaVan
{
    internal interface IExpandable
    {
        Size GetMinSize();

        Size GetMaxSize();

        void Collapse();

        void Expand();
    }
}
