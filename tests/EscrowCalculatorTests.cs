/*
 * Checks EscrowCalculator directly with small inputs whose expected figures can be worked by hand.
 * The aggregate projection tests cover the cushion cap and how items are booked to months. The
 * annual tests cover filling missing history months and choosing among deficiency, shortage and
 * surplus.
 */
using RESPAEscrowAnalysisPro;
using Xunit;

namespace EscrowAnalysis.Tests;

public class EscrowCalculatorTests
{
    private static EscrowItem Item(int month, decimal amount, string description = "") => new() { Month = month, Amount = amount, Description = description };

    [Fact]
    public void CushionIsCappedAtTwoMonthsAndTheRequiredStartLiftsTheTrialLowToIt()
    {
        // 3000 / 12 = 250 a month. The 3 cushion months are capped at 2, giving 500. From 0,
        // January is 250 - 3000 = -2750, so the required start is 500 - (-2750) = 3250.
        var result = EscrowCalculator.CalculateProjection(1, new[] { Item(1, 3000m) }, 3m);

        Assert.Equal(500m, result.Cushion);
        Assert.Equal(-2750m, result.TrialLowBalanceBeforeAdjustment);
        Assert.Equal(3250m, result.RequiredStartingBalance);
        Assert.Equal(500m, result.Rows.Min(row => row.Balance));
    }

    [Fact]
    public void ZeroAmountsAndBlankDescriptionsAreSkippedAndOutOfRangeMonthsAreBookedToJanuaryOrDecember()
    {
        var items = new[] { Item(2, 0m, "Zero"), Item(2, 100m, "  "), Item(2, 50m, " Tax "), Item(2, 10m, "Tax"), Item(0, 40m, "Early"), Item(13, 60m, "Late") };

        // Start month 14 is expected to be treated as December, the same as item month 13.
        // February sums 100 + 50 + 10 = 160 under the single trimmed description "Tax"; the blank
        // description and the zero item leave no text.
        var rows = EscrowCalculator.CalculateProjection(14, items, 0m).Rows;

        Assert.Equal("December", rows[0].MonthName);
        Assert.Equal((60m, "Late"), (rows[0].PaymentOut, rows[0].Description));
        Assert.Equal((40m, "Early"), (rows[1].PaymentOut, rows[1].Description));
        Assert.Equal((160m, "Tax"), (rows[2].PaymentOut, rows[2].Description));
    }

    [Fact]
    public void MonthsMissingFromTheHistoryAreFilledWithThePriorMonthlyEscrow()
    {
        var data = new AnnualDisclosureData
        {
            HistoryStartMonth = 4,
            PriorMonthlyEscrow = 100m,
            ActualHistory = { new MonthActivity { Month = 5, Deposit = 50m, Disbursement = 20m, Description = "Fix" } }
        };

        // April has no entry, so it takes the 100 prior escrow and reaches 100. May uses its own
        // figures: 100 + 50 - 20 = 130.
        var rows = EscrowCalculator.CalculateAnnual(data).HistoryRows;

        Assert.Equal(12, rows.Count);
        Assert.Equal(("April", 100m, 100m), (rows[0].MonthName, rows[0].PaymentIn, rows[0].Balance));
        Assert.Equal(("May", 50m, 20m, "Fix", 130m), (rows[1].MonthName, rows[1].PaymentIn, rows[1].PaymentOut, rows[1].Description, rows[1].Balance));
        Assert.Equal("March", rows[11].MonthName);
    }

    [Theory]
    [InlineData(-3100, 100, 2750, 0)]
    [InlineData(0, 0, 0, 250)]
    [InlineData(-250, 0, 0, 0)]
    public void EndingBalanceGivesDeficiencyShortageOrSurplus(int startingBalance, int deficiency, int shortage, int surplus)
    {
        // The starter history deposits 250 a month with nothing paid out, ending at start + 3000.
        // With no cushion, the required start is 3000 - 250 = 2750. Start 0 leaves a surplus of
        // 250, start -250 exactly meets the requirement, and start -3100 ends at -100, giving a
        // deficiency of 100 and a shortage of 2750.
        var data = AnnualDisclosureData.CreateStarter();
        data.StartingBalance = startingBalance;
        data.CushionMonths = 0m;
        data.ProjectedItems.Add(Item(1, 3000m));

        var result = EscrowCalculator.CalculateAnnual(data);

        Assert.Equal(((decimal)deficiency, (decimal)shortage, (decimal)surplus), (result.Deficiency, result.Shortage, result.Surplus));
    }
}
