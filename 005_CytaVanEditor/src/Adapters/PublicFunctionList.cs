/*
 * Models commands that keyboard shortcuts can start. Each PublicFunction wraps an ICommand with
 * its bound keys and an activity level, and PublicFunctionList finds the functions bound to a
 * KeyDefinition and runs them. A function runs only when its command can execute and the
 * application's current activity level does not exceed its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    [DebuggerDisplay("{Title}({ActivityLevel})")]
    public sealed class PublicFunction
    {
        public string Id { get; private set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public ActivityLevel ActivityLevel { get; set; }
        public ICommand Command { get; private set; }
        public IEnumerable<KeyDefinition> BootingKeys { get; set; }

        public bool IsFixed { get; set; }

        public bool AllowsKeyRepeating { get; set; }
        public TimeSpan KeyRepeatingDelay { get; set; }

        public PublicFunction(ICommand command)
        {
            if (command == null)
                throw new System.ArgumentNullException("command");

            Command = command;
        }

        public PublicFunction(Action action)
            : this(DelegateCommand.Create(action))
        {
        }

        public PublicFunction(Action action, Predicate<object> canExecute)
            : this(DelegateCommand.Create<object>(action, canExecute) as ICommand)
        {
        }

        /// <summary>
        /// The result tells the caller whether the command actually ran; nothing is raised or
        /// logged when it is skipped.
        /// </summary>
        public bool Execute(object parameter = null)
        {
            var ret = Command.CanExecute(parameter) && App.Current.IndependentProperties.ActivityLevel <= ActivityLevel;

            if (ret)
                Command.Execute(parameter);

            return ret;
        }
    }

    public sealed class PublicFunctionList : Collection<PublicFunction>
    {
        public PublicFunctionList(IList<PublicFunction> initialValues)
            : base(initialValues)
        {
        }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list instead of copying it; the array here is
        /// fixed-size, so Add or Remove on a list built this way throws NotSupportedException.
        /// </summary>
        public PublicFunctionList(params PublicFunction[] initialValues)
            : base((IList<PublicFunction>)initialValues)
        {
        }

        public IEnumerable<PublicFunction> OfKey(KeyDefinition key)
        {
            // Filters lazily by value equality on KeyDefinition, so one key can match several
            // functions, and ExecuteFor runs each of them in list order.
            return Items.Where((item) => item.BootingKeys.Any((_key) => _key == key));
        }

        public IEnumerable<PublicFunction> OfKey(Key key, ModifierKeys modifiers)
        {
            return OfKey(new KeyDefinition(key, modifiers));
        }

        public void ExecuteFor(KeyDefinition key)
        {
            OfKey(key).ForEach((item) => item.Execute());
        }

        public void ExecuteFor(Key key, ModifierKeys modifiers)
        {
            ExecuteFor(new KeyDefinition(key, modifiers));
        }
    }
}
