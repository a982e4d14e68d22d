using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace symeNex.Helpers
{
	/// <summary>
	/// Extension methods that walk WPF visual and logical trees.
	/// </summary>
	public static class VisualObjectHelper
	{
		#region FindChild

		/// <summary>
		/// Returns a control of a WPF UI tree hierarchy child of specified type.
		/// </summary>
		public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
		{
			if (parent == null)
				return null;

			// Depth-first in child order: the first T found at any depth wins. The parent itself
			// is never tested.
			int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childrenCount; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				if (child is T)
					return child as T;

				child = FindChild<T>(child);
				if (child != null)
					return child as T;
			}
			return null;
		}
		/// <summary>
		/// Returns a control of a WPF UI tree hierarchy child of specified type withi specified Name.
		/// </summary>
		public static T FindChildByName<T>(this DependencyObject parent, string name) where T : DependencyObject
		{
			if (parent == null)
				return null;

			int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childrenCount; i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);

				if (child.GetValue(FrameworkElement.NameProperty) as string == name)
					return child as T;

				var childOfChild = FindChildByName<T>(child, name);

				if (childOfChild != null)
					return childOfChild;
			}
			return null;
		}
		public static List<T> FindChildCollection<T>(this DependencyObject parent) where T : Visual
		{
			var coll = new List<T>();

			if (parent == null)
				return coll;

			int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childrenCount; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				// A matching child's own descendants are not searched, so a T nested inside
				// another T is not collected.
				if (child is T)
					coll.Add(child as T);

				else if (child != null)
				{
					coll.AddRange(FindChildCollection<T>(child));
				}
			}
			return coll;
		}
		#endregion

		#region FindParent
		public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
		{
			if (child == null)
				return null;

			//get parent item
			DependencyObject parentObject = child.GetParent();
			if (parentObject == null)
				return null;

			//check if the parent matches the type we're looking for
			T parent = parentObject as T;
			if (parent != null)
				return parent;

			return FindParent<T>(parentObject);
		}
		/// <summary>
		/// Tries the logical parent first (ContentOperations, then Parent), then the visual parent.
		/// FindParent can therefore cross into the logical tree, while FindVisualParent never does.
		/// </summary>
		public static DependencyObject GetParent(this DependencyObject child)
		{
			if (child == null)
				return null;

			//handle content elements separately
			ContentElement contentElement = child as ContentElement;
			if (contentElement != null)
			{
				DependencyObject parent = ContentOperations.GetParent(contentElement);
				if (parent != null)
					return parent;

				FrameworkContentElement fce = contentElement as FrameworkContentElement;
				return fce != null ? fce.Parent : null;
			}

			//also try searching for parent in framework elements (such as DockPanel, etc)
			FrameworkElement frameworkElement = child as FrameworkElement;
			if (frameworkElement != null)
			{
				DependencyObject parent = frameworkElement.Parent;
				if (parent != null)
					return parent;
			}

			//if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
			return VisualTreeHelper.GetParent(child);
		}

		public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
		{
			if (child == null)
				return null;

			//get parent item
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);

			//we've reached the end of the tree
			if (parentObject == null)
				return null;

			//check if the parent matches the type we're looking for
			T parent = parentObject as T;
			if (parent != null)
				return parent;

			return FindVisualParent<T>(parentObject);
		}
		#endregion

		#region MoveToNextUIElement
		/// <summary>
		/// Moves focus to the next element in tab order and marks the key handled only when focus
		/// actually moved, so a key handler can act like Tab.
		/// </summary>
		public static void MoveToNextUIElement(KeyEventArgs e)
		{
			// Creating a FocusNavigationDirection object and setting it to a
			// local field that contains the direction selected.
			var focusDirection = FocusNavigationDirection.Next;

			// MoveFocus takes a TraveralReqest as its argument.
			var request = new TraversalRequest(focusDirection);

			// Gets the element with keyboard focus.
			var elementWithFocus = Keyboard.FocusedElement as UIElement;

			// Change keyboard focus.
			if (elementWithFocus != null)
				if (elementWithFocus.MoveFocus(request))
					e.Handled = true;
		}
		#endregion
	}
}
