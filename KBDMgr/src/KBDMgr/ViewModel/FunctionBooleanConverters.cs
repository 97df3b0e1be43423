/*
 * Three WPF value converters tie an enum property to a group of radio buttons, each button passing
 * the name of one enum member as its ConverterParameter. Convert reports whether the bound value
 * equals the member named by the parameter, and ConvertBack turns a checked button back into that
 * member. The classes differ only in which enum ConvertBack returns: SwapFunction, PrimaryFunction
 * or StickKeyFunction. Warning 618, the use of members marked obsolete, is silenced for the whole
 * file.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using KBDMgr.Properties;
#pragma warning disable 618

namespace KBDMgr.ViewModel
{
    /// <summary>
    /// This a converter for SwapFunctionReport
    /// </summary>
    public class SwapFunctionBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            // UnsetValue makes the binding use its fallback or default value, so a missing
            // parameter or null value leaves the button without a computed check state.
            if (parameterString == null || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // A value cast from a number with no named member, such as (SwapFunction)99, is
            // rejected here instead of being compared.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }
            // Example: value SwapFunction.On with parameter "On" yields true, with "Off" false.
            // Enum.Parse is case-sensitive here and throws ArgumentException when the parameter
            // names no member.
            return Enum.Parse(value.GetType(), parameterString).Equals(value);
        }

        /// <summary>
        /// Only a checked button writes a value; an unchecked one returns Binding.DoNothing so that
        /// the radio button being cleared does not overwrite the choice just made by its partner.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is string) || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // The cast assumes the target is a boolean such as IsChecked; any other non-null type
            // throws InvalidCastException.
            bool isChecked = (bool)value;
            string parameterString = parameter.ToString();
            if (isChecked)
            {
                if (parameterString.Equals(SwapFunction.On.ToString()))
                {
                    return SwapFunction.On;
                }
                if (parameterString.Equals(SwapFunction.Off.ToString()))
                {
                    return SwapFunction.Off;
                }
                // String.Equals compares ordinally, so a checked button with parameter "on" or any
                // unknown name writes SwapFunction.None.
                return SwapFunction.None;
            }
            return System.Windows.Data.Binding.DoNothing;
        }
    }
    /// <summary>
    /// This is a converter for PrimaryFunctionReport
    /// </summary>
    public class PrimaryFunctionBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Same checks and comparison as SwapFunctionBooleanConverter.Convert, here for
        /// PrimaryFunction values.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }
            return Enum.Parse(value.GetType(), parameterString).Equals(value);
        }

        /// <summary>
        /// Checked with "F1F12Function" returns that member, with "IconFunction" IconFunction, with
        /// any other text None; unchecked returns Binding.DoNothing, as in the swap converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is string) || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            bool isChecked = (bool)value;
            string parameterString = parameter.ToString();
            if (isChecked)
            {
                if (parameterString.Equals(PrimaryFunction.F1F12Function.ToString()))
                {
                    return PrimaryFunction.F1F12Function;
                }
                if (parameterString.Equals(PrimaryFunction.IconFunction.ToString()))
                {
                    return PrimaryFunction.IconFunction;
                }
                return PrimaryFunction.None;
            }
            return System.Windows.Data.Binding.DoNothing;
        }
    }
    /// <summary>
    /// This is a converter for StickKeyFunctionReport
    /// </summary>
    public class StickKeyFunctionBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Identical to the other Convert methods, for StickKeyFunction values.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }
            return Enum.Parse(value.GetType(), parameterString).Equals(value);
        }

        /// <summary>
        /// Checked "Normal" maps to StickKeyFunction.Normal, "StickKey" to StickKey, anything else
        /// to None; an unchecked button writes nothing.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is string) || value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            bool isChecked = (bool)value;
            string parameterString = parameter.ToString();
            if (isChecked)
            {
                if (parameterString.Equals(StickKeyFunction.Normal.ToString()))
                {
                    return StickKeyFunction.Normal;
                }
                if (parameterString.Equals(StickKeyFunction.StickKey.ToString()))
                {
                    return StickKeyFunction.StickKey;
                }
                return StickKeyFunction.None;
            }
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
#pragma warning restore 618
