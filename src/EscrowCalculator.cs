/*
 * Builds a twelve-month escrow projection and an annual reconciliation of actual activity against
 * that projection. CalculateProjection totals disbursements by calendar month and spreads the
 * annual total evenly as a monthly payment. It then runs the balance twice from the start month:
 * first from zero to find the lowest point, then from a starting balance just large enough to lift
 * that low point to the cushion. CalculateAnnual replays a twelve-month history from the starting
 * balance and calls CalculateProjection for the coming year. It compares the two balances to get a
 * deficiency, shortage or surplus, and every reported amount is rounded to cents.
 */
namespace RESPAEscrowAnalysisPro;

public static class EscrowCalculator
{
    private static readonly string[] Months =
    {
        "January", "February", "March", "April", "May", "June",
        "July", "August", "September", "October", "November", "December"
    };

    public static AggregateAnalysisResult CalculateProjection(int startMonth, IEnumerable<EscrowItem> items, decimal cushionMonths)
    {
        // Out-of-range inputs are clamped rather than rejected: the month to 1–12 and the cushion
        // to 0–2 months.
        startMonth = Math.Clamp(startMonth, 1, 12);
        cushionMonths = Math.Clamp(cushionMonths, 0m, 2m);

        var monthlyOut = new decimal[12];
        var descriptions = new List<string>[12];
        for (var month = 0; month < 12; month++)
        {
            descriptions[month] = new List<string>();
        }

        // Zero-amount items are skipped, so they add no description; an item whose month is
        // outside 1–12 is folded into January or December, and negative amounts reduce that
        // month's outflow.
        foreach (var item in items.Where(x => x.Amount != 0m))
        {
            var monthIndex = Math.Clamp(item.Month, 1, 12) - 1;
            monthlyOut[monthIndex] += item.Amount;
            if (!string.IsNullOrWhiteSpace(item.Description))
            {
                descriptions[monthIndex].Add(item.Description.Trim());
            }
        }

        // Example: 1,200 paid out in March and 2,400 in November give a total of 3,600, a monthly
        // payment of 300 and a limit of 600, so 2 cushion months yield a cushion of min(600, 600)
        // = 600.
        var totalAnnual = monthlyOut.Sum();
        var monthlyEscrow = totalAnnual / 12m;
        var aggregateLimit = totalAnnual / 6m;
        var cushion = Math.Min(monthlyEscrow * cushionMonths, aggregateLimit);

        // The first pass starts from zero, and minimum starts at zero, so the trial low balance is
        // zero or negative.
        decimal running = 0m;
        decimal minimum = 0m;
        for (var offset = 0; offset < 12; offset++)
        {
            // Wraps past December: with startMonth 10, offset 3 gives index 0, which is January.
            var monthIndex = (startMonth - 1 + offset) % 12;
            running += monthlyEscrow - monthlyOut[monthIndex];
            if (running < minimum)
            {
                minimum = running;
            }
        }

        // In the example above, starting in January, the balance dips to -300 in March and again
        // in November, so the required start is 300 + 600 = 900 and the low point becomes exactly
        // the 600 cushion.
        decimal requiredStart = Math.Max(0m, (-minimum) + cushion);
        // The second pass replays the same month order from the adjusted start, so the rows show
        // funded balances while TrialLowBalanceBeforeAdjustment keeps the unadjusted low.
        running = requiredStart;

        var result = new AggregateAnalysisResult
        {
            TotalAnnualDisbursements = RoundMoney(totalAnnual),
            MonthlyEscrowPayment = RoundMoney(monthlyEscrow),
            Cushion = RoundMoney(cushion),
            RequiredStartingBalance = RoundMoney(requiredStart),
            TrialLowBalanceBeforeAdjustment = RoundMoney(minimum)
        };

        for (var offset = 0; offset < 12; offset++)
        {
            var monthIndex = (startMonth - 1 + offset) % 12;
            running += monthlyEscrow - monthlyOut[monthIndex];
            result.Rows.Add(new ProjectionRow
            {
                MonthName = Months[monthIndex],
                PaymentIn = RoundMoney(monthlyEscrow),
                PaymentOut = RoundMoney(monthlyOut[monthIndex]),
                Description = string.Join("; ", descriptions[monthIndex].Distinct()),
                Balance = RoundMoney(running)
            });
        }

        return result;
    }

    public static AnnualAnalysisResult CalculateAnnual(AnnualDisclosureData data)
    {
        // The history always has twelve rows, ordered from HistoryStartMonth.
        var history = NormalizeHistory(data);
        decimal balance = data.StartingBalance;
        decimal totalIn = 0m;
        decimal totalOut = 0m;
        var historyRows = new List<ProjectionRow>();

        foreach (var row in history)
        {
            balance += row.Deposit - row.Disbursement;
            totalIn += row.Deposit;
            totalOut += row.Disbursement;
            historyRows.Add(new ProjectionRow
            {
                MonthName = Months[row.Month - 1],
                PaymentIn = RoundMoney(row.Deposit),
                PaymentOut = RoundMoney(row.Disbursement),
                Description = row.Description,
                Balance = RoundMoney(balance)
            });
        }

        // The forward year starts in the same month as the history.
        var forward = CalculateProjection(data.HistoryStartMonth, data.ProjectedItems, data.CushionMonths);
        var ending = RoundMoney(balance);
        // A negative ending counts in full as a deficiency and as zero toward the shortage, so an
        // ending of -50 against a required 900 gives deficiency 50, shortage 900 and surplus 0,
        // while an ending of 1,000 gives surplus 100.
        var deficiency = ending < 0 ? RoundMoney(-ending) : 0m;
        var positive = Math.Max(0m, ending);
        var shortage = positive < forward.RequiredStartingBalance ? RoundMoney(forward.RequiredStartingBalance - positive) : 0m;
        var surplus = ending > forward.RequiredStartingBalance ? RoundMoney(ending - forward.RequiredStartingBalance) : 0m;

        return new AnnualAnalysisResult
        {
            HistoryRows = historyRows,
            ProjectionRows = forward.Rows,
            TotalPaidIn = RoundMoney(totalIn),
            TotalPaidOut = RoundMoney(totalOut),
            EndingBalance = ending,
            RequiredStartingBalance = forward.RequiredStartingBalance,
            NewMonthlyEscrow = forward.MonthlyEscrowPayment,
            Cushion = forward.Cushion,
            Deficiency = deficiency,
            Shortage = shortage,
            Surplus = surplus
        };
    }

    /// <summary>
    /// Example: startMonth 11 yields months 11, 12, 1 … 10, each with the same deposit and no
    /// disbursement.
    /// </summary>
    public static List<MonthActivity> CreateDefaultHistory(int startMonth, decimal deposit)
    {
        startMonth = Math.Clamp(startMonth, 1, 12);
        var rows = new List<MonthActivity>();
        for (var offset = 0; offset < 12; offset++)
        {
            rows.Add(new MonthActivity { Month = (startMonth - 1 + offset) % 12 + 1, Deposit = deposit });
        }
        return rows;
    }

    private static List<MonthActivity> NormalizeHistory(AnnualDisclosureData data)
    {
        var rows = new List<MonthActivity>();
        for (var offset = 0; offset < 12; offset++)
        {
            var month = (data.HistoryStartMonth - 1 + offset) % 12 + 1;
            // The first history entry for a month wins and later duplicates are ignored; a month
            // with no entry gets the prior monthly escrow as its deposit and no disbursement.
            var match = data.ActualHistory.FirstOrDefault(x => x.Month == month);
            rows.Add(match ?? new MonthActivity { Month = month, Deposit = data.PriorMonthlyEscrow });
        }
        return rows;
    }

    /// <summary>
    /// Out-of-range months are clamped, so 0 gives January and 13 gives December.
    /// </summary>
    public static string MonthName(int month) => Months[Math.Clamp(month, 1, 12) - 1];

    /// <summary>
    /// Rounds half away from zero, so 2.345 becomes 2.35 and -2.345 becomes -2.35.
    /// </summary>
    private static decimal RoundMoney(decimal value) => Math.Round(value, 2, MidpointRounding.AwayFromZero);
}
