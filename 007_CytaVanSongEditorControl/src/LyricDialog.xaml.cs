/*
 * Lets the user type lyrics that are written onto notes of the score, starting at the selected
 * note or, with none selected, the first note. The constructor fixes the start note; Window_Loaded
 * then asks the score for the note count and existing lyrics from that point, and mirrors the
 * control's English split setting into the checkboxes. The OK handler writes the text through
 * Score.SetOnwardNoteLyric. The checkbox handler writes the split choice back to
 * SongEditorControl.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using CytaVan.SongEditorControl.Models;

namespace CytaVan.SongEditorControl
{
    /// <summary>
    /// LyricDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LyricDialog : Window
    {
        private Score score;
        private ScoreNote startNote;
        private SongEditorControl songEditorControl;
        private int maxNotes;

        internal LyricDialog(Window owner, Score score, SongEditorControl songEditorControl) {
            this.InitializeComponent();
            
            this.Owner = owner;
            this.songEditorControl = songEditorControl;
            this.score = score;
            // A null result means no note is selected, so the dialog falls back to the first note
            // of the score.
            this.startNote = score.GetSelectedNote();
            if (this.startNote == null) {
                this.startNote = score.FirstNote;
            }
        }

        /// <summary>
        /// 歌詞入力ダイアログウィンドウを開いたときの処理。
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            //scoreから基点歌詞のノートを取得
            string initialText;
            // Existing lyrics from the start note onward come back joined by single spaces, and
            // the returned count feeds the caption.
            this.maxNotes = this.score.CountOnwardNote(this.startNote, " ", out initialText);

            // SongEditorControlの値に合わせる
            if (this.songEditorControl.IsEnglishLyricsSeparate == false) {
                // 結合して入力
                multipleSyllablesCheckBox.IsChecked = true;
            } else {
                // 分割して入力
                singleSyllableCheckBox.IsChecked = true;
            }

            // 入力ウィンドウのテキスト設定を取得, 分割のチェックボックスの有無を取得
            if (this.startNote == score.FirstNote) {
                // The opening caption text depends on whether input starts at the first note,
                // while the count in the middle is the same in both cases.
                this.lyricTextBlock.Text = Properties.Resources.LyricDialogCaption1 + this.maxNotes.ToString() + Properties.Resources.LyricDialogCaption2;
            } else {
                this.lyricTextBlock.Text = Properties.Resources.LyricDialogCaption3 + this.maxNotes.ToString() + Properties.Resources.LyricDialogCaption2;
            }

            // テキストボックスへの初期値
            this.lyricTextBox.Text = initialText;
            // フォーカスを歌詞フィールドに移したい
            lyricTextBox.SelectAll();
            System.Windows.Input.Keyboard.Focus(this.lyricTextBox);
        }

        /// <summary>
        /// OK ボタンを押した時の処理。
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e) {
            if (this.lyricTextBox.Text.Length > 0) {
                // Empty text skips the write. A true result shows the error box, and the dialog
                // closes in either case.
                if (score.SetOnwardNoteLyric(this.lyricTextBox.Text, this.startNote, this.singleSyllableCheckBox.IsChecked ?? false)) {
                    MessageBox.Show(Application.Current.MainWindow, Properties.Resources.LyricDialogError, "CytaVan CS6", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンを押した時の処理。
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e) {
        }

        private void multipleSyllablesCheckBox_Changed(object sender, RoutedEventArgs e) {
            // The stored flag follows the single-syllable box, whichever checkbox raised the
            // event.
            this.songEditorControl.IsEnglishLyricsSeparate = singleSyllableCheckBox.IsChecked.Value;
        }
    }
}
