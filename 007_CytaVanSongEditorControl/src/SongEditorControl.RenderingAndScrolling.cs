/*
 * Handles the piano roll's per-call updates, resizing, scrolling, wheel and mouse-move input, all
 * in the roll's scroll viewer coordinates. The rendering handler auto-scrolls while a drag nears a
 * viewport edge, moves the playback position while + or - is held, and applies redraws that other
 * code requested through flags. Scroll changes propagate from the roll viewer to the info strip
 * (horizontal) and the key strip (vertical), so the roll viewer's offsets are the single source
 * that the other strips follow. Mouse-move turns pixel positions into clock units using 960 clocks
 * per MeterWidth pixels. It then drags parameters, erases or box-selects notes, or sets hover
 * cursors and snapped guide lines.
 */
using CytaVan.SongEditorControl.Memento;
using CytaVan.SongEditorControl.Models;
using CytaVan.ToolBarControl;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using WinForms = System.Windows.Forms;

namespace CytaVan.SongEditorControl
{
	public partial class SongEditorControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Edge auto-scroll uses a 24 px margin, and speed grows with how far the pointer passes
		/// it. For example, a drag at X = 4 gives -20 px, which is -2.5 px per call after dividing
		/// by 8. In analyze mode outside the select tools it divides by 100 instead, giving -0.2
		/// px.
		/// </summary>
		private void CompositionTargetRendering(object sender, EventArgs e)
		{
			if (pianoRollPanel != null)
			{
				FirstNoteCentering();
				if (pianoRollPanel.IsDragging)
				{
					bool isScrolled = false;
					Point dragPosition = Mouse.GetPosition(pianoRollScrollViewer);
					if (pianoRollPanel.IsDragScrollX)
					{
						if (dragPosition.X < 24.0)
						{
							double scrollX = dragPosition.X - 24.0;
							scrollX = (AnalyzeMode != 0 && editMode2 != EditMode.Select && editMode2 != EditMode.BulkSelect) ? (scrollX / 100.0) : (scrollX / 8.0);
							pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + scrollX);
							isScrolled = true;
						}
						else if (dragPosition.X > pianoRollScrollViewer.ViewportWidth - 24.0)
						{
							double scrollX2 = dragPosition.X - pianoRollScrollViewer.ViewportWidth + 24.0;
							scrollX2 = (AnalyzeMode != 0 && editMode2 != EditMode.Select && editMode2 != EditMode.BulkSelect) ? (scrollX2 / 100.0) : (scrollX2 / 8.0);
							// Scrolling past the right end first widens the extent, so the scroll
							// can continue beyond the current song length instead of stopping at
							// the edge.
							if (pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth + scrollX2 > pianoRollScrollViewer.ExtentWidth)
							{
								pianoRollPanel.ExtendExtentWidth(false, 1);
							}
							pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + scrollX2);
							isScrolled = true;
						}
					}
					if (pianoRollPanel.IsDragScrollY)
					{
						if (dragPosition.Y < 24.0)
						{
							double scrollY = dragPosition.Y - 24.0;
							scrollY = (AnalyzeMode != 0 && editMode2 != EditMode.Select && editMode2 != EditMode.BulkSelect) ? (scrollY / 100.0) : (scrollY / 8.0);
							pianoRollScrollViewer.ScrollToVerticalOffset(pianoRollScrollViewer.VerticalOffset + scrollY);
							isScrolled = true;
						}
						else if (dragPosition.Y > pianoRollScrollViewer.ViewportHeight - 24.0)
						{
							double scrollY2 = dragPosition.Y - pianoRollScrollViewer.ViewportHeight + 24.0;
							scrollY2 = (AnalyzeMode != 0 && editMode2 != EditMode.Select && editMode2 != EditMode.BulkSelect) ? (scrollY2 / 100.0) : (scrollY2 / 8.0);
							pianoRollScrollViewer.ScrollToVerticalOffset(pianoRollScrollViewer.VerticalOffset + scrollY2);
							isScrolled = true;
						}
					}
					// The scroll moves the content under a pointer that has not moved, so the
					// parameter drag is replayed at the new content position. The index is the
					// time in 5 ms steps, from clock = x * 960 / MeterWidth (x = 128 at MeterWidth
					// 64 gives clock 1920).
					if (isScrolled && AnalyzeMode != 0)
					{
						double addHeight = pianoRollPanel.ViewportHeight - 8.0 - 8.0;
						double maxHeight = pianoRollPanel.ViewportHeight - 8.0 - 1.0;
						double x = dragPosition.X + pianoRollScrollViewer.HorizontalOffset;
						int index = (int)(Score.GetTime((int)(x * 960.0 / MeterWidth)) / 5.0);
						if (index >= 0)
						{
							ParameterDrag(x, dragPosition.Y, index, addHeight, maxHeight);
						}
					}
				}
				// Keyboard seeking runs only when idle and unfocused elsewhere: not playing, no
				// lyric or seven-segment input, main window active, and no Ctrl or Shift held.
				if (!IsPlay && lyricTextBox == null && !alphaParameterSevenSegment.IsInput && Application.Current.MainWindow != null && Application.Current.MainWindow.IsActive && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == ModifierKeys.None)
				{
					DateTime now = DateTime.Now;
					double totalSeconds = now.Subtract(lastTime).TotalSeconds;
					lastTime = now;
					if (totalSeconds > 0.0)
					{
						// The playback position moves at ten times real time. A 0.016 s gap
						// between calls moves Seconds by 0.16 s, clamped between zero and the time
						// at the extent's right edge.
						TimeSpan timeSpan = TimeSpan.FromSeconds(totalSeconds * 10.0);
						if ((Keyboard.GetKeyStates(Key.Add) & KeyStates.Down) > KeyStates.None)
						{
							TimeSpan timeSpan2 = TimeSpan.FromMilliseconds(Score.GetTime((int)(pianoRollPanel.ExtentWidth * 960.0 / MeterWidth)));
							TimeSpan seconds = Seconds + timeSpan;
							Seconds = ((seconds > timeSpan2) ? timeSpan2 : seconds);
						}
						else if ((Keyboard.GetKeyStates(Key.Subtract) & KeyStates.Down) > KeyStates.None)
						{
							TimeSpan seconds2 = Seconds - timeSpan;
							Seconds = ((seconds2 < TimeSpan.Zero) ? TimeSpan.Zero : seconds2);
						}
					}
				}
				// These flags are set elsewhere so the redraw and the audition reset happen here,
				// once, rather than at each request.
				if (isPianoRollRefresh)
				{
					isPianoRollRefresh = false;
					pianoRollPanel.InvalidateVisual();
				}
				if (isPianoRollRefreshAudition)
				{
					auditionButton.IsChecked = new bool?(false);
					isPianoRollRefreshAudition = false;
					if (AnalyzeMode == 0 && RangeSelectionMode == RangeSelectionModeKind.Single)
					{
						RangeSelectionMode = RangeSelectionModeKind.None;
						pianoRollPanel.InvalidateVisual();
					}
				}
			}
			// The info strip scrolls the roll viewer, not its own viewer, at half the margin
			// overshoot. The info strip then follows through the roll's ScrollChanged sync.
			if (pianoInfoPanel != null && pianoInfoPanel.IsDragging && pianoInfoPanel.IsDragScrollX)
			{
				Point position = Mouse.GetPosition(pianoInfoScrollViewer);
				if (position.X < 24.0)
				{
					double num = position.X - 24.0;
					pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + num / 2.0);
					return;
				}
				else if (position.X > pianoInfoScrollViewer.ViewportWidth - 24.0)
				{
					double num2 = position.X - pianoInfoScrollViewer.ViewportWidth + 24.0;
					pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + num2 / 2.0);
				}
			}
		}

		/// <summary>
		/// Ends any lyric edit first, so the text box is not left over content that is being
		/// re-laid out.
		/// </summary>
		private void pianoRollScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (lyricTextBox != null)
			{
				lyricTextBoxEnd(true);
			}
			if (pianoRollPanel != null)
			{
				pianoRollPanel.CheckExtentWidth();
				// Re-issues the current offset, so it is re-evaluated against the extent that
				// CheckExtentWidth may have changed.
				pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset);
				// NoteHeight grows so that 104 rows fill the viewport. For example, a viewport of
				// 832 px with NoteHeight 6 (624 px) sets NoteHeight to 8.
				if (pianoRollPanel.ViewportHeight > this.NoteHeight * 104.0)
				{
					this.NoteHeight = pianoRollPanel.ViewportHeight / 104.0;
				}
				double offset = pianoRollPanel.VerticalOffset;
				// Shifting by half the height change keeps the middle row in place. Shrinking by
				// 100 px adds 50 to the offset.
				if (e.NewSize.Height != e.PreviousSize.Height)
				{
					offset += (e.PreviousSize.Height - e.NewSize.Height) / 2.0;
				}
				pianoRollScrollViewer.ScrollToVerticalOffset(offset);
			}
		}

		private void pianoRollScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (pianoRollPanel != null)
			{
				// Any scroll forces the panel to re-render its backing store instead of reusing
				// the cached one.
				pianoRollPanel.IsForceRenderBackingStore = true;
			}
			if (pianoInfoScrollViewer != null && pianoInfoScrollViewer.HorizontalOffset != pianoRollScrollViewer.HorizontalOffset)
			{
				pianoInfoScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset);
			}
			// The current pitch is recomputed because a vertical scroll changes which row is under
			// a pointer that has not moved.
			if (pianoKeyScrollViewer != null && pianoKeyScrollViewer.VerticalOffset != pianoRollScrollViewer.VerticalOffset)
			{
				GetCurrentPitch(Mouse.GetPosition(pianoRollScrollViewer).Y);
				pianoKeyScrollViewer.ScrollToVerticalOffset(pianoRollScrollViewer.VerticalOffset);
			}
			if (pianoRollHorizontalScrollBar != null)
			{
				double num = 18.0;
				// This is the thumb length WPF would give in pixels: viewport / (range + viewport)
				// * track length. If it falls under 18 px, ViewportSize is raised so the thumb is
				// exactly 18 px. Without a Track the length is NaN and the assignment is skipped.
				double viewportSize = (pianoRollHorizontalScrollBar.Track != null) ? (pianoRollScrollViewer.ViewportWidth / (pianoRollHorizontalScrollBar.Maximum - pianoRollHorizontalScrollBar.Minimum + pianoRollScrollViewer.ViewportWidth) * pianoRollHorizontalScrollBar.Track.ActualWidth) : double.NaN;
				if (!double.IsNaN(viewportSize) && pianoRollHorizontalScrollBar.Track != null)
				{
					pianoRollHorizontalScrollBar.ViewportSize = ((viewportSize < num && pianoRollHorizontalScrollBar.Track.ActualWidth > num) ? (num * (pianoRollHorizontalScrollBar.Maximum - pianoRollHorizontalScrollBar.Minimum) / (pianoRollHorizontalScrollBar.Track.ActualWidth - num)) : pianoRollScrollViewer.ViewportWidth);
				}
				// The vertical bar follows the same 18 px minimum-thumb rule. For example, a 300
				// px track, range 10000 and viewport 500 give a 14.3 px thumb, so ViewportSize
				// becomes 18*10000/282 ≈ 638.3, which yields exactly 18 px.
				double viewportSize2 = (pianoRollVerticalScrollBar.Track != null) ? (pianoRollScrollViewer.ViewportHeight / (pianoRollVerticalScrollBar.Maximum - pianoRollVerticalScrollBar.Minimum + pianoRollScrollViewer.ViewportHeight) * pianoRollVerticalScrollBar.Track.ActualHeight) : double.NaN;
				if (!double.IsNaN(viewportSize2) && pianoRollVerticalScrollBar.Track != null)
				{
					pianoRollVerticalScrollBar.ViewportSize = ((viewportSize2 < num && pianoRollVerticalScrollBar.Track.ActualHeight > num) ? (num * (pianoRollVerticalScrollBar.Maximum - pianoRollVerticalScrollBar.Minimum) / (pianoRollVerticalScrollBar.Track.ActualHeight - num)) : pianoRollScrollViewer.ViewportHeight);
				}
				// Reports the scroll through PianoRollChanged with the score's track id. This runs
				// only when the horizontal bar exists, because it sits inside that check.
				if (Score != null)
				{
					PianoRollChanged(this, new MementoEventArgs(Score.TrackId));
				}
			}
		}

		/// <summary>
		/// An open lyric edit consumes the wheel: it is ended and nothing scrolls. Shift, or a
		/// wheel over the info strip, makes the wheel horizontal, and adding Ctrl turns it into a
		/// zoom.
		/// </summary>
		private void pianoRollScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (lyricTextBox != null)
			{
				lyricTextBoxEnd(true);
				return;
			}
			if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.None || sender == pianoInfoScrollViewer)
			{
				if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.None)
				{
					pianoRollPanel.IsZoomCenterMouse = true;
					if (e.Delta > 0)
					{
						// Horizontal zoom steps MeterWidth by 16 within 16..608, centred on the
						// mouse.
						MeterWidth = Math.Min(608.0, MeterWidth + 16.0);
						return;
					}
					MeterWidth = Math.Max(16.0, MeterWidth - 16.0);
					return;
				}
				else if (IsPlay || IsPlaying)
				{
					// During playback with auto-scroll on, the horizontal wheel does nothing,
					// because the view is being driven by the playhead.
					if (!IsAutoScrollEnable)
					{
						if (e.Delta > 0)
						{
							pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset - 40.0);
							return;
						}
						if (pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth >= pianoRollScrollViewer.ExtentWidth)
						{
							pianoRollPanel.ExtendExtentWidth(false, 1);
						}
						pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + 40.0);
						return;
					}
				}
				else
				{
					if (e.Delta > 0)
					{
						pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset - 40.0);
						return;
					}
					if (pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth >= pianoRollScrollViewer.ExtentWidth)
					{
						pianoRollPanel.ExtendExtentWidth(false, 1);
					}
					pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + 40.0);
					return;
				}
			}
			else if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.None)
			{
				// Scanning from the end, takes the first table index whose entry is at least
				// NoteHeight. Wheel up moves one entry toward the start and wheel down one entry
				// toward the end. At index 0 for wheel up, or at the last index for wheel down,
				// NoteHeight stays unchanged.
				for (int i = SongEditorControl.VerticalSlider2NoteHeight.Length - 1; i >= 0; i--)
				{
					if (this.NoteHeight <= SongEditorControl.VerticalSlider2NoteHeight[i])
					{
						if (e.Delta > 0)
						{
							if (i > 0)
							{
								this.NoteHeight = SongEditorControl.VerticalSlider2NoteHeight[i - 1];
								return;
							}
						}
						else
						{
							if (i >= SongEditorControl.VerticalSlider2NoteHeight.Length - 1)
							{
								break;
							}
							this.NoteHeight = SongEditorControl.VerticalSlider2NoteHeight[i + 1];
							return;
						}
					}
				}
				return;
			}
			else if (e.Delta > 0)
			{
				// A plain wheel scrolls vertically by exactly one row height.
				pianoRollScrollViewer.ScrollToVerticalOffset(pianoRollScrollViewer.VerticalOffset - this.NoteHeight);
				return;
			}
			else
			{
				pianoRollScrollViewer.ScrollToVerticalOffset(pianoRollScrollViewer.VerticalOffset + this.NoteHeight);
			}
		}

		private void pianoGrid_MouseMove(object sender, MouseEventArgs e)
		{
			// Every failure in move handling is written to the trace and swallowed, so a bad
			// position never breaks mouse input.
			try
			{
				Point position = e.GetPosition(pianoRollScrollViewer);
				// The pitch is updated only while the pointer is inside the viewport, not over the
				// horizontal bar below it.
				if (position.Y < pianoRollScrollViewer.ViewportHeight)
				{
					GetCurrentPitch(position.Y);
				}
				if (e.Source == pianoRollPanel)
				{
					if (pianoRollPanel.IsDragging && pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.Scroll)
					{
						// Grab-panning: moving the mouse 30 px right from the drag start lowers
						// the horizontal offset by 30.
						pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollPanel.DragBeginHorizontalOffset + pianoRollPanel.DragBeginX - position.X);
						pianoRollScrollViewer.ScrollToVerticalOffset(pianoRollPanel.DragBeginVerticalOffset + pianoRollPanel.DragBeginY - position.Y);
					}
					else if (!IsPlay)
					{
						double num = position.X + pianoRollScrollViewer.HorizontalOffset;
						double value = -1.0;
						if (AnalyzeMode != 0)
						{
							double addHeight = pianoRollPanel.ViewportHeight - 8.0 - 8.0;
							double maxHeight = pianoRollPanel.ViewportHeight - 8.0 - 1.0;
							int num2 = (int)(Score.GetTime((int)(num * 960.0 / MeterWidth)) / 5.0);
							if (num2 >= 0)
							{
								if (pianoRollPanel.IsDragging)
								{
									// Analyze mode 1 checks edge scrolling on both axes, and other
									// analyze modes only horizontally.
									if (AnalyzeMode == 1)
									{
										pianoRollPanel.CheckDragScroll(position.X, position.Y);
									}
									else
									{
										pianoRollPanel.CheckDragScrollX(position.X);
									}
									ParameterDrag(num, position.Y, num2, addHeight, maxHeight);
									if (Keyboard.Modifiers != ModifierKeys.None)
									{
										System.Windows.Threading.Dispatcher dispatcher = base.Dispatcher;
										Action callback = delegate()
										{
										};
										dispatcher.Invoke(callback, System.Windows.Threading.DispatcherPriority.Input, null);
									}
									pianoRollPanel.InvalidateVisual();
								}
								SetCursorToolTip(position, num, num2, addHeight, maxHeight);
							}
						}
						else if (pianoRollPanel.IsDragging)
						{
							pianoRollPanel.CheckDragScroll(position.X, position.Y);
							// The eraser deletes each note the drag crosses immediately. Audition
							// stays enabled only while selected notes remain.
							if (editMode2 == EditMode.Eraser)
							{
								ScoreNote scoreNote = Score.CheckNotePosition(num, position.Y + pianoRollScrollViewer.VerticalOffset);
								if (scoreNote != null)
								{
									scoreNote.IsSelected = true;
									Score.DeleteSelectedElement(true);
									UpdateTotalSeconds();
									auditionButton.IsEnabled = (Score.CountSelectedNote() > 0);
									auditionButton.IsChecked = new bool?(false);
								}
							}
							else if (pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.Area)
							{
								SelectRange(num);
							}
							else if (pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.Select)
							{
								// DragBeginX/Y are content coordinates, so the current point adds
								// the scroll offsets before the rectangle is normalised. A begin
								// point of (300,200) and a current point of (250,260) give left
								// 250, width 50, top 200, height 60.
								double left = pianoRollPanel.DragBeginX;
								double top = pianoRollPanel.DragBeginY;
								double right = position.X + pianoRollScrollViewer.HorizontalOffset;
								double bottom = position.Y + pianoRollScrollViewer.VerticalOffset;
								double width = (left > right) ? (left - right) : (right - left);
								left = Math.Min(left, right);
								double height = (top > bottom) ? (top - bottom) : (bottom - top);
								top = Math.Min(top, bottom);
								if (this.Score.SelectNoteArea(left, top, width, height) > 0 && this.auditionButton != null)
								{
									this.auditionButton.IsEnabled = true;
								}
							}
							pianoRollPanel.InvalidateVisual();
						}
						else if (editMode2 != EditMode.Eraser)
						{
							ScoreNote scoreNote2 = Score.CheckNotePosition(num, position.Y + pianoRollScrollViewer.VerticalOffset);
							if (scoreNote2 != null)
							{
								// Each end of a note has a resize grip that is 8 px wide, or a
								// quarter of the note's width if the note is under 32 px. At
								// MeterWidth 64, a duration of 240 gives a 16 px note with 4 px
								// grips.
								double num3 = MeterWidth * scoreNote2.Clock / 960.0;
								double num4 = MeterWidth * scoreNote2.Duration / 960.0;
								double num5 = num3 + num4;
								double num6 = (num4 < 32.0) ? (num4 / 4.0) : 8.0;
								if ((num >= num3 && num < num3 + num6) || (num >= num5 - num6 && num < num5))
								{
									pianoRollScrollViewer.Cursor = Cursors.SizeWE;
								}
								else
								{
									pianoRollScrollViewer.Cursor = Cursors.Hand;
								}
							}
							else
							{
								pianoRollScrollViewer.Cursor = ((editMode2 == EditMode.Select || editMode2 == EditMode.BulkSelect) ? null : Cursors.Pen);
								// The guide snaps to the Quantize grid in viewport coordinates.
								// With MeterWidth 64 and Quantize 240 the grid is 16 px, so
								// content x = 100 snaps to 96 minus the offset. In Select mode the
								// guide stays at -1, while BulkSelect still gets one.
								if (editMode2 != EditMode.Select)
								{
									double num7 = MeterWidth * Quantize / 960.0;
									value = Math.Floor((position.X + pianoRollScrollViewer.HorizontalOffset) / num7) * num7 - pianoRollScrollViewer.HorizontalOffset;
								}
							}
						}
						GuideCursorX = value;
					}
				}
				else if (e.Source == pianoInfoPanel)
				{
					if (pianoInfoPanel.IsDragging)
					{
						position = e.GetPosition(pianoInfoPanel);
						if (pianoInfoPanel.DragMode == PianoInfoPanel.DragModeKind.Scroll)
						{
							if ((!IsPlay && !IsPlaying) || !IsAutoScrollEnable)
							{
								pianoRollScrollViewer.ScrollToHorizontalOffset(pianoInfoPanel.DragBeginHorizontalOffset + pianoInfoPanel.DragBeginX - position.X);
							}
						}
						else if (pianoInfoPanel.DragMode == PianoInfoPanel.DragModeKind.Scale)
						{
							double num8 = pianoInfoPanel.DragBeginX - position.X;
							double num9 = position.Y - pianoInfoPanel.DragBeginY;
							// The scale drag locks to one direction once movement passes 8 px, and
							// horizontal is tested first. Moving DragBeginX by 8 removes the 8 px
							// dead zone, so the pan starts without a jump.
							if (pianoInfoDragDirection == DragDirection.None)
							{
								if (num8 < -8.0)
								{
									pianoInfoPanel.DragBeginX += 8.0;
									pianoInfoDragDirection = DragDirection.Horizontal;
								}
								else if (num8 > 8.0)
								{
									pianoInfoPanel.DragBeginX -= 8.0;
									pianoInfoDragDirection = DragDirection.Horizontal;
								}
								else if (num9 < -8.0 || num9 > 8.0)
								{
									pianoInfoDragDirection = DragDirection.Vertical;
								}
							}
							if (pianoInfoDragDirection == DragDirection.Horizontal)
							{
								if ((!IsPlay && !IsPlaying) || !IsAutoScrollEnable)
								{
									pianoRollScrollViewer.ScrollToHorizontalOffset(pianoInfoPanel.DragBeginHorizontalOffset + pianoInfoPanel.DragBeginX - position.X);
								}
							}
							else if (pianoInfoDragDirection == DragDirection.Vertical)
							{
								pianoRollPanel.IsZoomCenterMouse = true;
								// Vertical dragging changes the zoom slider by one step per 10 px
								// down, truncated toward zero and clamped to 0..24. For example,
								// 35 px down adds 3 to the value the drag started with.
								this.HorizontalSliderValue = Math.Min(24.0, Math.Max(0.0, dragBeginHorizontalSliderValue + (double)((int)(num9 / 10.0))));
							}
						}
						else if (!IsPlay)
						{
							pianoInfoPanel.CheckDragScroll(position.X);
						}
						pianoInfoPanel.InvalidateVisual();
					}
					else if (!IsPlay)
					{
						// The guide uses the quantized clock of the pointer converted back to
						// viewport pixels, plus 0.5. Hovering a marker or ruler element sets it to
						// -1.
						double value = GetQuantaizeClock(position.X + pianoRollScrollViewer.HorizontalOffset) * MeterWidth / 960.0 - pianoRollScrollViewer.HorizontalOffset + 0.5;
						if (editMode2 != EditMode.Eraser)
						{
							position = e.GetPosition(pianoInfoPanel);
							double num10 = position.X + pianoInfoScrollViewer.HorizontalOffset;
							double num11 = (double)StartMarker * MeterWidth / 960.0;
							double num12 = (double)EndMarker * MeterWidth / 960.0 - 8.0;
							// Marker handles lie in the top 10 px and are 8 px wide. The end
							// marker's handle sits just left of its position.
							if (position.Y < 10.0 && ((IsStartMarkerEnable && num10 >= num11 && num10 < num11 + 8.0) || (IsEndMarkerEnable && num10 >= num12 && num10 < num12 + 8.0)))
							{
								pianoInfoScrollViewer.Cursor = Cursors.Hand;
								value = -1.0;
							}
							else
							{
								ScoreElement scoreElement = null;
								// The rulers stack from y = 19, each 20 px tall only when shown,
								// in the order tempo, beat, key, dynamics. With tempo and key
								// shown and beat hidden, tempo spans 19–39, key 39–59 and dynamics
								// starts at 59.
								double num13 = 19.0;
								double num14 = IsTempoRulerChecked ? (num13 + 20.0) : num13;
								double num15 = IsBeatRulerChecked ? (num14 + 20.0) : num14;
								double num16 = IsKeyRulerChecked ? (num15 + 20.0) : num15;
								if (IsTempoRulerChecked && position.Y >= num13 && position.Y < num14)
								{
									scoreElement = Score.CheckTempoPosition(num10);
								}
								else if (IsBeatRulerChecked && position.Y >= num14 && position.Y < num15)
								{
									scoreElement = Score.CheckBeatPosition(num10);
								}
								else if (IsKeyRulerChecked && position.Y >= num15 && position.Y < num16)
								{
									scoreElement = Score.CheckKeyPosition(num10);
								}
								else if (IsDynamicsRulerChecked && position.Y >= num16)
								{
									scoreElement = Score.CheckDynamicsPosition(num10);
								}
								if (scoreElement != null)
								{
									pianoInfoScrollViewer.Cursor = Cursors.Hand;
									value = -1.0;
								}
								else
								{
									pianoInfoScrollViewer.Cursor = ((editMode2 == EditMode.Select || editMode2 == EditMode.BulkSelect) ? null : Cursors.Pen);
								}
							}
						}
						this.InfoGuideCursorX = value;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
	}
}
