/*
 * Wraps delegates as WPF ICommand objects. A CommandParameter from XAML is converted to the
 * argument type before the predicate or action runs. Any exception from conversion, predicate or
 * action is rethrown inside an InvalidOperationException carrying a resource message. Enablement
 * is re-queried through CommandManager, and the static factory adapts parameterless delegates.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using CytaVan.Editor.Properties;

namespace CytaVan.Editor {
  public class DelegateCommand<ArgumentType> : ICommand {
    private Action<ArgumentType> action;
    private Predicate<ArgumentType> canExecute;

    /// <summary>
    /// Handlers are attached to CommandManager.RequerySuggested, so bound controls re-query
    /// CanExecute whenever WPF suggests it or RevaluateSuggestion is called.
    /// </summary>
    public event EventHandler CanExecuteChanged {
      [DebuggerStepThrough]
      add {
        CommandManager.RequerySuggested += value;
      }
      [DebuggerStepThrough]
      remove {
        CommandManager.RequerySuggested -= value;
      }
    }

    public DelegateCommand( Action<ArgumentType> action, Predicate<ArgumentType> canExecute ) {
      // Only the action is required; a null canExecute means the command is always enabled.
      if( action == null )
        throw new ArgumentNullException( "action" );

      this.action = action;
      this.canExecute = canExecute;
    }

    [DebuggerStepThrough]
    bool ICommand.CanExecute( object parameter ) {
      try {
        // With no predicate the result is true. Conversion errors, such as parameter "abc" for an
        // int command, surface as the wrapped exception.
        return this.canExecute?.Invoke( ( ArgumentType )ConvertParameter( parameter ) ) ?? true;
      } catch( Exception exception ) {
        throw new InvalidOperationException( Resources.Message_Error_CanExecuteCommand, exception );
      }
    }

    [DebuggerStepThrough]
    void ICommand.Execute( object parameter ) {
      try {
        this.action.Invoke( ( ArgumentType )ConvertParameter( parameter ) );
      } catch( Exception exception ) {
        throw new InvalidOperationException( Resources.Message_Error_ExecuteCommand, exception );
      }
    }

    [DebuggerStepThrough]
    public bool CanExecute( ArgumentType parameter ) {
      // The typed overloads go through the interface members, so they get the same conversion and
      // exception wrapping.
      return ( ( ICommand )this ).CanExecute( ( object )parameter );
    }

    [DebuggerStepThrough]
    public void Execute( ArgumentType parameter ) {
      ( ( ICommand )this ).Execute( ( object )parameter );
    }

    // xamlで指定したCommandParameterから受け取れる実際の値の型はObjectで固定なので
    // デリゲートのパラメータとして渡す時ArgumentType型に変換する
    private static object ConvertParameter( object value ) {
      // Chosen by the type code of ArgumentType, so enums use their underlying type's code.
      // Primitive types, DateTime and Decimal are converted with Convert, so "3" becomes 3 and a
      // null parameter becomes 0 for numeric types. Other types pass through unchanged and rely on
      // the caller's cast.
      switch( Type.GetTypeCode( typeof( ArgumentType ) ) ) {
        case TypeCode.Boolean: return Convert.ToBoolean( value );
        case TypeCode.Byte: return Convert.ToByte( value );
        case TypeCode.Char: return Convert.ToChar( value );
        case TypeCode.DateTime: return Convert.ToDateTime( value );
        case TypeCode.Decimal: return Convert.ToDecimal( value );
        case TypeCode.Double: return Convert.ToDouble( value );
        case TypeCode.Int16: return Convert.ToInt16( value );
        case TypeCode.Int32: return Convert.ToInt32( value );
        case TypeCode.Int64: return Convert.ToInt64( value );
        case TypeCode.SByte: return Convert.ToSByte( value );
        case TypeCode.Single: return Convert.ToSingle( value );
        case TypeCode.UInt16: return Convert.ToUInt16( value );
        case TypeCode.UInt32: return Convert.ToUInt32( value );
        case TypeCode.UInt64: return Convert.ToUInt64( value );
        default: return value;
      }
    }
  }

  /// <summary>
  /// The overloads without an ArgumentType build DelegateCommand&lt;object&gt; and ignore the
  /// parameter; a Func&lt;bool&gt; predicate ignores it as well.
  /// </summary>
  public static class DelegateCommand {
    public static DelegateCommand<ArgumentType> Create<ArgumentType>( Action<ArgumentType> action, Predicate<ArgumentType> canExecute ) {
      return new DelegateCommand<ArgumentType>( action, canExecute );
    }

    public static DelegateCommand<ArgumentType> Create<ArgumentType>( Action<ArgumentType> action ) {
      return new DelegateCommand<ArgumentType>( action, null );
    }

    public static DelegateCommand<ArgumentType> Create<ArgumentType>( Action action, Predicate<ArgumentType> canExecute ) {
      return new DelegateCommand<ArgumentType>( _ => action.Invoke(), canExecute );
    }

    public static DelegateCommand<ArgumentType> Create<ArgumentType>( Action<ArgumentType> action, Func<bool> canExecute ) {
      return new DelegateCommand<ArgumentType>( action, _ => canExecute.Invoke() );
    }

    public static ICommand Create( Action action, Func<bool> canExecute ) {
      return new DelegateCommand<object>( _ => action.Invoke(), _ => canExecute.Invoke() );
    }

    public static ICommand Create( Action action ) {
      return new DelegateCommand<object>( _ => action.Invoke(), null );
    }

    /// <summary>
    /// Makes every bound command re-evaluate CanExecute.
    /// </summary>
    public static void RevaluateSuggestion() {
      CommandManager.InvalidateRequerySuggested();
    }
  }
}
