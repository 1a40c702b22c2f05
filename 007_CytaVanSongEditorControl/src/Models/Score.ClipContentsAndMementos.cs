/*
 * Defines the clipboard content flags of Score and the undo/redo machinery of the editor. Each
 * Memento subclass holds one snapshot: a beat or tempo array, an element list, a single element, a
 * parameter range, an alpha value or a temporary file, plus a target that is either a track id or
 * a score. MementoCommand pairs a before snapshot with an after snapshot and replays them through
 * SetMemento. CommandManager keeps batches of ICommand on an undo stack and a redo stack. Invoke
 * runs a batch and clears the redo branch, while Undo and Redo only move a batch between the
 * stacks and return it, so the caller must call each command's Undo or Redo. Only the beat and
 * tempo mementos write state back into Score; the others just store data for a caller to read.
 */
namespace CytaVan.SongEditorControl.Models
{
    using CytaVan.SongEditorControl.Memento;
    using CytaVan.SongEditorControl.Properties;
    using CytaVan.SongEditorControl.Utilities;
    using System; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Collections.Generic; using System.Dynamic; using Microsoft.CSharp.RuntimeBinder;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;

    /// <summary>
    /// 楽曲の各データ（音符、パラメータなど）およびデータ操作関数を提供します
    /// </summary>
    public partial class Score : IDisposable
    {
        /// <summary>
        /// クリップボードの中身の類を表現します
        /// </summary>
        [Flags]
        public enum ClipContents
        {
            /// <summary>
            /// 空
            /// </summary>
            Empty = 0,
            /// <summary>
            /// テンポ
            /// </summary>
            Tempo = 1,
            /// <summary>
            /// 拍子
            /// </summary>
            Beat = 2,
            /// <summary>
            /// 調
            /// </summary>
            Element = 4,
            /// <summary>
            /// パラメータ
            /// </summary>
            Parameter = 8,
            /// <summary>
            /// ひとかたまりの楽曲データ全て
            /// </summary>
            Bulk = 16,
        }
    }
}

namespace CytaVan.SongEditorControl.Memento
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using CytaVan.SongEditorControl.Models;
    
    /// <summary>
    /// 拍子リストの戻す/やり直すデータ操作を行います
    /// </summary>
    internal sealed class BeatListMemento : Memento<ScoreBeat[], Score>
    {
        internal BeatListMemento(ScoreBeat[] mementoData, Score target)
        {
            // The target argument is not stored, so Target keeps its default; SetMemento instead
            // works on Score's static BeatList.
            MementoData = mementoData;
        }
        
        public override void SetMemento(ScoreBeat[] mementoData)
        {
            MementoData = mementoData;
            // Goes through CloneBeatElements instead of assigning mementoData directly, so the
            // snapshot kept in MementoData is not handed to the editor as its live list.
            Score.BeatList = Score.CloneBeatElements(mementoData);
                // セットし直したときに選択解除するので
            Score.UnselectAllBeat();
        }
    }
    /// <summary>
    /// コマンドの一括戻す/やり直しを管理します
    /// </summary>
    internal sealed class CommandManager
    {
        /// <summary>
        /// Each entry is one batch of commands that is undone or redone as a unit; the newest batch
        /// is on top.
        /// </summary>
        Utilities.Stack<System.Collections.Generic.List<ICommand>> undoStack;
        Utilities.Stack<System.Collections.Generic.List<ICommand>> redoStack;

        /// <summary>
        /// Upper bound on stored undo batches; the default of int.MaxValue leaves the history
        /// unbounded in practice.
        /// </summary>
        private int maxStack = int.MaxValue;

        internal CommandManager()
        {
            undoStack = new Utilities.Stack<System.Collections.Generic.List<ICommand>>();
            redoStack = new Utilities.Stack<System.Collections.Generic.List<ICommand>>();
        }
        internal CommandManager(int maxStack)
        {
            this.maxStack = maxStack;
            undoStack = new Utilities.Stack<System.Collections.Generic.List<ICommand>>(maxStack);
            redoStack = new Utilities.Stack<System.Collections.Generic.List<ICommand>>(maxStack);
        }

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        internal bool Invoke(System.Collections.Generic.List<ICommand> commands)
        {
            // When the history is full, RemoveFirst drops one entry before the push. With maxStack
            // 3 and three batches stored, a fourth Invoke still leaves three.
            if (undoStack.Count >= maxStack)
            {
                undoStack.RemoveFirst();
            }
            foreach (ICommand com in commands)
            {
                // Commands run in list order. If one throws, the batch stays partly applied and is
                // never pushed onto either stack.
                com.Invoke();
            }
            // A new action makes the undone batches unreachable, so the redo history is dropped
            // before the new batch is recorded.
            redoStack.Clear();
            undoStack.Push(commands);
            // There is no path that reports false.
            return true;
        }

        /// <summary>
        /// コマンドを戻します
        /// </summary>
        /// <returns>成功したら戻すことを実行したコマンド、失敗したらNull</returns>
        internal System.Collections.Generic.List<ICommand> Undo()
        {
            if (undoStack.Count == 0)
            {
                return null;
            }
            // Moves the newest batch to the redo stack without calling its commands' Undo; the
            // caller applies them using the returned list.
            System.Collections.Generic.List<ICommand> item = undoStack.Pop();
            redoStack.Push(item);
            return item;
        }

        /// <summary>
        /// コマンドをやり直します
        /// </summary>
        /// <returns>成功したらやり直すことを実行したコマンド、失敗したらNull</returns>
        internal System.Collections.Generic.List<ICommand> Redo()
        {
            if (redoStack.Count == 0)
            {
                return null;
            }
            // Moves the batch back onto the undo stack without calling its commands' Redo; the
            // caller replays them using the returned list.
            System.Collections.Generic.List<ICommand> item = redoStack.Pop();
            undoStack.Push(item);
            return item;
        }

        /// <summary>
        /// 戻す/やり直しの情報をクリアします
        /// </summary>
        internal void Clear()
        {
            // Both stacks are emptied together, so CanExecuteUndo and CanExecuteRedo both return
            // false afterward.
            undoStack.Clear();
            redoStack.Clear();
        }

        /// <summary>
        /// 戻すコマンドの実行が可能かどうか
        /// </summary>
        internal bool CanExecuteUndo()
        {
            return undoStack.Count > 0;
        }

        /// <summary>
        /// やり直すコマンドの実行が可能かどうか
        /// </summary>
        internal bool CanExecuteRedo()
        {
            return redoStack.Count > 0;
        }
    }
    /// <summary>
    /// 音符/テンポ/拍子/調リストのデータ操作を行います
    /// </summary>
    internal sealed class ElementListMemento : Memento<ElementListMementData, Guid>
    {
        internal ElementListMemento(ElementListMementData mementoData, Guid targetTrackId)
        {
            MementoData = mementoData;
            // Records which track this element list belongs to.
            Target = targetTrackId;
        }

        public override void SetMemento(ElementListMementData mementoData)
        {
            // Only records the data; applying it to the track is left to whoever reads
            // MementoData.
            MementoData = mementoData;
        }
    }

    internal class ElementListMementData
    {
        internal System.Collections.Generic.List<ScoreElement> Elements;
        /// <summary>
        /// Stored alongside Elements as given; nothing in this file reads it.
        /// </summary>
        internal bool IsAdd;
        internal ElementListMementData(System.Collections.Generic.List<ScoreElement> elements, bool isAdd)
        {
            Elements = elements;
            IsAdd = isAdd;
        }
    }
    /// <summary>
    /// 音符/テンポ/拍子/調のデータ操作を行います
    /// </summary>
    internal sealed class ElementMemento : Memento<ScoreElement, Guid>
    {
        internal ElementMemento(ScoreElement mementoData, Guid targetTrackId)
        {
            MementoData = mementoData;
            Target = targetTrackId;
        }

        public override void SetMemento(ScoreElement mementoData)
        {
            // Only stores the element; the track identified by Target is not touched here.
            MementoData = mementoData;
        }
    }
    /// <summary>
    /// 一時ファイルのデータを扱います
    /// </summary>
    internal class MementFile : IDisposable
    {
        /// <summary>
        /// Path of the temporary file that backs a score snapshot; the file is deleted when this
        /// object is disposed or finalized.
        /// </summary>
        internal string FileName;

        internal MementFile(string fileName)
        {
            FileName = fileName;
        }

        public void Dispose()
        {
            Dispose(true);

            // ファイナライザで既に開放処理が行われていることを通知し、
            //ファイナライザの読み込みが発生しないようにする
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not read, so an explicit Dispose and the finalizer delete the file
        /// in the same way.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                // ファイルの消去
                File.Delete(FileName);
            }
            catch (Exception)
            {
            }
        }

        // デストラクタ.
        ~MementFile()
        {
            // Deletes the file when Dispose was never called; after Dispose, SuppressFinalize
            // keeps this from running.
            Dispose(false);
        }
    }
    /// <summary>
    /// 戻す/やり直すデータを抱えるクラスです
    /// </summary>
    /// <typeparam name="T1">戻す/やり直すための保存データ</typeparam>
    /// <typeparam name="T2">戻す/やり直すときの対象</typeparam>
    public abstract class Memento<T1, T2>
    {
        public abstract void SetMemento(T1 mementoData);
        /// <summary>
        /// Set only by subclasses, in their constructors and in SetMemento.
        /// </summary>
        public T1 MementoData { get; protected set; }
        public T2 Target { get; set; }
        protected Memento()
        {
        }
    }
    internal sealed class MementoCommand<T1, T2> : ICommand
    {
        /// <summary>
        /// The before-snapshot object. Undo and Redo both write through it, so the after memento is
        /// used only for the data read in the constructor.
        /// </summary>
        internal Memento<T1, T2> memento { get; private set; }
        internal T1 prevData;
        internal T1 nextData;

        internal MementoCommand(Memento<T1, T2> prevMemento, Memento<T1, T2> nextMemento)
        {
            memento = prevMemento;
            // Both snapshots are read at construction. With a before array A and an after array B,
            // Undo applies A and Redo applies B to the same memento.
            prevData = prevMemento.MementoData;
            nextData = nextMemento.MementoData;
        }

        void ICommand.Invoke()
        {
            // Re-reads the memento's current data when CommandManager invokes the command,
            // replacing the value captured by the constructor.
            prevData = memento.MementoData;
        }

        void ICommand.Undo()
        {
            // For beat and tempo mementos this rewrites Score's list; the other subclasses only
            // store prevData.
            memento.SetMemento(prevData);
        }

        void ICommand.Redo()
        {
            memento.SetMemento(nextData);
        }
    }
    public class MementoEventArgs : EventArgs
    {
        /// <summary>
        /// Identifies the track whose data changed.
        /// </summary>
        public Guid TrackId;
        public MementoEventArgs(Guid trackId)
        {
            TrackId = trackId;
        }
    }

    internal sealed class ParameterMemento : Memento<ParameterMementoData, Guid>
    {
        internal ParameterMemento(ParameterMementoData mementoData, Guid target)
        {
            MementoData = mementoData;
            Target = target;
        }

        /// <summary>
        /// Only stores the range; nothing here writes it back into the track's parameter values.
        /// </summary>
        public override void SetMemento(ParameterMementoData mementoData)
        {
            MementoData = mementoData;
        }
    }

    internal class ParameterMementoData
    {
        /// <summary>
        /// Data, StartIndex, TotalLength and AnalyzeMode are stored exactly as passed; nothing in
        /// this file reads them.
        /// </summary>
        internal double[] Data;
        internal int StartIndex;
        internal int TotalLength;
        internal int AnalyzeMode;
        internal ParameterMementoData(double[] data, int startIndex, int totalLength, int analyzeMode)
        {
            Data = data;
            StartIndex = startIndex;
            TotalLength = totalLength;
            AnalyzeMode = analyzeMode;
        }
    }
    /// <summary>
    /// サウンドトラックのAlphaのデータ操作を行います
    /// </summary>
    internal sealed class ScoreAlphaMemento : Memento<double, Guid>
    {
        internal ScoreAlphaMemento(double mementoData, Guid target)
        {
            MementoData = mementoData;
            Target = target;
        }

        public override void SetMemento(double mementoData)
        {
            // Only stores the value; the track's alpha is left to the caller.
            MementoData = mementoData;
        }
    }
    /// <summary>
    /// 楽曲データの戻す/やり直しのデータ操作を行います
    /// </summary>
    internal sealed class ScoreMemento : Memento<MementFile, Guid>
    {
        internal ScoreMemento(MementFile mementoData, Guid targetTrackId)
        {
            MementoData = mementoData;
            Target = targetTrackId;
        }

        public override void SetMemento(MementFile mementoData)
        {
            // Keeps the MementFile reference; its file stays on disk until that object is disposed
            // or finalized.
            MementoData = mementoData;
        }
    }
    /// <summary>
    /// テンポリストの戻す/やり直すデータ操作を行います
    /// </summary>
    internal sealed class TempoListMemento : Memento<ScoreTempo[], Score>
    {
        internal TempoListMemento(ScoreTempo[] mementoData, Score target)
        {
            // As in BeatListMemento, target is dropped and the static TempoList is used instead.
            MementoData = mementoData;
        }
        public override void SetMemento(ScoreTempo[] mementoData)
        {
            MementoData = mementoData;
            // Goes through CloneTempoElements instead of assigning mementoData directly, so the
            // stored snapshot is not handed to the editor as its live list.
            Score.TempoList = Score.CloneTempoElements(mementoData);
                // セットし直したときに選択解除するので
            Score.UnselectAllTempo();
        }
    }
}

namespace CytaVan.SongEditorControl.Memento
{
    /// <summary>
    /// CommandManager calls only Invoke; Undo and Redo are called by whoever receives the batch
    /// that CommandManager.Undo or Redo returns.
    /// </summary>
    internal interface ICommand
    {
        void Invoke();
        void Undo();
        void Redo();
    }
}

namespace CytaVan.SongEditorControl.Models
{
    /// <summary>
    /// 楽曲の各データの種類を定義します
    /// </summary>
    internal enum ScoreElementType
    {
        /// <summary>
        /// None is the zero value, so a default-initialized ScoreElementType reads as None.
        /// </summary>
        None,
        Key,
        Tempo,
        Beat,
        Dynamics,
        Wedge,
        Note
    }
} 
