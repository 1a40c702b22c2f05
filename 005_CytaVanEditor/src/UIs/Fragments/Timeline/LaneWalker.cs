using System;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
	/// <summary>
	/// A unit on a lane: the container <see cref="Lane"/> makes for each of its items. It stands on the
	/// lane's canvas at its start time and is as wide as its duration (AnchorLine pixels a second).
	/// </summary>
	public sealed class LaneWalker : ListBoxItem
	{
		public static readonly DependencyProperty StartTimeProperty
			= DependencyProperty.Register("StartTime", typeof(TimeSpan), typeof(LaneWalker), new FrameworkPropertyMetadata(TimeSpan.Zero, (o, e) => (o as LaneWalker).Relocate()));
		public static readonly DependencyProperty DurationProperty
			= DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(LaneWalker), new FrameworkPropertyMetadata(TimeSpan.Zero, (o, e) => (o as LaneWalker).Relocate()));
		public static readonly DependencyProperty IsTargetedProperty
			= DependencyProperty.Register("IsTargeted", typeof(bool), typeof(LaneWalker), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public static readonly DependencyProperty IsActiveProperty
			= DependencyProperty.Register("IsActive", typeof(bool), typeof(LaneWalker), new FrameworkPropertyMetadata(true));

		public TimeSpan StartTime
		{
			get { return (TimeSpan)GetValue(StartTimeProperty); }
			set { SetValue(StartTimeProperty, value); }
		}
		public TimeSpan Duration
		{
			get { return (TimeSpan)GetValue(DurationProperty); }
			set { SetValue(DurationProperty, value); }
		}
		/// <summary>Marked for the drag and edit commands (several walkers move together).</summary>
		public bool IsTargeted
		{
			get { return (bool)GetValue(IsTargetedProperty); }
			set { SetValue(IsTargetedProperty, value); }
		}
		/// <summary>Whether the unit may be dragged (a unit that is not valid may not).</summary>
		public bool IsActive
		{
			get { return (bool)GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}

		/// <summary>The lane that holds the walker now; null once it was taken away.</summary>
		public Lane CurrentOwner { get; private set; }

		public void Register(Lane owner)
		{
			Unregister();
			CurrentOwner = owner;
			owner.ScaleChanged += Owner_ScaleChanged;
			Relocate();
		}

		public void Unregister()
		{
			if (CurrentOwner == null) return;
			CurrentOwner.ScaleChanged -= Owner_ScaleChanged;
			CurrentOwner = null;
		}

		private void Owner_ScaleChanged(object sender, ScaleChangedEventArgs e) => Relocate();

		private void Relocate()
		{
			if (CurrentOwner == null) return;
			Canvas.SetLeft(this, StartTime.TotalSeconds * CurrentOwner.AnchorLine);
			Width = Math.Max(0D, Duration.TotalSeconds * CurrentOwner.AnchorLine);
		}
	}
}
