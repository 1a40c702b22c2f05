/*
 * Handles the song editor's command actions and the dragging of analysis values on the piano roll
 * for the partial SongEditorControl class. The command handlers toggle debug drawing, switch the
 * voice language, open a property dialog for the selected tempo, beat, key or dynamics mark, and
 * export the Score through save dialogs. Mouse drags go through ParameterDrag, which widens the
 * edited index range in minParameterIndex and maxParameterIndex and then writes values into the
 * Score's New* arrays through InterpolationIntersectDraw and IntersectDraw, or erases them.
 * Intersect and IntersectAlpha compare Score.IntersectParameter with those arrays over the same
 * range, using the intersectDirection recorded during the drag. Losing keyboard focus cancels any
 * drag and resets this shared drag state.
 */
namespace CytaVan.SongEditorControl
{
    using CytaVan.SongEditorControl.Models;
    using CytaVan.SongEditorControl.Utilities;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// SongEditorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SongEditorControl : UserControl, INotifyPropertyChanged
    {
        #region コマンド実行

        /// <summary>
        /// 視覚効果音デバッグ表示の切り替え
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedDebugCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // 視覚効果音デバッグ表示の切り替え
            IsDebug = !IsDebug;
            // Flipping IsDebug does not repaint anything by itself, so the piano roll is
            // invalidated to redraw with the new IsDebug value at once.
            pianoRollPanel.InvalidateVisual();
        }

        /// <summary>
        /// 言語切り替え
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedLanguageChangeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Toggles between language 0 and 1. Any current value other than 0 counts as 1, so the
            // switch then goes to 0.
            int language = (Score.Language == 0) ? 1 : 0;
            // Each language has its own voice file under the relative voice folder, while the
            // dictionary folder passed below is the same for both.
            string voicePath = (language == 0) ? @"voice\voices\f801_normal_svss.tsvoice" : @"voice\voices\m602_normal_svss.tsvoice";

            // A negative return from ChangeVoice counts as failure. In that case the lyrics are
            // not rechecked, nothing is repainted and no message is shown.
            if (Score.ChangeVoice(voicePath, @"voice\dic", language) >= 0)
            {
                // Lyrics are rechecked after the voice change and before the repaint, so the
                // redraw shows the new check results.
                Score.CheckLyricAll();
                pianoRollPanel.InvalidateVisual();

                // The message reads Score.Language after the change rather than the local
                // variable, so it reports the language the Score actually holds.
                MessageBox.Show(Application.Current.MainWindow, (Score.Language == 0) ? "日本語ボイスに切り替えました。" : "英語ボイスに切り替えました。", "CytaVan CS6", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// メロディー（歌）のプロパティ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedInfoPropertyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Vertical anchors for the dialogs. The tempo row sits at 12 + 7 = 19, and each
            // enabled ruler pushes the rows below it down by 20. For example, with the tempo and
            // beat rulers on and the key ruler off, the dialogs open at tempo 19, beat 39, key 59
            // and dynamics 59.
            double verticalOffset = 12 + 7;
            double tempoVertical = (IsTempoRulerChecked ? verticalOffset + 20 : verticalOffset);
            double beatVertical = (IsBeatRulerChecked ? tempoVertical + 20 : tempoVertical);
            double keyVertical = (IsKeyRulerChecked ? beatVertical + 20 : beatVertical);

            // Selections are checked in a fixed priority: tempo, then beat, then key, then
            // dynamics. Only the first kind that has a selection gets a dialog, even when several
            // kinds are selected.
            ScoreTempo scoreTempo = Score.GetSelectedTempo();

            if (scoreTempo != null)
            {   // テンポ設定が選択されている場合
                // The x position turns the mark's clock into panel pixels (clock * MeterWidth /
                // 960) and subtracts the horizontal scroll. For example, clock 1920 with
                // MeterWidth 100 and offset 50 gives x 150. PointToScreen then converts that point
                // to screen coordinates.
                Point dialog = pianoInfoPanel.PointToScreen(new Point(MeterWidth * scoreTempo.Clock / 960.0 - pianoInfoScrollViewer.HorizontalOffset, verticalOffset));
                // TempoDialog and BeatDialog receive the screen coordinates as they are, while
                // KeyDialog and DynamicsDialog below receive them divided by DpiScale.
                TempoDialog(dialog.X, dialog.Y, scoreTempo, scoreTempo.Clock);
                // Both panels are repainted once the dialog returns, since either panel may draw
                // data the dialog changed.
                pianoInfoPanel.InvalidateVisual();
                pianoRollPanel.InvalidateVisual();
            }
            else
            {
                ScoreBeat scoreBeat = Score.GetSelectedBeat();

                if (scoreBeat != null)
                {   // 拍子設定が選択されている場合
                    Point dialog = pianoInfoPanel.PointToScreen(new Point(MeterWidth * scoreBeat.Clock / 960.0 - pianoInfoScrollViewer.HorizontalOffset, tempoVertical));
                    BeatDialog(dialog.X, dialog.Y, scoreBeat, scoreBeat.Clock);
                    pianoInfoPanel.InvalidateVisual();
                    pianoRollPanel.InvalidateVisual();
                }
                else
                {
                    ScoreKey scoreKey = Score.GetSelectedKey();

                    if (scoreKey != null)
                    {   // 調性設定が選択されている場合
                        Point dialog = pianoInfoPanel.PointToScreen(new Point(MeterWidth * scoreKey.Clock / 960.0 - pianoInfoScrollViewer.HorizontalOffset, beatVertical));
                        // Dividing by DpiScale converts the device pixels returned by
                        // PointToScreen into the units the dialog constructor takes.
                        KeyDialog keyDialog = new KeyDialog(Application.Current.MainWindow, dialog.X / DpiScale, dialog.Y / DpiScale,
                            Score, scoreKey, scoreKey.Clock, Quantize);
                        // The dialog is modal, so the repaints below run only after it closes.
                        keyDialog.ShowDialog();
                        pianoInfoPanel.InvalidateVisual();
                        pianoRollPanel.InvalidateVisual();
                    }
                    else
                    {
                        ScoreDynamics scoreDynamics = Score.GetSelectedDynamics();

                        if (scoreDynamics != null)
                        {   // 強弱記号が選択されている場合
                            Point dialog = pianoInfoPanel.PointToScreen(new Point(MeterWidth * scoreDynamics.Clock / 960.0 - pianoInfoScrollViewer.HorizontalOffset, keyVertical));
                            // Same positioning as the key dialog, but anchored at keyVertical, the
                            // row below every enabled ruler.
                            DynamicsDialog dynamicsDialog = new DynamicsDialog(Application.Current.MainWindow, dialog.X / DpiScale, dialog.Y / DpiScale,
                                Score, scoreDynamics, scoreDynamics.Clock, Quantize);
                            dynamicsDialog.ShowDialog();
                            pianoInfoPanel.InvalidateVisual();
                            pianoRollPanel.InvalidateVisual();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 名前を付けて保存（※Song Editor 開発用※）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedSaveCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Writes the score with SaveSongXml to the chosen path. The suggested name is the
            // loaded file name without its extension, and AddExtension appends the filter's
            // extension when the user types none.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = "名前を付けて保存(※Song Editor開発用※)",
                FileName = Path.GetFileNameWithoutExtension(loadedFileName),
                AddExtension = true,
                Filter = "CCS ファイル (*.ccs)|*.ccs|すべてのファイル (*.*)|*.*"
            };
            
            // ShowDialog returns bool?, so comparing with true treats both cancel (false) and null
            // as no save.
            if (saveFileDialog.ShowDialog() == true)
            {
                Score.SaveSongXml(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// 名前を付けて MIDI 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedSaveMidiCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Same dialog setup as the .ccs save, but with a MIDI filter.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = "MIDI ファイルの書き出し",
                FileName = Path.GetFileNameWithoutExtension(loadedFileName),
                AddExtension = true,
                Filter = "MIDI ファイル (*.mid)|*.mid|すべてのファイル (*.*)|*.*"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // Midi.Export takes an array of scores, so the current Score is wrapped in a
                // one-element array.
                Models.Score[] scores = {Score};
                Models.Midi.Export(saveFileDialog.FileName, scores);
            }
        }

        /// <summary>
        /// 名前を付けて XML 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedSaveXmlCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Same dialog setup as the other exports, but with a MusicXML filter.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = "MusicXML ファイルの書き出し",
                FileName = Path.GetFileNameWithoutExtension(loadedFileName),
                AddExtension = true,
                Filter = "MusicXML ファイル (*.xml)|*.xml|すべてのファイル (*.*)|*.*"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                ((dynamic)Score.singer).ClearScore();
                // The singer's score is cleared first and then refilled by ToScore(true), so the
                // export contains only the current Score. The calls on singer go through dynamic
                // and are therefore bound at run time.
                Score.ToScore(true);

                // A false return only writes a trace line, and the user is shown no message.
                if (!((dynamic)Score.singer).SaveScoreToMusicXML(saveFileDialog.FileName))
                {
                    System.Diagnostics.Trace.WriteLine("failed to save");
                }
            }
        }

        /// <summary>
        /// 名前を付けて LAB 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExecutedLabCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Same dialog setup as the other exports, but with a LAB filter.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = "LAB ファイルの書き出し",
                FileName = Path.GetFileNameWithoutExtension(loadedFileName),
                AddExtension = true,
                Filter = "LAB ファイル (*.lab)|*.lab|すべてのファイル (*.*)|*.*"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // An unset Timing flag or a null BaseTiming means the data is not analysed; LAB
                // export needs the timings.
                if (((Score.AnalyzedFlag & ToolBarControl.AnalyzeFlags.Timing) == 0) || (Score.BaseTiming == null))
                {   // F0等譜面データが解析されていなければ解析を行う
                    // The check looks only at the Timing bit of AnalyzedFlag, so the state of the
                    // other analysis flags does not matter for this export.
                    Score.GetParameter();
                }

                // The LAB file is written after the analysis call above, whenever that call was
                // needed.
                Score.SaveSongLab(saveFileDialog.FileName);
            }
        }
        #endregion コマンド実行

        /// <summary>
        /// 譜面編集領域がキーボードフォーカスを取得したときの再描画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pianoRollScrollViewer_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            // The panel field is checked before use, so the handler does nothing if it fires while
            // the field is still null.
            if (pianoRollPanel != null)
            {   // キーボードフォーカスを取得した場合 選択中要素を表示するため再描画
                pianoRollPanel.InvalidateVisual();
            }
        }

        /// <summary>
        /// ドラッグ中・コンテキストメニュー表示中にキーボードフォーカスを失ったら、動作がおかしくなってしまうため、ドラッグ処理を強制的に終了する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pianoRollScrollViewer_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            // Even when no drag is in progress, this resets the cursor, returns editMode2 (the
            // mode used during a drag) to editMode, and leaves intersect mode.
            SetCursor();
            editMode2 = editMode;
            IsIntersectMode = false;

            if (pianoRollPanel != null && pianoInfoPanel != null)
            {
                // The cleanup runs only when one of the panels is dragging. Otherwise the only
                // action is the repaint at the end.
                if (pianoRollPanel.IsDragging || pianoInfoPanel.IsDragging)
                {
                    pianoRollPanel.IsDragging = false;
                    pianoInfoPanel.IsDragging = false;
                    pianoInfoPanel.InvalidateVisual();
                    // Releasing mouse capture stops later mouse events from being routed to the
                    // panel that held the capture.
                    Mouse.Capture(null);

                    // テンポ値の選択クリア
                    Score.UnselectAllTempo();

                    // 拍子値の選択クリア
                    Score.UnselectAllBeat();

                    // 音符データの選択クリア
                    Score.UnselectAllElement();

                    // 一般モードの範囲選択をクリア
                    RangeSelectionMode = RangeSelectionModeKind.None;

                    // 非破壊試聴を中止
                    AuditionCancel(false);

                    // 解析モードの一時保存配列をすべて破棄
                    if (Score.IntersectParameter != null)
                    {
                        // Filling IntersectParameter with -1.0e+10 makes the intersection scans
                        // skip every segment, because they ignore any pair that contains that
                        // value.
                        Utility.ArrayFill(Score.IntersectParameter, -1.0e+10);
                    }
                }
                // The piano roll is repainted whether or not a drag was cancelled.
                pianoRollPanel.InvalidateVisual();
            }
        }

        /// <summary>
        /// 一般モードで領域選択中の処理
        /// </summary>
        /// <param name="x"></param>
        private void SelectRange(double x)
        {
            // クォンタイズ
            if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
            {
                // Unless Alt is held, x snaps down to the quantize grid. With MeterWidth 120 and
                // Quantize 240 the step is 30, so x 95 becomes 90.
                double meterPerQuantize = MeterWidth * Quantize / 960.0;
                x = Math.Floor(x / meterPerQuantize) * meterPerQuantize;

                // Floor can give a negative grid point when the drag goes left of the panel start,
                // so the result is clamped to 0. With Alt held, no clamp applies.
                if (x < 0.0)
                {
                    x = 0.0;
                }
            }

            // Start and length are taken from whichever end lies further left, so a leftward drag
            // also gives a positive duration. For example, DragBeginX 90 and x 30 with MeterWidth
            // 120 give clock 240 and duration 480.
            if (x >= pianoRollPanel.DragBeginX)
            {
                // The int casts truncate, so a fractional clock is rounded toward zero.
                RangeSelectionClock = (int)(pianoRollPanel.DragBeginX * 960.0 / MeterWidth);
                RangeSelectionDuration = (int)((x - pianoRollPanel.DragBeginX) * 960.0 / MeterWidth);
            }
            else
            {
                RangeSelectionClock = (int)(x * 960.0 / MeterWidth);
                RangeSelectionDuration = (int)((pianoRollPanel.DragBeginX - x) * 960.0 / MeterWidth);
            }

            // The audition button is enabled only when the range starts before the score's total
            // length. A zero duration leaves the button's state unchanged.
            if (RangeSelectionDuration > 0 && auditionButton != null)
            {
                auditionButton.IsEnabled = RangeSelectionClock < Score.TotalLength;
            }

            // Any earlier clock adjustment is cleared each time the range is recomputed.
            RangeSelectionAdjustClock = 0;

            // 音符データの選択
            Score.SelectElement(RangeSelectionClock, RangeSelectionDuration, true);
        }

        #region 解析値編集

        /// <summary>
        /// 2 直線が交差するか判定
        /// </summary>
        /// <param name="ay"></param>
        /// <param name="by"></param>
        /// <param name="cy"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        private bool JudgeIntersected(double ay, double by, double cy, double dy)
        {
            // Both products are the same value, because swapping both pairs flips the sign twice.
            // The test is true when a-c and b-d have opposite signs or either is zero, meaning the
            // segments a→b and c→d over the same step cross or touch. For example, a=1, b=3, c=2,
            // d=2 gives (-1)(1) = -1, so the result is true.
            return (((ay - cy) * (by - dy) <= 0.0d) && ((cy - ay) * (dy - by) <= 0.0d));
        }

        /// <summary>
        /// 2 つの配列を用いた交差判定
        /// </summary>
        /// <param name="baseTarget"></param>
        /// <param name="newTarget"></param>
        private void Intersect(ref double[] baseTarget, ref double[] newTarget)
        {
            // Walks the edited range one segment at a time and flips nowState at each point where
            // the stored line in Score.IntersectParameter crosses the candidate line. Each stretch
            // between one crossing and the next, or the end of the scan, is overwritten in
            // newTarget with the stored values.
            bool lastState = false;
            bool nowState = false;
            int beginIndex = -1;
            // maxParameterIndex is capped at the last index of baseTarget so that reading i + 1
            // stays inside the array. minParameterIndex is used as it is.
            int safeMaxParameterIndex = (maxParameterIndex > baseTarget.Length - 1) ? baseTarget.Length - 1 : maxParameterIndex;

            // The range must span at least two steps, and a shorter range leaves newTarget
            // unchanged.
            if (safeMaxParameterIndex - minParameterIndex >= 2)
            {
                // intersectDirection comes from the last InterpolationIntersectDraw: 2 scans
                // upward from min, 1 scans downward from max, and any other value does nothing.
                if (intersectDirection == 2)
                {   // 前回に変数が大きくなる方向にドラッグした場合
                    for (int i = minParameterIndex; i < safeMaxParameterIndex; i++)
                    {
                        double baseValue1 = Score.IntersectParameter[i];
                        double baseValue2 = Score.IntersectParameter[i + 1];
                        // A -2.0e+10 in newTarget marks a point with no new value, so the
                        // candidate line falls back to baseTarget there.
                        double testValue1 = (newTarget[i] != -2.0e+10) ? newTarget[i] : baseTarget[i];
                        double testValue2 = (newTarget[i + 1] != -2.0e+10) ? newTarget[i + 1] : baseTarget[i + 1];
                        lastState = nowState;

                        // 交差を確認する
                        if ((baseValue1 != -1.0e+10) && (baseValue2 != -1.0e+10) && (testValue1 != -1.0e+10) && (testValue2 != -1.0e+10))
                        {
                            // XOR flips the state at each crossing, so an even number of crossings
                            // brings it back to outside. Segments with a -1.0e+10 at either end
                            // never flip it.
                            nowState ^= JudgeIntersected(baseValue1, baseValue2, testValue1, testValue2);
                        }

                        if ((!lastState) && (nowState))
                        {   // 交差開始
                            // The crossing lies in segment i to i+1, so the stretch to restore
                            // starts at i + 1.
                            beginIndex = i + 1;

                        }
                        else if ((lastState) && (!nowState))
                        {   // 交差終了
                            // On the next crossing, the points from beginIndex through i are reset
                            // to the stored line. For example, crossings in segments 3–4 and 6–7
                            // restore indices 4 to 6.
                            for (int j = beginIndex; j <= i; j++)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                        else if ((lastState) && (i >= safeMaxParameterIndex - 1))
                        {   // 交差していて最終点
                            for (int j = beginIndex; j <= i; j++)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                    }
                }
                else if (intersectDirection == 1)
                {   // 前回に変数が小さくなる方向にドラッグした場合
                    // The downward scan mirrors the upward one. It uses segment i to i-1, a
                    // crossing sets beginIndex to i - 1, and restoring runs from beginIndex down
                    // to i.
                    for (int i = safeMaxParameterIndex; i > minParameterIndex; i--)
                    {
                        double baseValue1 = Score.IntersectParameter[i];
                        double baseValue2 = Score.IntersectParameter[i - 1];
                        double testValue1 = (newTarget[i] != -2.0e+10) ? newTarget[i] : baseTarget[i];
                        double testValue2 = (newTarget[i - 1] != -2.0e+10) ? newTarget[i - 1] : baseTarget[i - 1];
                        lastState = nowState;

                        // 交差を確認する
                        if ((baseValue1 != -1.0e+10) && (baseValue2 != -1.0e+10) && (testValue1 != -1.0e+10) && (testValue2 != -1.0e+10))
                        {
                            nowState ^= JudgeIntersected(baseValue1, baseValue2, testValue1, testValue2);
                        }

                        if ((!lastState) && (nowState))
                        {   // 交差開始
                            beginIndex = i - 1;

                        }
                        else if ((lastState) && (!nowState))
                        {   // 交差終了
                            // For example, crossings in segments 8–7 and 5–4 restore indices 7
                            // down to 5.
                            for (int j = beginIndex; j >= i; j--)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                        else if ((lastState) && (i <= minParameterIndex + 1))
                        {   // 交差していて最終点
                            for (int j = beginIndex; j >= i; j--)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 2 つの double 値で交差を確認
        /// </summary>
        /// <param name="baseTarget"></param>
        /// <param name="newTarget"></param>
        private void IntersectAlpha(double baseTarget, ref double[] newTarget)
        {
            // Runs the same scan as Intersect, except that the fallback for points with no new
            // value is one constant instead of a base array.
            bool lastState = false;
            bool nowState = false;
            int beginIndex = -1;
            // The cap uses newTarget's length here, because there is no base array to bound it.
            int safeMaxParameterIndex = (maxParameterIndex > newTarget.Length - 1) ? newTarget.Length - 1 : maxParameterIndex;

            if (safeMaxParameterIndex - minParameterIndex >= 2)
            {
                if (intersectDirection == 2)
                {   // 前回に変数が大きくなる方向にドラッグした場合
                    for (int i = minParameterIndex; i < safeMaxParameterIndex; i++)
                    {
                        double baseValue1 = Score.IntersectParameter[i];
                        double baseValue2 = Score.IntersectParameter[i + 1];
                        // A point with no new value takes the scalar baseTarget, so the candidate
                        // line is flat at that value wherever nothing was drawn.
                        double testValue1 = (newTarget[i] != -2.0e+10) ? newTarget[i] : baseTarget;
                        double testValue2 = (newTarget[i + 1] != -2.0e+10) ? newTarget[i + 1] : baseTarget;
                        lastState = nowState;

                        // 交差を確認する
                        if ((baseValue1 != -1.0e+10) && (baseValue2 != -1.0e+10) && (testValue1 != -1.0e+10) && (testValue2 != -1.0e+10))
                        {
                            nowState ^= JudgeIntersected(baseValue1, baseValue2, testValue1, testValue2);
                        }

                        if ((!lastState) && (nowState))
                        {   // 交差開始
                            beginIndex = i + 1;

                        }
                        else if ((lastState) && (!nowState))
                        {   // 交差終了
                            for (int j = beginIndex; j <= i; j++)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                        else if ((lastState) && (i >= safeMaxParameterIndex - 1))
                        {   // 交差していて最終点
                            for (int j = beginIndex; j <= i; j++)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                    }
                }
                else if (intersectDirection == 1)
                {   // 前回に変数が小さくなる方向にドラッグした場合
                    // Same downward mirror as in Intersect, with the scalar fallback.
                    for (int i = safeMaxParameterIndex; i > minParameterIndex; i--)
                    {
                        double baseValue1 = Score.IntersectParameter[i];
                        double baseValue2 = Score.IntersectParameter[i - 1];
                        double testValue1 = (newTarget[i] != -2.0e+10) ? newTarget[i] : baseTarget;
                        double testValue2 = (newTarget[i - 1] != -2.0e+10) ? newTarget[i - 1] : baseTarget;
                        lastState = nowState;

                        // 交差を確認する
                        if ((baseValue1 != -1.0e+10) && (baseValue2 != -1.0e+10) && (testValue1 != -1.0e+10) && (testValue2 != -1.0e+10))
                        {
                            nowState ^= JudgeIntersected(baseValue1, baseValue2, testValue1, testValue2);
                        }

                        if ((!lastState) && (nowState))
                        {   // 交差開始
                            beginIndex = i - 1;

                        }
                        else if ((lastState) && (!nowState))
                        {   // 交差終了
                            for (int j = beginIndex; j >= i; j--)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                        else if ((lastState) && (i <= minParameterIndex + 1))
                        {   // 交差していて最終点
                            for (int j = beginIndex; j >= i; j--)
                            {
                                newTarget[j] = Score.IntersectParameter[j];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 補間関数の交差判定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        private void InterpolationIntersectDraw(ref double[] target, int index, double value)
        {
            // Distance in indices from the previous drag point to the current one. Every index in
            // between is filled, so fast mouse moves leave no gaps.
            int differential = index - dragIndex;

            if (differential == 0)
            {
                // In Line mode with Shift held, every written point takes dragValue, which draws a
                // flat line at the starting value.
                double value2 = ((editMode2 == EditMode.Line) && ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)) ? dragValue : value;
                IntersectDraw(ref target, index, value2);
            }
            else if (differential > 0)
            {
                // Interpolates linearly from dragValue toward value, stopping at the array end.
                // With dragIndex 10, dragValue 0, index 14 and value 8, indices 11 to 14 get 2, 4,
                // 6 and 8, and dragIndex itself is not rewritten.
                for (int i = dragIndex + 1, count = 1; (i <= index) && (i < target.Length); i++, count++)
                {
                    double mediateValue = ((editMode2 == EditMode.Line) && ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)) ? dragValue : ((value * count) + (dragValue * (differential - count))) / differential;
                    IntersectDraw(ref target, i, mediateValue);
                }

                // Records a stroke toward higher indices, which Intersect and IntersectAlpha use
                // to pick their scan direction.
                intersectDirection = 2;
            }
            else
            {
                // Mirrors the loop above for a leftward stroke, using -differential as the
                // distance and stopping at index 0.
                for (int i = dragIndex - 1, count = 1; (i >= index) && (i >= 0); i--, count++)
                {
                    double mediateValue = ((editMode2 == EditMode.Line) && ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)) ? dragValue : ((value * count) + (dragValue * (-differential - count))) / (-differential);
                    IntersectDraw(ref target, i, mediateValue);
                }

                // Records a stroke toward lower indices, which selects the downward scan.
                intersectDirection = 1;
            }
        }

        /// <summary>
        /// 直線保持考慮書き込み
        /// </summary>
        /// <param name="target"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        private void IntersectDraw(ref double[] target, int index, double value)
        {
            // Indices outside target are ignored. In intersect mode the value goes to
            // Score.IntersectParameter and target is left unchanged.
            if ((index >= 0) && (index < target.Length))
            {
                if (IsIntersectMode)
                {
                    Score.IntersectParameter[index] = value;
                }
                else
                {
                    target[index] = value;
                }
            }
        }

        /// <summary>
        /// 選択中の解析モードによる解析値ドラッグ操作。
        /// ペンモードの高速化のため、完了を保証しない点に留意。
        /// </summary>
        /// <param name="x">ドラッグ位置 X</param>
        /// <param name="mouseY">ドラッグ位置 Y</param>
        /// <param name="index">ドラッグ位置に該当するインデックス</param>
        /// <param name="height">NoteHeight で換算した描画領域の高さ</param>
        /// <param name="bottom">NoteHeight で換算した描画領域の底辺位置</param>
        private void ParameterDrag(double x, double mouseY, int index, double height, double bottom)
        {
            // In every mode except timing (5), the edited range grows to cover both the previous
            // drag index and the current one. Timing mode sets the range itself further down.
            if (AnalyzeMode != 5)
            {   // 変更範囲の確認
                if (minParameterIndex > dragIndex)
                {
                    minParameterIndex = dragIndex;
                }

                if (maxParameterIndex < dragIndex)
                {
                    maxParameterIndex = dragIndex;
                }

                if (minParameterIndex > index)
                {
                    minParameterIndex = index;
                }

                if (maxParameterIndex < index)
                {
                    maxParameterIndex = index;
                }
            }

            // editMode2 is the mode in effect for this drag, and focus loss resets it to editMode.
            switch (editMode2)
            {
                case EditMode.Select:   // 選択
                case EditMode.BulkSelect:   // 一括選択
                    {
                        // The select modes update the range selection only during an area drag.
                        if (pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.Area)
                        {
                            SelectRange(x);
                        }

                        break;
                    }

                case EditMode.Pen:  // 主として解析値の編集用
                case EditMode.Line: // 解析値の編集用 直線ペン
                    {
                        // While parameterTask is running the whole step is skipped. In Pen mode
                        // the next step still interpolates from the last recorded dragIndex, so
                        // the skipped moves leave no gap.
                        if (parameterTask == null || parameterTask.IsCompleted)
                        {   // バックグラウンド演算が終わっていたら
                            double value = 0.0;

                            switch (AnalyzeMode)
                            {
                                case 1: // F0
                                    // The bounds check uses dragIndex, and IntersectDraw filters
                                    // out any index outside the array.
                                    if (dragIndex < Score.NewLogF0.Length)
                                    {
                                        // ピアノロール上のスクロール依存の物理座標からF0への値に変換 音域は ScoreType と Definition 参照
                                        height = NoteHeight * Definition.PitchRawBottom;
                                        bottom = (height - pianoRollScrollViewer.VerticalOffset) + (NoteHeight / 2) + 0.5; // 半音幅の 1/2 ずらして位置を中央に合わせる
                                        // Maps the mouse y linearly. The point at bottom gives
                                        // LogF0Min and a point height pixels above it gives
                                        // LogF0Min + LogF0Range, and the result is then clamped to
                                        // LogF0Min through LogF0Max.
                                        value = ((bottom - mouseY) * Definition.LogF0Range / height) + Definition.LogF0Min;
                                        value = Math.Min(Definition.LogF0Max, Math.Max(Definition.LogF0Min, value));
                                        InterpolationIntersectDraw(ref Score.NewLogF0, index, value);
                                    }

                                    break;

                                case 2: // 声
                                    if (dragIndex < Score.NewC0.Length)
                                    {
                                        // Unlike F0, voice uses the height and bottom passed in by
                                        // the caller rather than recomputing them from the scroll
                                        // position.
                                        value = ((bottom - mouseY) * Definition.C0Range / height) + Definition.C0Min;
                                        value = Math.Min(Definition.C0Max, Math.Max(Definition.C0Min, value));
                                        InterpolationIntersectDraw(ref Score.NewC0, index, value);
                                    }

                                    break;

                                case 3: // Vib 振幅
                                    if (dragIndex < Score.NewVibAmp.Length)
                                    {
                                        // Vibrato amplitude maps the full height to 0 through 200,
                                        // so a point halfway up from bottom gives 100.
                                        value = ((bottom - mouseY) * 200.0 / height) + 0;
                                        value = Math.Min(200.0, Math.Max(0.0, value));
                                        InterpolationIntersectDraw(ref Score.NewVibAmp, index, value);
                                    }

                                    break;

                                case 4: // Vib 周波数
                                    if (dragIndex < Score.NewVibFrq.Length)
                                    {
                                        // Vibrato frequency maps the height to 2 through 10, so a
                                        // point a quarter of the height above bottom gives 2 + 8 *
                                        // 0.25 = 4.
                                        value = ((bottom - mouseY) * 8.0 / height) + 2;
                                        value = Math.Min(10.0, Math.Max(2.0, value));
                                        InterpolationIntersectDraw(ref Score.NewVibFrq, index, value);
                                    }

                                    break;

                                case 5: // 子音部タイミング
                                    // Converts x to a clock and then to time through GetTime, and
                                    // divides by 1000. The eraser below reverses this by
                                    // multiplying by 1000 before GetClock.
                                    double time = (Score.GetTime((int)(x * 960.0 / MeterWidth))) / 1000.0;
                                    // With isPhonemeTimingDrag set, the neighbours that bound the
                                    // drag are 5 entries away. Otherwise they are the adjacent
                                    // entries.
                                    int diff = (isPhonemeTimingDrag) ? 5 : 1;
                                    double allowedMin1 = 0;
                                    // When a neighbour falls outside the arrays, the lower bound
                                    // stays 0 and the upper bound stays the last base timing.
                                    double allowedMax1 = Score.BaseTiming[Score.BaseTiming.Length - 1];

                                    if (dragIndex - diff >= 0)
                                    {
                                        // A neighbour with no new value (-2.0e+10) contributes its
                                        // base timing as the bound.
                                        allowedMin1 = (Score.NewTiming[dragIndex - diff] == -2.0e+10) ? Score.BaseTiming[dragIndex - diff] : Score.NewTiming[dragIndex - diff];
                                    }

                                    if ((dragIndex + diff < Score.BaseTiming.Length) && (dragIndex + diff < Score.NewTiming.Length))
                                    {
                                        allowedMax1 = (Score.NewTiming[dragIndex + diff] == -2.0e+10) ? Score.BaseTiming[dragIndex + diff] : Score.NewTiming[dragIndex + diff];
                                    }

                                    // The dragged time is kept 0.005 inside both bounds. For
                                    // example, with bounds 1.000 and 1.200 a drag to 1.300 becomes
                                    // 1.195.
                                    if (time < allowedMin1 + 0.005)
                                    {
                                        time = allowedMin1 + 0.005;
                                    }

                                    if (time > allowedMax1 - 0.005)
                                    {
                                        time = allowedMax1 - 0.005;
                                    }

                                    Score.NewTiming[dragIndex] = time; // プロパティを書き換え 反映は音声合成時

                                    if (isPhonemeTimingDrag)
                                    {   // 子音部ドラッグ中
                                        // The four entries on each side are rescaled from their
                                        // prevParameter values, falling back to base values, so
                                        // they keep their relative place. Entries below move
                                        // between allowedMin1 and the new time, and entries above
                                        // move between the new time and allowedMax1. For example,
                                        // with min 1.0, dragValue 1.4 and time 1.2, an entry at
                                        // 1.2 moves to 1.0 + 0.2 * 0.2 / 0.4 = 1.1.
                                        double value1 = dragValue - allowedMin1;
                                        double value2 = time - allowedMin1;

                                        for (int i = dragIndex - 1; (i >= dragIndex - 4) && (i >= 0); i--)
                                        {
                                            double originalOffset = (prevParameter[i] == -2.0e+10) ? Score.BaseTiming[i] : prevParameter[i];
                                            Score.NewTiming[i] = allowedMin1 + (((originalOffset - allowedMin1) * value2) / value1);
                                            // Timing mode skipped the range widening at the top,
                                            // so the range ends are set here to the outermost
                                            // rescaled entries.
                                            minParameterIndex = i;
                                        }

                                        value1 = allowedMax1 - dragValue;
                                        value2 = allowedMax1 - time;

                                        for (int i = dragIndex + 1; (i <= dragIndex + 4) && (i < Score.BaseTiming.Length) && (i < Score.NewTiming.Length); i++)
                                        {
                                            double originalOffset = (prevParameter[i] == -2.0e+10) ? Score.BaseTiming[i] : prevParameter[i];
                                            Score.NewTiming[i] = allowedMax1 + (((originalOffset - allowedMax1) * value2) / value1);
                                            maxParameterIndex = i;
                                        }
                                    }

                                    break;

                                case 6: // α
                                    if (dragIndex < Score.NewAlpha.Length)
                                    {
                                        value = ((bottom - mouseY) * Definition.AlphaRange / height) + Definition.AlphaMin;
                                        value = Math.Min(Definition.AlphaMax, Math.Max(Definition.AlphaMin, value));
                                        // CS7EngineAlpha is subtracted, so the array stores the
                                        // value relative to it rather than the value read from the
                                        // mouse.
                                        value -= Score.CS7EngineAlpha;
                                        InterpolationIntersectDraw(ref Score.NewAlpha, index, value);
                                    }

                                    break;
                            }

                            // Pen mode moves the anchor to the current point, so the next move
                            // interpolates from here. Line mode keeps the original anchor, so each
                            // move redraws a straight line from the drag start.
                            if (AnalyzeMode != 5 && editMode2 == EditMode.Pen)
                            {   // 子音部タイミング以外でペンモードのとき
                                dragIndex = index;
                                dragValue = value;
                            }
                        }

                        RangeSelectionMode = RangeSelectionModeKind.None; // 一般モードの領域選択をクリア
                        break;
                    }

                case EditMode.Eraser:   // 主として解析値の消去用
                    {
                        // Erasing is also skipped while parameterTask is still running.
                        if (parameterTask == null || parameterTask.IsCompleted)
                        {   // バックグラウンド演算が終わっていたら
                            // When the pointer has moved, the erase range leaves out dragIndex
                            // itself. For example, dragIndex 10 with index 14 erases 11 to 14,
                            // index 7 erases 7 to 9, and an index equal to dragIndex erases only
                            // that index.
                            int minIndex = (index <= dragIndex) ? index : dragIndex + 1;
                            int maxIndex = (index >= dragIndex) ? index : dragIndex - 1;

                            switch (AnalyzeMode)
                            {
                                case 1: // F0
                                    if (index < Score.NewLogF0.Length)
                                    {
                                        for (int i = minIndex; (i <= maxIndex) && (i < Score.NewLogF0.Length) && (i < Score.BaseLogF0.Length); i++)
                                        {   // シフトキー押下時で元の値があれば -1.0e+10、それ以外は -2.0e+10 にする
                                            Score.NewLogF0[i] = (((Keyboard.Modifiers & ModifierKeys.Shift) != 0) && (Score.BaseLogF0[i] != -1.0e+10)) ? -1.0e+10 : -2.0e+10;
                                        }

                                        dragIndex = index;  // マウス左ボタン押下状態でドラッグし続けたときに動作中の移動量を参照できるように更新
                                    }

                                    break;

                                case 2: // 声
                                    if (index < Score.NewC0.Length)
                                    {
                                        // Voice has no Shift variant, and every point in range is
                                        // reset to -2.0e+10.
                                        for (int i = minIndex; (i <= maxIndex) && (i < Score.NewC0.Length); i++)
                                        {
                                            Score.NewC0[i] = -2.0e+10;
                                        }

                                        dragIndex = index;  // マウス左ボタン押下状態でドラッグし続けたときに動作中の移動量を参照できるように更新
                                    }

                                    break;

                                case 3: // Vib 振幅
                                    if (index < Score.NewVibAmp.Length)
                                    {
                                        for (int i = minIndex; (i <= maxIndex) && (i < Score.NewVibAmp.Length) && (i < Score.BaseVibAmp.Length); i++)
                                        {
                                            // Same Shift rule as F0: a point that has a base value
                                            // becomes -1.0e+10, and any other point becomes
                                            // -2.0e+10.
                                            Score.NewVibAmp[i] = (((Keyboard.Modifiers & ModifierKeys.Shift) != 0) && (Score.BaseVibAmp[i] != -1.0e+10)) ? -1.0e+10 : -2.0e+10;
                                        }

                                        dragIndex = index;  // マウス左ボタン押下状態でドラッグし続けたときに動作中の移動量を参照できるように更新
                                    }

                                    break;

                                case 4: // Vib 周波数
                                    if (index < Score.NewVibFrq.Length)
                                    {
                                        for (int i = minIndex; (i <= maxIndex) && (i < Score.NewVibFrq.Length) && (i < Score.BaseVibFrq.Length); i++)
                                        {
                                            Score.NewVibFrq[i] = (((Keyboard.Modifiers & ModifierKeys.Shift) != 0) && (Score.BaseVibFrq[i] != -1.0e+10)) ? -1.0e+10 : -2.0e+10;
                                        }

                                        dragIndex = index;  // マウス左ボタン押下状態でドラッグし続けたときに動作中の移動量を参照できるように更新
                                    }

                                    break;

                                case 5: // 子音部タイミング
                                    // Timing erase does not use index or dragIndex. It checks each
                                    // edited timing whose x position lies within 4 pixels of the
                                    // mouse, and it stops at the first one 4 or more pixels to the
                                    // right. The last entry is never checked.
                                    for (int i = 0; i < Score.NewTiming.Length - 1; i++)
                                    {
                                        if (Score.NewTiming[i] != -2.0e+10)
                                        {
                                            double value = Score.GetClock(Score.NewTiming[i] * 1000.0) * MeterWidth / 960.0;

                                            if (value >= x + 4.0)
                                            {   // 範囲 60.0 * MeterWidth / 960.0 より性能面で改善（値から Clock に換算して比較したほうが高速化される）
                                                break;
                                            }

                                            if (value > x - 4.0)
                                            {
                                                // An entry is erased when the mouse is above the
                                                // band at the panel bottom that holds the lyric font
                                                // height plus 32. Inside that band, only entries
                                                // with (i + 1) % 5 == 0 are erased.
                                                if ((mouseY < pianoRollPanel.ViewportHeight - (16.0 + LyricFontSize + 16.0)) || ((i + 1) % 5 == 0))
                                                {
                                                    Score.NewTiming[i] = -2.0e+10;

                                                    if (minParameterIndex > i)
                                                    {
                                                        minParameterIndex = i;
                                                    }

                                                    if (maxParameterIndex < i)
                                                    {
                                                        maxParameterIndex = i;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // TimingNormalize receives the edited range by reference and
                                    // runs even when nothing was erased.
                                    Score.TimingNormalize(ref minParameterIndex, ref maxParameterIndex);
                                    break;

                                case 6: // α
                                    if (index < Score.NewAlpha.Length)
                                    {
                                        for (int i = minIndex; (i <= maxIndex) && (i < Score.NewAlpha.Length); i++)
                                        {
                                            // Alpha is reset to 0.0 rather than to a marker value,
                                            // which matches how it stores offsets from
                                            // CS7EngineAlpha.
                                            Score.NewAlpha[i] = 0.0;
                                        }

                                        dragIndex = index;  // マウス左ボタン押下状態でドラッグし続けたときに動作中の移動量を参照できるように更新
                                    }

                                    break;
                            }
                        }

                        RangeSelectionMode = RangeSelectionModeKind.None; // 一般モードの領域選択をクリア
                        break;
                    }
            }
        }
        #endregion 解析値編集
    }
}
