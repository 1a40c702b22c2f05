using System;
using System.ComponentModel;
using System.Windows.Input;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected internal ViewModelBase() { }

        public void NotifyPropertyChanged(params string[] propertyNames)
        {
            if (this.PropertyChanged != null)
            {
                // Raises one event per name, in the order given.
                propertyNames.ForEach(propertyName => this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)));
            }
        }

        /// <summary>
        /// The command a knob (KnobControlAdaptation.EditedCommand) or an adjuster
        /// (ParameterAdjuster.DragCompletedCommand) runs when an edit ends, with the value before and
        /// after it: a change becomes one undo step that sets the value through <paramref name="setter"/>.
        /// </summary>
        protected static ICommand CreateEditedCommand(Action<double> setter) => DelegateCommand.Create<double[]>(values =>
        {
            double before = values[0], after = values[1];
            if (before != after) ObjectHolder.UndoBuffer.Record(() => setter(after), () => setter(before));
        });
    }
}
