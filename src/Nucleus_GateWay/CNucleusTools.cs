using System.Collections.Generic;
using System.Linq;

namespace Nucleus_GateWay
{
    /// <summary>Text helpers of the gateway.</summary>
    public class CNucleusTools
    {
        /// <summary>Lines up "label:value" lines on the separator (labels padded to the longest); lines without it stay as they are.</summary>
        public static string AlignText(List<string> lsLines, string sSeparator)
        {
            int iWidth = lsLines.Where(s => s.Contains(sSeparator)).Select(s => s.IndexOf(sSeparator)).DefaultIfEmpty(0).Max();
            return string.Join("\r\n", lsLines.Select(s => !s.Contains(sSeparator) ? s
                : s.Substring(0, s.IndexOf(sSeparator)).PadRight(iWidth) + " " + sSeparator + " " + s.Substring(s.IndexOf(sSeparator) + sSeparator.Length).Trim()));
        }
    }
}
