using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenraNo.CustomControls {
	/// <summary>
	/// Provides an indicator for UI elements.
	/// </summary>
	public class SiCToolTip : System.Windows.Controls.ToolTip {

		/// <summary>
		/// Holds the effect-layer source id of the owner window before the tool-tip was opened.
		/// </summary>
		private object _oldBlurIdCache = null;
		/// <summary>
		/// Holds the current applicationwindow.
		/// </summary>
		private Window _ownerCache = null;
		/// <summary>
		/// Holds the clip-mode state of the main-window before the toot-tip was opened.
		/// </summary>
		private bool _oldClipToBoundsCache = false;
		/// <summary>
		/// Holds the active dim-animations which are required to revert the animations on close.
		/// </summary>
		private List<Storyboard> _currentStoryboards;
		/// <summary>
		/// Id of the background-blur effect.
		/// </summary>
		private static string BlurId;

		/// <summary>
		/// Initializes static members of this class.
		/// </summary>
		static SiCToolTip() {
			// Uses this class's own default style rather than the stock ToolTip style.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCToolTip),
				new FrameworkPropertyMetadata(typeof(SiCToolTip)));
			// One id shared by all SiCToolTip instances, generated once per process; it links the
			// tool-tip as effect source to the owner window's effect layer.
			BlurId = Guid.NewGuid().ToString();
		}
		/// <summary>
		/// Class constructor.
		/// </summary>
		public SiCToolTip() {
			// Starts collapsed so a tool-tip without content is never shown; OnContentChanged
			// switches it on.
			SetCurrentValue(UIElement.VisibilityProperty, Visibility.Collapsed);
			this._currentStoryboards = new List<Storyboard>();
		}

		#region internal methods

		/// <summary>
		/// Gets all UI elements which are tagged to be dimed on a tool-tip.
		/// </summary>
		/// <returns></returns>
		private List<FrameworkElement> GetDimControls() {
			List<FrameworkElement> result = new List<FrameworkElement>();
			// Always searches the application's main window, not the window the tool-tip belongs
			// to.
			Window mainWindow = Application.Current.MainWindow;
			IEnumerable<DependencyObject> descendants = SiCVisualTreeTools.GetChildrenRecursive(mainWindow);
			if (descendants != null) {
				FrameworkElement frameworkElement;
				foreach (DependencyObject descendant in descendants) {
					if (descendant is FrameworkElement) {
						frameworkElement = descendant as FrameworkElement;
						if ((bool)frameworkElement.GetValue(SiCToolTipService.DimOnToolTipProperty)) {
							result.Add(frameworkElement);
						}
					}
				}
			}
			// Returns every tagged element, intersecting or not, so OnClosed can restore all of
			// them.
			return result;
		}
		/// <summary>
		/// Gets all UI elements which are tagged to be dimed and are intersecting with the tool-tip's area.
		/// </summary>
		/// <returns></returns>
		private List<FrameworkElement> GetValidDimControls() {
			List<FrameworkElement> result = new List<FrameworkElement>();
			Window mainWindow = Application.Current.MainWindow;
			IEnumerable<DependencyObject> descendants = SiCVisualTreeTools.GetChildrenRecursive(mainWindow);
			if (descendants != null) {
				// Bounds are local to the tool-tip; only their origin is converted to screen
				// coordinates below while width and height stay in local units, so both rectangles
				// can be compared in screen space.
				Rect descendantBounds = VisualTreeHelper.GetDescendantBounds(this);
				// Empty bounds mean nothing is rendered yet; then no element is dimmed.
				if (descendantBounds != Rect.Empty) {
					Point descendantPoint = this.PointToScreen(new Point(descendantBounds.X, descendantBounds.Y));
					descendantBounds.X = descendantPoint.X;
					descendantBounds.Y = descendantPoint.Y;
					FrameworkElement frameworkElement;
					Rect frameworkElementBounds;
					foreach (DependencyObject descendant in descendants) {
						if (descendant is FrameworkElement) {
							frameworkElement = descendant as FrameworkElement;
							if ((bool)frameworkElement.GetValue(SiCToolTipService.DimOnToolTipProperty)) {
								frameworkElementBounds = VisualTreeHelper.GetDescendantBounds(frameworkElement);
								if (frameworkElementBounds != Rect.Empty) {
									descendantPoint = frameworkElement.PointToScreen(new Point(frameworkElementBounds.X, frameworkElementBounds.Y));
									frameworkElementBounds.X = descendantPoint.X;
									frameworkElementBounds.Y = descendantPoint.Y;
									// Only elements overlapping the tool-tip get dimmed, e.g. a
									// tool-tip at screen 100,100 size 50x20 dims an element at
									// 120,110 but not one at 300,300.
									if (descendantBounds.IntersectsWith(frameworkElementBounds)) {
										result.Add(frameworkElement);
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		#endregion internal methods

		#region overrides

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. 
		/// In simplest terms, this method is called just before a UI element displays in an application. 
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			this.SetValue(SiEffects.Behavior.SiCManagedEffectLayerPresenter.EffectSourcesProperty, SiCToolTip.BlurId);
		}
		/// <summary>
		/// Recognizes when the Content property changes.
		/// </summary>
		/// <param name="oldContent">Old content object.</param>
		/// <param name="newContent">New content object.</param>
		protected override void OnContentChanged(object oldContent, object newContent) {
			base.OnContentChanged(oldContent, newContent);
			if (newContent != null) {
				SetCurrentValue(UIElement.VisibilityProperty, Visibility.Visible);
			} else {
				SetCurrentValue(UIElement.VisibilityProperty, Visibility.Collapsed);
			}
		}
		/// <summary>
		/// Invoked whenever the loaded ToolTip is opened.
		/// </summary>
		/// <param name="e">Information about the event that just occurred.</param>
		protected override void OnOpened(RoutedEventArgs e) {
			base.OnOpened(e);
			List<FrameworkElement> validDimControls = this.GetValidDimControls();
			// The list is cleared before new storyboards are added so OnClosed only removes
			// storyboards of this opening.
			this._currentStoryboards.Clear();
			if (validDimControls != null) {
				foreach (FrameworkElement control in validDimControls) {
					double opacity = (double)control.GetValue(SiCToolTipService.DimOpacityProperty);
					double animationDuration = (double)control.GetValue(SiCToolTipService.DimAnimationDurationProperty);
					bool isAnimated = (bool)control.GetValue(SiCToolTipService.IsDimAnimatedProperty);
					if (isAnimated) {
						DoubleAnimation animation = new DoubleAnimation();
						// Starting from the current opacity avoids a jump if the element was
						// already partly faded.
						animation.From = control.Opacity;
						animation.To = opacity;
						animation.DecelerationRatio = 0.2;
						// DimAnimationDuration is read as milliseconds.
						animation.Duration = new Duration(TimeSpan.FromMilliseconds(animationDuration));
						Storyboard storyboard = new Storyboard();
						storyboard.Children.Add(animation);
						Storyboard.SetTarget(animation, control);
						Storyboard.SetTargetProperty(animation, new PropertyPath(FrameworkElement.OpacityProperty));
						storyboard.Begin();
						this._currentStoryboards.Add(storyboard);
					} else {
						// A local value overrides style and bindings; OnClosed clears it to return
						// to them.
						control.Opacity = (double)control.GetValue(SiCToolTipService.DimOpacityProperty);
					}
				}
			}

			// The effect layer is set on the window that holds the placement target, which may
			// differ from the main window used for dimming.
			this._ownerCache = SiCVisualTreeTools.FindParent<Window>(this.PlacementTarget, false);
			if (this._ownerCache != null) {
				// The previous id is saved so OnClosed can restore it; if it was null, OnClosed
				// restores neither the id nor ClipToBounds.
				this._oldBlurIdCache = this._ownerCache.GetValue(SiEffects.Behavior.SiCEffectLayerManager.EffectLayerSourceIDProperty);
				FrameworkElement contentRoot = VisualTreeHelper.GetChild(this._ownerCache, 0) as FrameworkElement;
				if (contentRoot != null) {
					this._oldClipToBoundsCache = contentRoot.ClipToBounds;
					// Clipping the window's root keeps the blur effect inside the window area.
					contentRoot.ClipToBounds = true;
				}
				// Pointing the window's effect layer to this tool-tip's id applies the background
				// blur.
				this._ownerCache.SetValue(SiEffects.Behavior.SiCEffectLayerManager.EffectLayerSourceIDProperty, SiCToolTip.BlurId);
			}
		}
		/// <summary>
		/// Invoked whenever an unhandled Closed event reaches this element in its route.Raises the Closed event.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnClosed(RoutedEventArgs e) {
			base.OnClosed(e);
			// All tagged elements are visited, not only those dimmed on open, since the tool-tip
			// may have moved.
			List<FrameworkElement> dimControls = this.GetDimControls();
			if (dimControls != null) {
				foreach (FrameworkElement control in dimControls) {
					bool isAnimated = (bool)control.GetValue(SiCToolTipService.IsDimAnimatedProperty);
					if (!isAnimated) {
						// Clearing also removes any opacity a caller set locally on a non-animated
						// tagged element.
						control.ClearValue(FrameworkElement.OpacityProperty);
					}
				}
			}
			foreach (Storyboard storyboard in this._currentStoryboards) {
				// Removing the storyboards drops the animated value, so the opacity falls back to
				// its base value.
				storyboard.Remove();
			}
			this._currentStoryboards.Clear();
			if (this._ownerCache != null && this._oldBlurIdCache != null) {
				this._ownerCache.SetValue(SiEffects.Behavior.SiCEffectLayerManager.EffectLayerSourceIDProperty, this._oldBlurIdCache);
				FrameworkElement contentRoot = VisualTreeHelper.GetChild(this._ownerCache, 0) as FrameworkElement;
				if (contentRoot != null) {
					contentRoot.ClipToBounds = this._oldClipToBoundsCache;
				}
			}
			// Reset so a later close without a matching open does not touch a stale window.
			this._ownerCache = null;
		}

		#endregion overrides
	}
}
