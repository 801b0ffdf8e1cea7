using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;

namespace Common.MVVM.Helper
{
    public static class UIHelper
    {
        /// <summary>
        /// With a debugger attached, binding failures of the views are written to the log.
        /// </summary>
        public static void InitDebugTraceListener()
        {
            if (Debugger.IsAttached)
            {
                PresentationTraceSources.Refresh();
                PresentationTraceSources.DataBindingSource.Listeners.Add(new DefaultTraceListener());
                PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
            }
        }

        /// <summary>
        /// The first element of type T below the parent in its visual tree, looked for depth
        /// first; null when there is none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                {
                    return found;
                }

                T descendant = child.FindChild<T>();
                if (descendant != null)
                {
                    return descendant;
                }
            }

            return null;
        }

        /// <summary>
        /// The nearest element of type T above the child in its visual tree (or, for elements
        /// outside it, its logical tree); null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject current = child;
            while (current != null)
            {
                current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
                if (current is T found)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The first framework element below the parent in its visual tree, looked for depth
        /// first, whose Name is the one given; null when there is none.
        /// </summary>
        public static FrameworkElement FindChild(DependencyObject parent, string childName)
        {
            if (parent == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is FrameworkElement element && element.Name == childName)
                {
                    return element;
                }

                FrameworkElement found = FindChild(child, childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The first framework element below the root, looked for depth first in its visual tree,
        /// whose AutomationId is the one given; null when there is none.
        /// </summary>
        public static FrameworkElement FindElementByAutomationId(DependencyObject root, string automationId)
        {
            if (root == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is FrameworkElement element && AutomationProperties.GetAutomationId(element) == automationId)
                {
                    return element;
                }

                FrameworkElement found = FindElementByAutomationId(child, automationId);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
