/*
 * A timeline lane lists its units as LaneWalker containers and lets the user press, select and
 * drag them, alone or as a group, within the lane or onto another lane. A press records the
 * grabbed container in static fields shared by every lane and captures the mouse. Once the pointer
 * passes the system drag distance, the targeted units become a LocatorGhost adorner that follows
 * the mouse and can snap to the grid or to ruler bars while Alt is held. On release, the lane
 * under the pointer is found and the drop goes to that lane's commands, unless units overlap and
 * the lane disallows it. Release, Escape and main-window deactivation all end the drag the same
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
	[StyleTypedProperty(Property = nameof(ItemContainerStyle), StyleTargetType = typeof(LaneWalker))]
	public sealed class Lane : Selector
	{
		public static readonly DependencyProperty QueryDragCommandProperty
			= DependencyProperty.Register("QueryDragCommand", typeof(ICommand), typeof(Lane), new PropertyMetadata(null));
		public static readonly DependencyProperty DropFilesCommandProperty
			= DependencyProperty.Register("DropFilesCommand", typeof(ICommand), typeof(Lane), new PropertyMetadata(null));
		public static readonly DependencyProperty WalkersCollidedCommandProperty
			= DependencyProperty.Register("WalkersCollidedCommand", typeof(ICommand), typeof(Lane), new PropertyMetadata(null));
		public static readonly DependencyProperty ReceivedWalkerCommandProperty
			= DependencyProperty.Register("ReceivedWalkerCommand", typeof(ICommand), typeof(Lane), new PropertyMetadata(null));
		public static readonly DependencyProperty AutoScrollingCommandProperty
			= DependencyProperty.Register("AutoScrollingCommand", typeof(ICommand), typeof(Lane), new PropertyMetadata(null));

		/// <summary>
		/// Changing the scale re-coerces AnchorLine first, so handlers of ScaleChanged already see
		/// the scaled grid step.
		/// </summary>
		public static readonly DependencyProperty ScaleFactorProperty
			= Ruler.ScaleFactorProperty.AddOwner(typeof(Lane), new FrameworkPropertyMetadata((o, e) => { o.CoerceValue(AnchorLineProperty); (o as Lane).ScaleChanged(o, new ScaleChangedEventArgs((double)e.OldValue, (double)e.NewValue)); }));
		public static readonly DependencyProperty LengthPerSecondProperty
			= Ruler.LengthPerSecondProperty.AddOwner(typeof(Lane));
		/// <summary>
		/// Coercion multiplies the base value by ScaleFactor, and it starts again from the base
		/// value each time, so scale changes never compound: with the default 80 and a scale of 1.5
		/// the value is 120, and going back to a scale of 1 gives 80 again.
		/// </summary>
		public static readonly DependencyProperty AnchorLineProperty
			= DependencyProperty.Register("AnchorLine", typeof(double), typeof(Lane), new FrameworkPropertyMetadata(80D, null, (o, value) => (double)value * (o as Lane).ScaleFactor));
		public static readonly DependencyProperty HorizontalOffsetProperty
			= DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(Lane), new FrameworkPropertyMetadata(0D));
		public static readonly DependencyProperty ViewportWidthProperty
			= DependencyProperty.Register("ViewportWidth", typeof(double), typeof(Lane), new FrameworkPropertyMetadata(0D));
		public static readonly DependencyProperty RelativeRulerProperty
			= DependencyProperty.Register("RelativeRuler", typeof(Ruler), typeof(Lane), new PropertyMetadata(null));
		/// <summary>
		/// The snap line's position relative to the visible area (HorizontalOffset already
		/// subtracted), or null when nothing snaps; it binds two-way by default so a bound view can
		/// draw it.
		/// </summary>
		public static readonly DependencyProperty SnappingPositionProperty
			= DependencyProperty.Register("SnappingPosition", typeof(double?), typeof(Lane), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public ICommand QueryDragCommand
		{
			get { return GetValue(QueryDragCommandProperty) as ICommand; }
			set { SetValue(QueryDragCommandProperty, value); }
		}
		public ICommand DropFilesCommand
		{
			get { return GetValue(DropFilesCommandProperty) as ICommand; }
			set { SetValue(DropFilesCommandProperty, value); }
		}
		public ICommand WalkersCollidedCommand
		{
			get { return GetValue(WalkersCollidedCommandProperty) as ICommand; }
			set { SetValue(WalkersCollidedCommandProperty, value); }
		}
		public ICommand ReceivedWalkerCommand
		{
			get { return GetValue(ReceivedWalkerCommandProperty) as ICommand; }
			set { SetValue(ReceivedWalkerCommandProperty, value); }
		}
		public ICommand AutoScrollingCommand
		{
			get { return GetValue(AutoScrollingCommandProperty) as ICommand; }
			set { SetValue(AutoScrollingCommandProperty, value); }
		}
		public double ScaleFactor
		{
			get { return (double)GetValue(ScaleFactorProperty); }
			set { SetValue(ScaleFactorProperty, value); }
		}
		public double LengthPerSecond
		{
			get { return (double)GetValue(LengthPerSecondProperty); }
			set { SetValue(LengthPerSecondProperty, value); }
		}
		/// <summary>Pixels a second on the lane: the bound length of a second times ScaleFactor, as on the ruler.</summary>
		public double AnchorLine
		{
			get { return (double)GetValue(AnchorLineProperty); }
			set { SetValue(AnchorLineProperty, value); }
		}
		public double HorizontalOffset
		{
			get { return (double)GetValue(HorizontalOffsetProperty); }
			set { SetValue(HorizontalOffsetProperty, value); }
		}
		public double ViewportWidth
		{
			get { return (double)GetValue(ViewportWidthProperty); }
			set { SetValue(ViewportWidthProperty, value); }
		}
		public Ruler RelativeRuler
		{
			get { return GetValue(RelativeRulerProperty) as Ruler; }
			set { SetValue(RelativeRulerProperty, value); }
		}
		public double? SnappingPosition
		{
			get { return GetValue(SnappingPositionProperty) as double?; }
			set { SetValue(SnappingPositionProperty, value); }
		}

		/// <summary>
		/// When false, drops are checked with HasCollided before they are passed on.
		/// </summary>
		public bool AllowsOverlap { get; set; }

		public event EventHandler<ScaleChangedEventArgs> ScaleChanged = delegate { };
		/// <summary>
		/// Raised once per drag with the grabbed container, which is null if that container is not
		/// a LaneWalker.
		/// </summary>
		public event Action<LaneWalker> BeganDragging = delegate { };

		/// <summary>
		/// Snap tolerance in pixels on either side of a grid line or bar line.
		/// </summary>
		private const double anchorRange = 8D;
		private const double minimumExtent = 16D;
		/// <summary>
		/// Static so that the release handler can tell whether the lane under the pointer is the
		/// lane where the press began.
		/// </summary>
		private static FrameworkElement capturedElement;
		private static Lane capturingLane;

		private AdornerLayer adornerLayer;
		private Point capturedPoint;
		/// <summary>
		/// Press position in main-window coordinates; it lets mouse moves tell a still pointer over
		/// a moving lane apart from a real drag.
		/// </summary>
		private Point globalCapturedPoint;
		/// <summary>
		/// Left edge of the grabbed container in lane coordinates at the moment of the press.
		/// </summary>
		private Point elementOrigin;
		private bool isDragging = false;
		private LocatorGhost locator;
		/// <summary>
		/// Offset from the grabbed container to the earliest selected unit, so the ghost, which
		/// starts at that unit, is placed relative to the grab.
		/// </summary>
		private Vector locatorOffset;
		/// <summary>
		/// Targeted, active containers in start-time order; its order gives the data contexts and
		/// the index passed to the drop commands.
		/// </summary>
		private IEnumerable<LaneWalker> extraSelections;

		public Lane()
		{
			Loaded += Lane_Loaded;
			Unloaded += Lane_Unloaded;
			// A drag in progress is ended if the main window loses activation; Unloaded removes
			// this handler.
			Application.Current.MainWindow.Deactivated += MainWindow_Deactivated;
		}

		static Lane()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Lane), new FrameworkPropertyMetadata(typeof(Lane)));
			ClipToBoundsProperty.OverrideMetadata(typeof(Lane), new FrameworkPropertyMetadata(true));
		}

		protected override DependencyObject GetContainerForItemOverride() => new LaneWalker();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is LaneWalker;

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			(element as LaneWalker)?.Register(this);
		}

		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
		{
			(element as LaneWalker)?.Unregister();
			base.ClearContainerForItemOverride(element, item);
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			// Runs only once containers exist; when the newly added item is not the current
			// SelectedItem, that item's container is deselected.
			if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated  && e.AddedItems.Count > 0 && e.AddedItems[0] != SelectedItem)
			{
				if (ItemContainerGenerator.ContainerFromItem(SelectedItem) is LaneWalker walker) { walker.IsSelected = false; }
			}
		}

		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			capturedPoint = e.GetPosition(this);
			globalCapturedPoint = e.GetPosition(Application.Current.MainWindow);
			var source = InputHitTest(capturedPoint) as DependencyObject;
			if (source == null) { return; }
			// Only presses that land inside an item container are tracked, so presses on empty
			// lane space start no drag.
			capturedElement = ContainerFromElement(source) as FrameworkElement;
			if (capturedElement == null) { return; }
			// The pressed unit is selected and targeted (delete and drag take the targeted units):
			// alone on a plain press on an untargeted unit, added to them with Ctrl. SetCurrentValue
			// keeps the container style's bindings to the unit.
			if (capturedElement is LaneWalker walker)
			{
				if (Keyboard.Modifiers != ModifierKeys.Control && !walker.IsTargeted)
				{
					foreach (var item in Items) { (ItemContainerGenerator.ContainerFromItem(item) as LaneWalker)?.SetCurrentValue(LaneWalker.IsTargetedProperty, false); }
				}
				walker.SetCurrentValue(LaneWalker.IsTargetedProperty, true);
				walker.SetCurrentValue(IsSelectedProperty, true);
			}
			// Capturing the mouse keeps the move and release events on this lane even after the
			// pointer leaves it for another lane.
			capturingLane = this;
			elementOrigin = capturedElement.TranslatePoint(new Point(), this);
			CaptureMouse();
			base.OnPreviewMouseLeftButtonDown(e);
		}

		protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
		{
			try
			{
				// The drop happens only for a left release while the right button is up; in every
				// other case the drag is just cancelled below.
				if (isDragging && e.ChangedButton == MouseButton.Left && e.RightButton == MouseButtonState.Released)
				{
					// A ghost dropped wholly outside the visible area is pulled back so that 40
					// pixels of it stay visible at the nearer edge.
					if (locator.LocationX + locator.ActualWidth < HorizontalOffset) { locator.LocationX = HorizontalOffset - locator.ActualWidth + 40D; }
					else if (locator.LocationX > HorizontalOffset + ViewportWidth) { locator.LocationX = HorizontalOffset + ViewportWidth - 40D; }
					// The ghost sits at the earliest unit, so removing locatorOffset gives the new
					// left edge of the grabbed unit.
					var destination = locator.LocationX - locatorOffset.X;
					// The lane under the pointer decides where the drop goes; if none is found the
					// drop is ignored.
					if (DeriveActualSource(this) is Lane target)
					{
						if (capturingLane == target)
						{
							// Inside the same lane, an overlap asks the user before
							// WalkersCollidedCommand runs; answering no drops nothing.
							if (!AllowsOverlap && HasCollided(capturedElement, locator) && WalkersCollidedCommand != null)
							{
								if (Notice.ShowQuestion(Properties.Resources.Message_Confirm_CreateNewTrack_ElementOverlapping) == MessageBoxResult.Yes)
								{
									// Both commands receive the lane's data context, the selected
									// units' data contexts in start-time order, the grabbed unit's
									// index among them and the position in AnchorLine units, e.g.
									// 240 pixels at an AnchorLine of 80 gives 3.
									WalkersCollidedCommand.Execute(new ReceivedWalkerCommandParameter(DataContext, extraSelections.Select(item => item.DataContext).ToArray(), extraSelections.IndexOf(capturedElement), destination / AnchorLine));
								}
							}
							else
							{
								ReceivedWalkerCommand.Execute(new ReceivedWalkerCommandParameter(DataContext, extraSelections.Select(item => item.DataContext).ToArray(), extraSelections.IndexOf(capturedElement), destination / AnchorLine));
							}
						}
						// The target lane tests its units against this lane's ghost (it has none of its own).
						else if (!target.AllowsOverlap && target.HasCollided(capturedElement, locator))
						{
							Notice.ShowWarning(Properties.Resources.Message_Warning_ElementOverlapping);
						}
						else
						{
							// Another lane converts with its own AnchorLine, so a drop at 240
							// pixels on a lane whose AnchorLine is 120 gives 2.
							target.ReceivedWalkerCommand?.Execute(new ReceivedWalkerCommandParameter(target.DataContext, extraSelections.Select(item => item.DataContext).ToArray(), extraSelections.IndexOf(capturedElement), destination / target.AnchorLine));
						}
					}
				}
			}
			catch (Exception ex) { Logger.WriteErrorLog(ex); }

			// The cleanup runs after the try block, so even a failed drop ends the drag, clears
			// the shared capture state and releases the mouse.
			EndDragging();
			capturedElement = null;
			capturingLane = null;
			ReleaseMouseCapture();
			base.OnPreviewMouseUp(e);
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			var position = e.GetPosition(this);
			if (isDragging)
			{
				try
				{
					// Subtracting the grab offset and adding locatorOffset keeps the ghost at the
					// same distance from the pointer as the units had at the press.
					var point = position - (capturedPoint - elementOrigin) + locatorOffset;
					MoveLocator(point);
				}
				catch (Exception ex) { Trace.WriteLine(ex.Message); }
			}
			else
			{
				// A drag starts only after a left-button press on a container and a move beyond
				// the system's minimum drag distance.
				if (capturedElement == null || e.LeftButton != MouseButtonState.Pressed || !AcceptsDragging(e.GetPosition(this))) { return; }
				// If the pointer has not moved in window coordinates, only the lane moved beneath
				// it, so the press point is reset instead of starting a drag.
				if (e.GetPosition(Application.Current.MainWindow).Equals(globalCapturedPoint)) {
					capturedPoint = position;
					return;
				}
				// A query with a true Result vetoes the drag for the grabbed unit's data.
				if (QueryDragCommand != null)
				{
					var query = new GeneralQuery(capturedElement.DataContext);
					QueryDragCommand.Execute(query);
					if (query.Result) { return; }
				}
				BeginDragging();
			}
			base.OnPreviewMouseMove(e);
		}

		protected override void OnDrop(DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop) && DropFilesCommand != null) {
				DropFilesCommand.Execute(new object[] { e.Data.GetData(DataFormats.FileDrop), e.GetPosition(this) });
			}
			base.OnDrop(e);
		}

		private void Lane_Loaded(object sender, RoutedEventArgs e)
		{
			adornerLayer = AdornerLayer.GetAdornerLayer(this);
			Loaded -= Lane_Loaded;
		}

		private void Lane_Unloaded(object sender, RoutedEventArgs e)
		{
			Application.Current.MainWindow.Deactivated -= MainWindow_Deactivated;
			Unloaded -= Lane_Unloaded;
		}

		private void MainWindow_Deactivated(object sender, EventArgs e)
		{
			if (isDragging)
			{
				EndDragging();
				capturedElement = null;
				capturingLane = null;
				ReleaseMouseCapture();
			}
		}

		/// <summary>
		/// Called each rendered frame while a drag runs, but only if AutoScrollingCommand was set
		/// when the drag began.
		/// </summary>
		private void CompositionTarget_Rendering(object sender, EventArgs e)
		{
			AutoScrollingCommand.Execute(null);

			// Escape is polled here rather than handled as a key event, so it cancels the drag
			// even while the mouse is captured.
			if (isDragging && Keyboard.IsKeyDown(Key.Escape))
			{
				EndDragging();
				capturedElement = null;
				capturingLane = null;
				ReleaseMouseCapture();
			}
		}

		private void MoveLocator(Point destination)
		{
			// The snap is worked out again on every move; when no snap applies the marker stays
			// cleared.
			SnappingPosition = null;

			if (Keyboard.Modifiers == ModifierKeys.Alt)
			{
				switch (RelativeRuler.TimeBase)
				{
					case TimeBase.Time:
						{
							// Time base: the left edge is tried first against multiples of
							// AnchorLine. With AnchorLine 80, X 165 gives 2 remainder 5, so it
							// snaps down to 160, and X 235 gives remainder 75 (at least 72), so it
							// snaps up to 240.
							var scale = (int)Math.DivRem((int)destination.X, (int)AnchorLine, out var remainder);
							if (remainder <= anchorRange)
							{
								destination.X = AnchorLine * scale;
								SnappingPosition = destination.X - HorizontalOffset;
							}
							else if (AnchorLine - anchorRange <= remainder)
							{
								destination.X = AnchorLine * (scale + 1);
								SnappingPosition = destination.X - HorizontalOffset;
							}
							else
							{
								// When the left edge is not near a grid line, the right edge is
								// tried instead; X 204 with width 36 ends at 236, remainder 76, so
								// the right edge snaps to 240 and X stays at 204.
								scale = (int)Math.DivRem((int)(destination.X + locator.ActualWidth), (int)AnchorLine, out remainder);
								if (remainder <= anchorRange)
								{
									destination.X = AnchorLine * scale - locator.ActualWidth;
									SnappingPosition = destination.X + locator.ActualWidth - HorizontalOffset;
								}
								else if (AnchorLine - anchorRange <= remainder)
								{
									destination.X = AnchorLine * (scale + 1) - locator.ActualWidth;
									SnappingPosition = destination.X + locator.ActualWidth - HorizontalOffset;
								}
							}
						}
						break;

					case TimeBase.Bars:
						if (RelativeRuler.PrimaryIndicationOffsets != null)
						{
							var destinationRight = destination.X + locator.ActualWidth;
							// Bars base: the nearest bar lying no more than anchorRange to the
							// left of the left edge, or anywhere to its right, is one candidate.
							var before = RelativeRuler.PrimaryIndicationOffsets.Select(value => new { source = value, lhs = value + anchorRange, rhs = destination.X, difference = Math.Abs(value + anchorRange - destination.X)})
								.Where( item => item.lhs >= item.rhs)
								.MinimumElement(item => item.difference);
							// The other candidate is the nearest bar lying no more than
							// anchorRange to the right of the right edge, or anywhere to its left;
							// both must exist before any snap happens.
							var after = RelativeRuler.PrimaryIndicationOffsets.Select(value => new { source = value, lhs = value - anchorRange, rhs = destinationRight, difference = Math.Abs(value - anchorRange - destinationRight)})
								.Where( item => item.lhs <= item.rhs)
								.MinimumElement(item => item.difference);

							if (before != null && after != null)
							{
								var result = Utility.MinimumElement(item => item.difference, before, after).source;
								// The chosen bar snaps the left edge (floored) or the right edge
								// (ceiled) only if it lies within anchorRange of that edge.
								if (Math.Abs(result - destination.X) <= anchorRange)
								{
									destination.X = Math.Floor(result);
									SnappingPosition = destination.X - HorizontalOffset;
								}
								else if (Math.Abs(result - destinationRight) <= anchorRange)
								{
									destination.X = Math.Ceiling(result) - locator.ActualWidth;
									SnappingPosition = destination.X + locator.ActualWidth - HorizontalOffset;
								}
							}
						}
						break;
				}
			}

			locator.LocationX = destination.X;
			var vertical = Mouse.GetPosition(this).Y;
			// Casting to int truncates toward zero, so negative positions are moved down by one
			// lane height first; with a height of 40, Y -10 becomes -50 and gives row -1 (-40),
			// while Y 50 gives 40.
			if (vertical < 0) { vertical -= ActualHeight; }
			locator.LocationY = ActualHeight * (int)(vertical / ActualHeight);
		}

		/// <summary>
		/// The distance is measured from capturedPoint, which mouse moves reset while the lane
		/// scrolls under a still pointer.
		/// </summary>
		private bool AcceptsDragging(Point point) => capturedElement != null && ( Math.Abs(point.X - capturedPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(point.Y - capturedPoint.Y) > SystemParameters.MinimumVerticalDragDistance );

		/// <summary>
		/// Builds the group from the targeted containers, shows the ghost, starts per-frame
		/// auto-scrolling and sets isDragging, which switches mouse moves to moving the ghost.
		/// </summary>
		private void BeginDragging()
		{
			try
			{
				if (!isDragging)
				{
					var selectedItems = new List<LaneWalker>();
					foreach(var item in Items)
					{
						var element = ItemContainerGenerator.ContainerFromItem(item) as LaneWalker;
						if (element != null && element.IsTargeted)
						{
							// Targeted but inactive units are untargeted and left out of the drag;
							// with no active ones no drag begins.
							if (element.IsActive) { selectedItems.Add(element); }
							else { element.IsTargeted = false; }
						}
					}
					if (!selectedItems.Any()) { return; }
					// The earliest unit comes first, so it anchors locatorOffset and the ghost's
					// position.
					selectedItems.Sort((lhs, rhs) => (int)(lhs.StartTime - rhs.StartTime).TotalMilliseconds);

					(extraSelections as IList).IfNotNull(list => list.Clear());
					extraSelections = selectedItems;

					locatorOffset = !extraSelections.Any() ? new Vector() : extraSelections.First().TranslatePoint(new Point(), capturedElement).ToVector();
					// The ghost starts at the grabbed container's left edge plus locatorOffset,
					// which is the left edge of the earliest selected unit.
					locator = new LocatorGhost(capturedElement, this, extraSelections ?? Enumerable.Empty<FrameworkElement>()) { LocationX = capturedPoint.X - (capturedPoint - elementOrigin).X + locatorOffset.X };
					adornerLayer.Add(locator);
					if(AutoScrollingCommand != null) { CompositionTarget.Rendering += CompositionTarget_Rendering; }
					isDragging = true;
					BeganDragging(capturedElement as LaneWalker);
				}
			}
			catch (Exception ex) { Logger.WriteErrorLog(ex); }
		}

		/// <summary>
		/// Safe to call when no drag is in progress; it then does nothing, so every release or
		/// cancel path can call it.
		/// </summary>
		private void EndDragging()
		{
			try
			{
				if (isDragging)
				{
					adornerLayer.Remove(locator);
					if(AutoScrollingCommand != null) { CompositionTarget.Rendering -= CompositionTarget_Rendering; }
					isDragging = false;
					SnappingPosition = null;
				}
			}
			catch (Exception ex) { Logger.WriteErrorLog(ex); }
		}

		/// <summary>
		/// Finds the lane under the pointer by hit testing inside the ItemsControl that holds this
		/// lane's container.
		/// </summary>
		private Lane DeriveActualSource(Lane source)
		{
			// ContainerOf climbs templated parents to an element whose type is exactly
			// SelectorItem; without one no lane is found.
			if (ContainerOf(source) is FrameworkElement container)
			{
				if (ItemsControl.ItemsControlFromItemContainer(container) is ItemsControl owner)
				{
					var point = Mouse.GetPosition(owner);
					// X is clamped to this lane's width so that a pointer beyond either end still
					// hits a lane in the list.
					if (point.X < 0) { point.X = 0; }
					else if (point.X > source.ActualWidth) { point.X = source.ActualWidth; }
					if(owner.InputHitTest(point) is FrameworkElement source2)
					{
						// The hit element is either part of a lane's template or part of a unit's
						// template; for a unit, the climb goes on to the LaneWalker and takes its
						// CurrentOwner.
						var lane = source2.TemplatedParent as Lane;
						if (lane == null)
						{
							do
							{
								source2 = source2.TemplatedParent as FrameworkElement;
								if(source2 is LaneWalker walker)
								{
									lane = walker.CurrentOwner;
									break;
								}
							} while (source2 != null);
						}
						return lane;
					}
				}
			}
			return null;
		}

		private FrameworkElement ContainerOf(FrameworkElement item) => item == null || item.GetType() == typeof(SelectorItem) ? item : ContainerOf(item.TemplatedParent as FrameworkElement);

		/// <summary>
		/// Tests every container of this lane except element against the ghost; a lane receiving
		/// units from another lane has no such container, so all of its containers are tested.
		/// </summary>
		private bool HasCollided(FrameworkElement element, LocatorGhost ghost)
		{
			foreach (var item in Items)
			{
				var container = ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
				if (container != element)
				{
					var center1 = container.ActualWidth / 2;
					var center2 = ghost.Width / 2;
					// Two spans overlap when the distance between their centres is less than the
					// sum of their half-widths: a container at 100 with width 60 (centre 130) and
					// a ghost at 150 with width 40 (centre 170) are 40 apart, under 50, so they
					// collide, while spans that only touch do not.
					if (Math.Abs(Canvas.GetLeft(container) + center1 - (ghost.LocationX + center2)) < center1 + center2) { return true; }
				}
			}
			return false;
		}

		private enum DragPurpose { Unknown, Relocate, StretchToLeft, StretchToRight }
	}
}
