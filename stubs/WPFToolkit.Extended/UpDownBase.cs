// Stand-in for the up-down controls of WPFToolkit.Extended: only the members that IxtaNor uses.
// Each is a plain text box that shows Value, parses the typed text into Value when it loses focus
// or on Enter, keeps Value within Minimum and Maximum, and steps it by one with the Up and Down
// keys.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Windows.Controls.Primitives
{
    public abstract class UpDownBase<T> : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(T), typeof(UpDownBase<T>), new PropertyMetadata(default(T), OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(T), typeof(UpDownBase<T>), new PropertyMetadata(default(T), OnLimitChanged));

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T Minimum
        {
            get { return (T)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T Maximum
        {
            get { return (T)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The value one step away from value, in the direction of step (+1 or -1).
        /// </summary>
        protected abstract T Step(T value, int step);

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitText();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                CommitText();
                Value = Step(Value, e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            CommitText();
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>
        /// Parses the typed text into Value; text that does not parse gives way to the value shown
        /// before.
        /// </summary>
        private void CommitText()
        {
            try
            {
                Value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.CurrentCulture, Text);
            }
            catch (System.Exception)
            {
            }
            ShowValue();
        }

        private void ShowValue()
        {
            Text = System.Convert.ToString(Value, CultureInfo.CurrentCulture);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownBase<T>)d).ShowValue();
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            UpDownBase<T> upDown = (UpDownBase<T>)d;
            T value = (T)baseValue;
            if (value == null)
            {
                return baseValue;
            }
            if (upDown.Minimum != null && Comparer<T>.Default.Compare(value, upDown.Minimum) < 0)
            {
                return upDown.Minimum;
            }
            if (upDown.Maximum != null && Comparer<T>.Default.Compare(value, upDown.Maximum) > 0)
            {
                return upDown.Maximum;
            }
            return baseValue;
        }
    }
}

namespace Microsoft.Windows.Controls
{
    public class IntegerUpDown : Primitives.UpDownBase<int?>
    {
        protected override int? Step(int? value, int step)
        {
            return (value ?? 0) + step;
        }
    }

    public class DoubleUpDown : Primitives.UpDownBase<double?>
    {
        protected override double? Step(double? value, int step)
        {
            return (value ?? 0) + step;
        }
    }
}
