/*
 * Looks up a cast's portrait image in the shared runtime settings map, keyed by unit category and
 * the cast id from the binding. The category comes from the converter parameter, either as the
 * enum value itself or as text parsed into it. Text that doesn't parse gives null, as does any
 * exception, which is logged first.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public sealed class TypicalPortraitImageSettingFromCast : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var castId = value as string;
                UnitCategory unitType;
                // Parameters written as strings in markup arrive as text, so they are parsed into
                // the enum by name or number.
                if (!(parameter is UnitCategory))
                {
                    if (!Enum.TryParse(parameter.ToString(), out unitType))
                    {
                        return null;
                    }
                }
                else
                {
                    unitType = (UnitCategory)parameter;
                }

                return ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap[unitType, castId];
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog(e);
                return null;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
