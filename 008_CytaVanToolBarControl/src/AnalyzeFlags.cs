/*
 * Power-of-two bit flags selecting analysis or generation targets; combine them with bitwise OR,
 * with None meaning no target.
 */
using System;

namespace CytaVan.ToolBarControl
{
    /// <summary>
    /// 解析（生成）対象です
    /// </summary>
    [Flags]
    public enum AnalyzeFlags
    {
        None = 0,

        Timing = 1,

        C0 = 2,

        LogF0 = 4,

        VibAmp = 8,

        VibFrq = 16,

        LogF0WithVib = 32,

        Alpha = 64,
    }
}
