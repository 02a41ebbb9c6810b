/*
 * Holds the data passed between the calculator and file storage. Inputs are scheduled escrow
 * items, monthly activity and the annual disclosure settings. Outputs are display rows and the
 * totals for the aggregate and annual analyses. Rows format their amounts as grid text.
 */
using System.Globalization;

namespace RESPAEscrowAnalysisPro;

public sealed class EscrowItem
{
    /// <summary>
    /// Expected to be 1–12; the calculator clamps other values to January or December.
    /// </summary>
    public int Month { get; set; }
    public decimal Amount { get; set; }
    public string Description { get; set; } = string.Empty;
}

public sealed class ProjectionRow
{
    public string MonthName { get; set; } = string.Empty;
    public decimal PaymentIn { get; set; }
    public decimal PaymentOut { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Balance { get; set; }

    /// <summary>
    /// Cells follow the column order: month, amount in, amount out, description, balance.
    /// </summary>
    public string[] ToGridCells() => new[]
    {
        MonthName,
        Money(PaymentIn),
        Money(PaymentOut),
        Description,
        Money(Balance)
    };

    /// <summary>
    /// Positive values show as $1,234.50 and negative ones in parentheses as ($1,234.50), while an
    /// exact zero shows as a dash; the invariant culture keeps the separators the same on every
    /// system locale.
    /// </summary>
    internal static string Money(decimal value) => value.ToString("$#,0.00;($#,0.00);-", CultureInfo.InvariantCulture);
}

public enum AnalysisMode
{
    Annual,
    Aggregate
}

public enum SummaryStatus
{
    Deficiency,
    Shortage,
    Surplus
}

public sealed class AggregateAnalysisResult
{
    public List<ProjectionRow> Rows { get; set; } = new();
    public decimal TotalAnnualDisbursements { get; set; }
    public decimal MonthlyEscrowPayment { get; set; }
    public decimal Cushion { get; set; }
    public decimal RequiredStartingBalance { get; set; }
    /// <summary>
    /// The lowest running balance when the year starts from zero, so it is zero or negative.
    /// </summary>
    public decimal TrialLowBalanceBeforeAdjustment { get; set; }
}

public sealed class MonthActivity
{
    public int Month { get; set; }
    public decimal Deposit { get; set; }
    public decimal Disbursement { get; set; }
    public string Description { get; set; } = string.Empty;
}

public sealed class AnnualDisclosureData
{
    /// <summary>
    /// Defaults to January.
    /// </summary>
    public int HistoryStartMonth { get; set; } = 1;
    public decimal StartingBalance { get; set; }
    public decimal PriorMonthlyEscrow { get; set; }
    public decimal CushionMonths { get; set; }
    public List<MonthActivity> ActualHistory { get; set; } = new();
    public List<EscrowItem> ProjectedItems { get; set; } = new();

    /// <summary>
    /// Starts with twelve January-to-December months of 250 deposits, a two-month cushion and no
    /// projected items.
    /// </summary>
    public static AnnualDisclosureData CreateStarter()
    {
        var history = new List<MonthActivity>();
        for (var index = 0; index < 12; index++)
        {
            history.Add(new MonthActivity
            {
                Month = index + 1,
                Deposit = 250.00m
            });
        }

        return new AnnualDisclosureData
        {
            StartingBalance = 0m,
            PriorMonthlyEscrow = 250m,
            CushionMonths = 2m,
            ActualHistory = history,
            ProjectedItems = new List<EscrowItem>()
        };
    }
}

public sealed class AnnualAnalysisResult
{
    public List<ProjectionRow> HistoryRows { get; set; } = new();
    public List<ProjectionRow> ProjectionRows { get; set; } = new();
    public decimal TotalPaidIn { get; set; }
    public decimal TotalPaidOut { get; set; }
    public decimal EndingBalance { get; set; }
    public decimal RequiredStartingBalance { get; set; }
    public decimal NewMonthlyEscrow { get; set; }
    public decimal Cushion { get; set; }
    /// <summary>
    /// Deficiency, Shortage and Surplus are never negative; a negative ending balance yields both a
    /// deficiency and a shortage.
    /// </summary>
    public decimal Deficiency { get; set; }
    public decimal Shortage { get; set; }
    public decimal Surplus { get; set; }
}
