/*
 * Tests the song editor's undo history by recording each change the way the editor does and then
 * reading the live memento back. Edit records a MementoCommand from the memento before the change
 * to a new memento for the next value, and only then writes the next value into the live memento.
 * Apply runs the command lists that Undo and Redo hand back. The tests cover an undo and redo
 * round trip, a new edit clearing redo, and a capacity of two discarding the oldest edit.
 */
using System;
using System.Collections.Generic;
using CytaVan.SongEditorControl.Memento;
using Xunit;

namespace CytaVan.Tests.Song
{
    /// <summary>The song editor's undo history (Memento.CommandManager with MementoCommand).</summary>
    public class CommandManagerTests
    {
        private static readonly Guid track_ = Guid.NewGuid();

        /// <summary>An alpha edit from one value to another, recorded as the editor does.</summary>
        private static ScoreAlphaMemento Edit(CommandManager manager, ScoreAlphaMemento current, double next)
        {
            var after = new ScoreAlphaMemento(next, track_);
            // The command is built while current still holds the old value, before SetMemento
            // changes it, so undoing it has that old value to return to.
            manager.Invoke(new List<ICommand> { new MementoCommand<double, Guid>(current, after) });
            current.SetMemento(next);
            // The same live memento is returned so that every later edit and assertion works on
            // one object.
            return current;
        }

        private static void Apply(List<ICommand> commands, bool undo)
        {
            foreach (var command in commands)
            {
                if (undo) command.Undo(); else command.Redo();
            }
        }

        [Fact]
        public void UndoesAndRedoesAnEdit()
        {
            var manager = new CommandManager();
            var alpha = Edit(manager, new ScoreAlphaMemento(0.1, track_), 0.3);

            Assert.True(manager.CanExecuteUndo());
            Apply(manager.Undo(), true);
            Assert.Equal(0.1, alpha.MementoData);
            Assert.False(manager.CanExecuteUndo());

            Assert.True(manager.CanExecuteRedo());
            Apply(manager.Redo(), false);
            Assert.Equal(0.3, alpha.MementoData);
            // Only one edit was recorded and it has been redone, so Redo has nothing left and
            // returns null.
            Assert.Null(manager.Redo());
        }

        [Fact]
        public void ANewEditDropsRedoAndTheLimitDropsTheOldestEdit()
        {
            // Trace with a capacity of two: 0.0→0.1, then 0.1→0.2, undo back to 0.1, then 0.1→0.5,
            // which clears redo, then 0.5→0.7. The first two undos go to 0.5 and then to 0.1.
            var manager = new CommandManager(2);
            var alpha = Edit(manager, new ScoreAlphaMemento(0.0, track_), 0.1);
            Edit(manager, alpha, 0.2);
            Apply(manager.Undo(), true);
            Edit(manager, alpha, 0.5);
            Assert.False(manager.CanExecuteRedo());

            Edit(manager, alpha, 0.7);
            Apply(manager.Undo(), true);
            Apply(manager.Undo(), true);
            // Three edits were kept in a history of two: the first (0.0 -> 0.1) is gone.
            Assert.Null(manager.Undo());
            Assert.Equal(0.1, alpha.MementoData);
        }
    }
}
