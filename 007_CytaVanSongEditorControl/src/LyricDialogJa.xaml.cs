/*
 * Japanese-input counterpart of the lyric dialog, which writes typed lyrics onto notes from the
 * selected note, or the first note, onward. Window_Loaded sets the split checkboxes from
 * SongEditorControl.IsLyricsSeparate, builds the caption and, for Japanese scores, switches the
 * IME on. separateCheckBox_Changed recomputes the note count and prefilled text and stores the
 * split choice back on the control. The OK handler first asks Score.TestOnwardNoteLyric whether to
 * warn, then applies the text with SetOnwardNoteLyric.
 */
using System.Windows;
using CytaVan.Audio;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Properties;

namespace CytaVan.SongEditorControl
{
    /// <summary>
    /// LyricDialogJa.xaml の相互作用ロジック
    /// </summary>
    public partial class LyricDialogJa : Window
    {
        private Score score;
        private ScoreNote startNote;
        /// <summary>
        /// Set only in separateCheckBox_Changed, so it stays 0 until that handler has run.
        /// </summary>
        private int maxNotes;
        private SongEditorControl songEditorControl;

        internal LyricDialogJa(Window owner, Score score, SongEditorControl songEditorControl)
        {
            this.InitializeComponent();
            this.Owner = owner;
            this.songEditorControl = songEditorControl;
            this.score = score;
            // スコアから選択されたノートを取得
            startNote = score.GetSelectedNote();
            // With no selected note, input starts from the first note of the score.
            if (startNote == null)
            {
                startNote = score.FirstNote;
            }
        }

        /// <summary>
        /// 歌詞入力ダイアログウィンドウを開いたときの処理。
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.songEditorControl.IsLyricsSeparate == false) {
                // 結合して入力
                noSeparateCheckBox.IsChecked = true;
            } else {
                // 分割して入力
                separateCheckBox.IsChecked = true;
            }

            // 入力ウィンドウのテキスト設定を取得, 分割のチェックボックスの有無を取得
            if (startNote == score.FirstNote) {
                // The caption shows whatever maxNotes last held, so its value depends on whether
                // the checkbox handler has already run.
                lyricTextBlock.Text = Properties.Resources.LyricDialogCaption1 + this.maxNotes.ToString() + Properties.Resources.LyricDialogCaption2;
            } else {
                lyricTextBlock.Text = Properties.Resources.LyricDialogCaption3 + this.maxNotes.ToString() + Properties.Resources.LyricDialogCaption2;
            }

            // IMEの処理
            if (score.Language == SongEditorControl.Language.Japanese) {
                // IMEをひらがな入力にする
                System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.On;
                // Native plus FullShape selects full-width native-script input, so typing starts
                // in hiragana without the user toggling the IME.
                System.Windows.Input.InputMethod.Current.ImeConversionMode = System.Windows.Input.ImeConversionModeValues.Native | System.Windows.Input.ImeConversionModeValues.FullShape;
            }
        }



        /// <summary>
        /// OK ボタンを押した時の処理。
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e) {
            if (this.lyricTextBox.Text.Length > 0) {
                // A true result from the test brings up a Yes/No warning before anything is
                // written to the score.
                if (score.TestOnwardNoteLyric(this.lyricTextBox.Text, this.startNote, separateCheckBox.IsChecked ?? false) == true) {

                    // 文字数が足りませんがよろしいですか
                    if (MessageBox.Show(Application.Current.MainWindow, Properties.Resources.LyricDialogError, "CytaVan CS6", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No) {
                        System.Windows.Input.Keyboard.Focus(this.lyricTextBox);
                        return;
                    }
                }
                // Reached when the test passed or the user answered Yes, so the lyrics are applied
                // even with a mismatch.
                this.score.SetOnwardNoteLyric(this.lyricTextBox.Text, this.startNote, separateCheckBox.IsChecked ?? false);
            }
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンを押した時の処理。
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e) {
        }

        private void separateCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // With splitting on, existing lyrics are joined by a full-width space, and with it off
            // they are joined with no separator.
            this.maxNotes = score.CountOnwardNote(this.startNote, separateCheckBox.IsChecked ?? false ? "　" : "", out string lyric);
            // In unsplit mode the box is cleared rather than prefilled, so the user retypes the
            // whole lyric.
            this.lyricTextBox.Text = separateCheckBox.IsChecked ?? false ? lyric : "";
            // フォーカスを歌詞フィールドに移したい
            lyricTextBox.SelectAll();
            System.Windows.Input.Keyboard.Focus(this.lyricTextBox);

            // ２分割を更新したいので、SongEditorControlを呼び出す
            this.songEditorControl.IsLyricsSeparate = separateCheckBox.IsChecked.Value;
        }
    }
}
