/*
 * Keeps a bindable SecureString in step with a PasswordBox. Each password edit stores a copy of
 * the box's SecurePassword in SecurePassword, which binds two-way by default. Every change to
 * SecurePassword, whether from that handler or from a binding, is passed with the box to
 * SecureStringHelper.SetSecurePassword.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class PasswordBoxExtender
        : Behavior<PasswordBox>
    {
        public static readonly DependencyProperty SecurePasswordProperty =
            DependencyProperty.Register("SecurePassword", typeof(SecureString), typeof(PasswordBoxExtender),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDependencyPropertyChanged));

        public SecureString SecurePassword
        {
            get => GetValue(SecurePasswordProperty) as SecureString;
            set => SetValue(SecurePasswordProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            AssociatedObject.PasswordChanged += this.AssociatedObject_PasswordChanged;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.PasswordChanged -= this.AssociatedObject_PasswordChanged;
            AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Copy gives the bound value its own SecureString, separate from the one the box
            // keeps.
            SecurePassword = AssociatedObject.SecurePassword.Copy();
        }

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and receives the owner as a DependencyObject, so other owners
            // are ignored here.
            if (!(o is PasswordBoxExtender passwordBoxExtender))
            {
                return;
            }

            if (e.Property == SecurePasswordProperty)
            {
                SecureStringHelper.SetSecurePassword(passwordBoxExtender.AssociatedObject, e.NewValue as SecureString);
            }
        }
    }
}
