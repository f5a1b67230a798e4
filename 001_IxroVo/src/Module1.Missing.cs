using System.Diagnostics;

/// <summary>
/// Module1 functions that are called but were not decompiled with the rest.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Writes one log line: its severity, then the text.
    /// </summary>
    internal unsafe static void OutputLogMessage(int severity, sbyte* message)
    {
        Trace.WriteLine(new string(message), "IxroVo[" + severity + "]");
    }
}
