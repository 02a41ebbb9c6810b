/*
 * Holds one saved analysis: the selected mode and all its inputs, as written by MainForm.Save and
 * read by Open.
 */
namespace RESPAEscrowAnalysisPro;

public sealed class EscrowFile
{
    public AnalysisMode Mode { get; set; }
    public AnnualDisclosureData Inputs { get; set; } = new();
}
