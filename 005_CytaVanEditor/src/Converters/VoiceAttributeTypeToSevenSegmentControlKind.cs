/*
 * Maps a voice attribute type to an integer kind and back: the five types listed in Convert pass
 * through as their own numeric values, while Component and any other type become 0.
 */
using CytaVan.Editor.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(VoiceAttributeType), typeof(int))]
    public sealed class VoiceAttributeTypeToSevenSegmentControlKind : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((VoiceAttributeType)value)
            {
                case VoiceAttributeType.LogF0Scale:
                case VoiceAttributeType.Volume:
                case VoiceAttributeType.Speed:
                case VoiceAttributeType.Tone:
                case VoiceAttributeType.Alpha:
                    return (int)value;

                case VoiceAttributeType.Component:
                default:
                    return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 0 yields Component, 1 to 5 are cast straight to the enum, and any other number
            // yields Unknown; a round trip through Convert gives back the same type only for types
            // whose values lie in 1 to 5.
            switch((int)value)
            {
                case 0:
                    return VoiceAttributeType.Component;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return (VoiceAttributeType)(int)value;

                default:
                    return VoiceAttributeType.Unknown;
            }
        }
    }
}
