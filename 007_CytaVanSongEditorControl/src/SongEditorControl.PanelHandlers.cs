/*
 * Handles the song editor's panel controls. These record a score's alpha change as an undoable
 * step, return keyboard focus to the piano roll, reset the right pane width from the splitter,
 * switch audition from the palette button, and step the zoom sliders. The alpha handler builds a
 * memento command, runs it through the shared command manager, and raises Edited. It then redraws
 * the piano roll when alpha matters to the current analysis view.
 */
using CytaVan.SongEditorControl.Memento;
using CytaVan.SongEditorControl.Models;
using CytaVan.ToolBarControl;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Serialization;

namespace CytaVan.SongEditorControl
{
	/// <summary>
	/// SongEditControlのインターフェース
	/// </summary>
	public partial class SongEditorControl : UserControl, INotifyPropertyChanged, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		#region アルファ値調整パネル

		/// <summary>
		/// The command pairs the score's stored memento with a fresh snapshot of its alpha and
		/// track id. It must be built before AlphaMemento is replaced, or both sides would be the
		/// same snapshot.
		/// </summary>
		private void alphaParameterMemento(CytaVan.SongEditorControl.Models.Score score) {
			var before_data = score.AlphaMemento.MementoData;

            var edit_commands = new List<Memento.ICommand>();

            var next_data = new ScoreAlphaMemento(score.Alpha, score.TrackId);

            var memento_command = new MementoCommand<double, Guid>(score.AlphaMemento, next_data);

            edit_commands.Add(memento_command);
			score.AlphaMemento = next_data;

			// 編集履歴マネージャに入れて，登録
            commandManager.Invoke(edit_commands);

			Edited(this, new MementoEventArgs(score.TrackId));
            // The redraw happens only in analysis mode 6 or when the Alpha flag is set in
            // AnalyzeRefer, and it is skipped while pianoRollPanel is null.
            if (AnalyzeMode == 6 || (AnalyzeRefer & AnalyzeFlags.Alpha) != AnalyzeFlags.None) {
                if (pianoRollPanel != null)
                    pianoRollPanel.InvalidateVisual();
            }
        }

        private void alphaParameterSevenSegment_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // When focus leaves the seven-segment entry, it goes back to the piano roll's scroll
            // viewer so keys reach it again.
            if (!alphaParameterSevenSegment.IsKeyboardFocusWithin) {
                Keyboard.Focus(pianoRollScrollViewer);
            }
        }
        #endregion


	    private void horizontalSplitter_LeftButtonDown(object sender, MouseButtonEventArgs e)
	    {
	        // A Ctrl+click resets the pane to 64 pixels, and marking the event handled stops
	        // further routing of the press.
	        if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
	        {
	            RightPaneWidth = new GridLength(64);
	            e.Handled = true;
	        }
	    }

	    private void horizontalSplitter_DoubleClick(object sender, MouseButtonEventArgs e)
	    {
	        RightPaneWidth = new GridLength(64);
	        e.Handled = true;
	    }

	    #region 音源再生関連

		/// <summary>
		/// パレット上の音源再生ボタンチェック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void auditionButton_Checked(object sender, RoutedEventArgs e)
		{
            AuditionSwitch(false);
        }

		/// <summary>
		/// パレット上の音源再生ボタンチェック解除時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void auditionButton_Unchecked(object sender, RoutedEventArgs e) {
			// Unchecking re-enables audition only while nothing is playing.
			if (!IsPlay) {
				AuditionSwitch(true);
			}
		}


		#endregion

		#region 表示スケール

		private void verticalZoomSliderMinus_Click(object sender, RoutedEventArgs e)
		{
			// Both sliders move one step per click within 0 to 24. For example, at 24 a further
			// increase does nothing.
			if (VerticalSliderValue < 24) {
				VerticalSliderValue += 1;
			}
		}

		private void verticalZoomSliderPlus_Click(object sender, RoutedEventArgs e) {
			if (VerticalSliderValue > 0) {
				VerticalSliderValue -= 1;
			}
		}

		private void horizontalZoomSliderMinus_Click(object sender, RoutedEventArgs e) {
			if (HorizontalSliderValue > 0) {
			    HorizontalSliderValue -= 1;
			}
		}

		private void horizontalZoomSliderPlus_Click(object sender, RoutedEventArgs e) {
			if (HorizontalSliderValue < 24) {
			    HorizontalSliderValue += 1;
			}
		}

	    #endregion
    }
}
