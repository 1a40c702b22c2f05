/*
 * Turns a bound value's text into a ParameterAdjusterRole. It tries the enum's own member names
 * first, then falls back to a fixed table of lowercase attribute keys, the same keys the
 * CorrelationDiagram splitter handlers read and write.
 */
using System;
using System.Windows.Data;

namespace CytaVan.Editor.UIs.Fragments.VoiceEditor
{
  /// <summary>
  /// Maps a style or attribute key string, or a regulated attribute's type (Volume, Speed, Tone,
  /// Alpha, LogF0Scale: the role's own names), to the role of the adjuster that edits it. It is
  /// one-way only.
  /// </summary>
  [ValueConversion(typeof(string), typeof(ParameterAdjusterRole))]
  public sealed class StringToParameterAdjusterRole : IValueConverter
  {
    #region IValueConverter メンバー

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Any object is reduced to its ToString text; null stays null, which TryParse rejects, and
      // the switch then sees an empty string.
      string toCompare = value?.ToString();
      ParameterAdjusterRole role;

      // Enum.TryParse is case-sensitive here and also accepts numeric text such as "2", yielding
      // that underlying value even when no member has it.
      if (!Enum.TryParse(toCompare, out role))
      {
        // Lowercasing makes the key match case-insensitive, so "Fine" and "FINE" both reach
        // A_Fine. A string that matches no case leaves role at the default value TryParse assigned
        // on failure, so unknown keys do not throw.
        switch ((toCompare ?? string.Empty).ToLower())
        {
          case "normal":
            role = ParameterAdjusterRole.A_Normal;
            break;
          case "fine":
            role = ParameterAdjusterRole.A_Fine;
            break;
          case "angry":
            role = ParameterAdjusterRole.A_Angry;
            break;
          case "sad":
            role = ParameterAdjusterRole.A_Sad;
            break;
          case "cool":
            role = ParameterAdjusterRole.B_Cool;
            break;
          case "bashful":
            role = ParameterAdjusterRole.B_Bashful;
            break;
          case "ordinary":
            role = ParameterAdjusterRole.C_Ordinary;
            break;
          case "cheerful":
            role = ParameterAdjusterRole.C_Cheerful;
            break;
          case "depression":
            role = ParameterAdjusterRole.C_Depression;
            break;
          case "mild":
            role = ParameterAdjusterRole.ONE_Mild;
            break;
          case "active":
            role = ParameterAdjusterRole.ONE_Active;
            break;
          case "irritated":
            role = ParameterAdjusterRole.ONE_Irritated;
            break;
          case "sorrow":
            role = ParameterAdjusterRole.ONE_Sorrow;
            break;
          case "ctv-jpf-fp2_normal":
            role = ParameterAdjusterRole.CTV_JPF_FP2_Normal;
            break;
          case "ctv-jpf-fp2_fine":
            role = ParameterAdjusterRole.CTV_JPF_FP2_Fine;
            break;
          case "ctv-jpf-fp2_angry":
            role = ParameterAdjusterRole.CTV_JPF_FP2_Angry;
            break;
          case "ctv-jpf-fp2_sad":
            role = ParameterAdjusterRole.CTV_JPF_FP2_Sad;
            break;
          case "ctv-enf-r1_normal":
            role = ParameterAdjusterRole.CTV_ENF_R1_Normal;
            break;
          case "ctv-enf-r1_happy":
            role = ParameterAdjusterRole.CTV_ENF_R1_Happy;
            break;
          case "ctv-enf-r1_sad":
            role = ParameterAdjusterRole.CTV_ENF_R1_Sad;
            break;
          case "ctv-enm-r1_normal":
            role = ParameterAdjusterRole.CTV_ENM_R1_Normal;
            break;
          case "ctv-enm-r1_happy":
            role = ParameterAdjusterRole.CTV_ENM_R1_Happy;
            break;
          case "ctv-enm-r1_sad":
            role = ParameterAdjusterRole.CTV_ENM_R1_Sad;
            break;
          case "ctv-zhf-vcp1_component1":
            role = ParameterAdjusterRole.CTV_ZHF_VCP1_Component1;
            break;
          case "ctv-zhf-vcp1_component2":
            role = ParameterAdjusterRole.CTV_ZHF_VCP1_Component2;
            break;
          case "ctv-zhf-vcp1_component3":
            role = ParameterAdjusterRole.CTV_ZHF_VCP1_Component3;
            break;
          case "ctv-zhf-vcp1_component4":
            role = ParameterAdjusterRole.CTV_ZHF_VCP1_Component4;
            break;
          case "tstv-00_happy":
            role = ParameterAdjusterRole.TSTV_00_Happy;
            break;
          case "tstv-00_normal":
            role = ParameterAdjusterRole.TSTV_00_Normal;
            break;
          case "tstv-00_bashful":
            role = ParameterAdjusterRole.TSTV_00_Bashful;
            break;
          case "tstv-00_angry":
            role = ParameterAdjusterRole.TSTV_00_Angry;
            break;
          case "tstv-00_sad":
            role = ParameterAdjusterRole.TSTV_00_Sad;
            break;
        }
      }
      return role;
    }

    /// <summary>
    /// The explicit interface implementation keeps ConvertBack off the class's public surface; any
    /// binding that writes back through this converter gets NotSupportedException.
    /// </summary>
    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion


  }
}
