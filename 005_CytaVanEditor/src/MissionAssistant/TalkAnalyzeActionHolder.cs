/*
 * Wraps one undo step of the TalkAnalyze control as an ICancelableAction and remembers the
 * control's EditMode at construction. Invoke redoes that step and Revoke undoes it, each queuing
 * the real call on the dispatcher at Background priority while UndoBuffer is switched off.
 */
using CytaVan.TalkAnalyzeControl.Models;

namespace CytaVan.Editor.MissionAssistant
{
    public sealed class TalkAnalyzeActionHolder : ICancelableAction
    {
        private Adapters.TextVocalCircuit relative;

        private EditMode editModeAtTime;

        public TalkAnalyzeActionHolder(Adapters.TextVocalCircuit relative)
        {
            this.relative = relative;
            // Captured once here; both Invoke and Revoke restore this mode before replaying, so
            // the step runs in the mode it was recorded in.
            this.editModeAtTime = ObjectHolder.TalkAnalyze.EditMode;
        }

        public void Invoke()
        {
            var TA_Control = ObjectHolder.TalkAnalyze;
            if (TA_Control.CanExecuteRedo())
            {
                relative.TalkAnalyzeControlにアンドゥを要求する際に呼ぶがいい(editModeAtTime);
                // Switched off before queuing and back on only at the end of the callback, so the
                // buffer stays inactive across the replay; if Redo throws, that reactivation is
                // not reached.
                ObjectHolder.UndoBuffer.IsActive = false;
                App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(
                    delegate
                    {
                        TA_Control.EditMode = editModeAtTime;
                        TA_Control.Redo();
                        relative.TalkAnalyzeControlがアンドゥした後に呼ぶがいい();
                        ObjectHolder.UndoBuffer.IsActive = true;
                        Utilities.AlterationSensor.NotifyStateChanged(true);
                    }));

            }
        }

        public void Revoke()
        {
            var TA_Control = ObjectHolder.TalkAnalyze;
            // Mirrors Invoke with CanExecuteUndo and Undo; when nothing can be undone, the call
            // does nothing and makes no calls on relative.
            if (TA_Control.CanExecuteUndo())
            {
                relative.TalkAnalyzeControlにアンドゥを要求する際に呼ぶがいい(editModeAtTime);
                ObjectHolder.UndoBuffer.IsActive = false;
                App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(
                    delegate
                    {
                        TA_Control.EditMode = editModeAtTime;
                        TA_Control.Undo();
                        relative.TalkAnalyzeControlがアンドゥした後に呼ぶがいい();
                        ObjectHolder.UndoBuffer.IsActive = true;
                        Utilities.AlterationSensor.NotifyStateChanged(true);
                    }));
            }
        }
    }
}
