/*
 * Pairs a WPF Key with its ModifierKeys as an immutable value used to look up shortcuts, comparing
 * both fields for equality.
 */
using System;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    public struct KeyDefinition : IEquatable<KeyDefinition>
    {
        public Key Key { get; private set; }

        public ModifierKeys Modifiers { get; private set; }

        /// <summary>
        /// The chained this() initializes the struct before the auto-properties are assigned;
        /// modifiers default to None.
        /// </summary>
        public KeyDefinition(Key key, ModifierKeys modifiers = ModifierKeys.None)
            : this()
        {
            Key       = key;
            Modifiers = modifiers;
        }

        /// <summary>
        /// A boxed value compares by content; anything that is not a KeyDefinition, null included,
        /// gives false.
        /// </summary>
        public override bool Equals(object other)
        {
            return other is KeyDefinition && Equals((KeyDefinition)other);
        }

        public bool Equals(KeyDefinition other)
        {
            return Key == other.Key && Modifiers == other.Modifiers;
        }

        public static bool operator ==(KeyDefinition lhs, KeyDefinition rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(KeyDefinition lhs, KeyDefinition rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override string ToString()
        {
            // The modifier flags are joined by plus signs: Control|Shift with Key.S gives
            // "Control+Shift+S", and with no modifiers only "S".
            return Modifiers == ModifierKeys.None
                ? Key.ToString()
                : string.Format("{0}+{1}", Modifiers.ToString().Replace(", ", "+"), Key);
        }
    }
}
