/*
 * Lists the roles a parameter adjuster can take: general adjustments such as volume, speed and
 * tone first, then named roles grouped under shared prefixes.
 */
namespace CytaVan.Editor.UIs.Fragments.VoiceEditor
{
    public enum ParameterAdjusterRole
    {
        /// <summary>
        /// Unknown is first and so has value zero, meaning any default-initialized role reads as
        /// Unknown.
        /// </summary>
        Unknown,
        Volume,
        Speed,
        Tone,
        Alpha,
        LogF0Scale,

        /// <summary>
        /// Values are implicit and follow declaration order, so inserting a member shifts every
        /// later value.
        /// </summary>
        A_Normal,
        A_Fine,
        A_Angry,
        A_Sad,

        B_Cool,
        B_Bashful,

        C_Ordinary,
        C_Cheerful,
        C_Depression,

        ONE_Mild,
        ONE_Active,
        ONE_Irritated,
        ONE_Sorrow,

        CTV_JPF_FP2_Normal,

        CTV_JPF_FP2_Fine,

        CTV_JPF_FP2_Angry,

        CTV_JPF_FP2_Sad,


        CTV_ENF_R1_Normal,

        CTV_ENF_R1_Happy,

        CTV_ENF_R1_Sad,


        CTV_ENM_R1_Normal,

        CTV_ENM_R1_Happy,

        CTV_ENM_R1_Sad,


        CTV_ZHF_VCP1_Component1,

        CTV_ZHF_VCP1_Component2,

        CTV_ZHF_VCP1_Component3,

        CTV_ZHF_VCP1_Component4,


        TSTV_00_Happy,

        TSTV_00_Normal,

        TSTV_00_Bashful,

        TSTV_00_Angry,

        TSTV_00_Sad,
    }
}
