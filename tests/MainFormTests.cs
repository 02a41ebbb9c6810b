/*
 * Drives MainForm through its internal controls and methods, with no clicks, and checks the grid
 * text and summary labels it produces. The cases cover the starter analysis, aggregate mode and
 * its visibility, a save and open round trip including a JSON null file, New, and Reset history.
 * Expected figures follow from a 1200 March tax and an 800 September insurance item, which give
 * 2000 / 12 = 166.67 a month.
 */
using System.Windows.Forms;
using RESPAEscrowAnalysisPro;
using Xunit;

namespace EscrowAnalysis.Tests;

public class MainFormTests
{
    /// <summary>
    /// Casts every value to string, so use it only on grids whose cells hold strings, such as the
    /// result grids after Fill.
    /// </summary>
    private static string[] Cells(DataGridViewRow row) => row.Cells.Cast<DataGridViewCell>().Select(cell => (string)cell.Value).ToArray();

    private static void AddTaxAndInsurance(MainForm form)
    {
        // Amounts go in as text, as if typed, and are parsed by Amount when read.
        form.ProjectedInput.Rows.Add("March", "1200", "Tax");
        form.ProjectedInput.Rows.Add("September", "800", "Insurance");
    }

    [Fact]
    public void OpensOnTheStarterDataAndCalculatesTheAnnualAnalysis()
    {
        using var form = new MainForm();
        Assert.Equal(AnalysisMode.Annual, form.ModeBox.SelectedItem);
        Assert.Equal(250m, form.PriorEscrowBox.Value);
        Assert.Equal(12, form.HistoryInput.Rows.Count);

        form.StartingBalanceBox.Value = 500m;
        // Row 2 is March in the starter history, which starts in January; its 300 disbursement
        // lowers the ending balance to 500 + 3000 - 300 = 3200.
        form.HistoryInput.Rows[2].Cells[2].Value = "300";
        AddTaxAndInsurance(form);
        form.ProjectedInput.Rows.Add("May", "50", "Removed");
        // The added rows start at index 0, so row 2 is the May item, which RemoveDisbursement then
        // deletes.
        form.ProjectedInput.CurrentCell = form.ProjectedInput.Rows[2].Cells[1];
        form.RemoveDisbursement();
        form.Calculate();

        Assert.Equal(new[] { "December", "$250.00", "-", "", "$3,200.00" }, Cells(form.HistoryGrid.Rows[11]));
        // The projection starts at the required 1033.33; three deposits of 166.67 less the 1200
        // tax leave 333.33 in March, two months of cushion. Surplus is 3200 - 1033.33 = 2166.67.
        Assert.Equal(new[] { "March", "$166.67", "$1,200.00", "Tax", "$333.33" }, Cells(form.ProjectionGrid.Rows[2]));
        Assert.Contains("Ending balance $3,200.00", form.AnnualFigures.Text);
        Assert.Contains("Required starting balance $1,033.33", form.AnnualFigures.Text);
        Assert.Contains("Surplus $2,166.67", form.AnnualFigures.Text);
        Assert.Equal("Status: Surplus", form.StatusLabel.Text);
    }

    [Fact]
    public void AggregateModeProjectsFromTheStartMonthAndHidesTheAnnualInputs()
    {
        using var form = new MainForm();
        // The form is shown because Visible reports false for controls on a form that was never
        // shown, which would make the checks meaningless.
        form.Show();
        form.ModeBox.SelectedItem = AnalysisMode.Aggregate;
        form.StartMonthBox.SelectedItem = "July";
        AddTaxAndInsurance(form);
        form.Calculate();

        Assert.False(form.StartingBalanceBox.Visible);
        Assert.False(form.HistoryGrid.Visible);
        Assert.Equal(12, form.ProjectionGrid.Rows.Count);
        // From 0 in July, the trial balance bottoms out at -500 in March. The required start is
        // 333.33 - (-500) = 833.33, and July then reaches 833.33 + 166.67 = 1000.
        Assert.Equal(new[] { "July", "$166.67", "-", "", "$1,000.00" }, Cells(form.ProjectionGrid.Rows[0]));
        Assert.Contains("Required starting balance $833.33", form.AggregateFigures.Text);
        Assert.Contains("Trial low balance before adjustment ($500.00)", form.AggregateFigures.Text);

        form.ModeBox.SelectedItem = AnalysisMode.Annual;
        Assert.True(form.StartingBalanceBox.Visible);
        Assert.True(form.HistoryGrid.Visible);
    }

    [Fact]
    public void SavedAnalysisOpensCalculatedAndANullFileOpens()
    {
        var path = Path.GetTempFileName();
        try
        {
            using (var saved = new MainForm())
            {
                saved.ModeBox.SelectedItem = AnalysisMode.Aggregate;
                saved.StartMonthBox.SelectedItem = "July";
                saved.StartingBalanceBox.Value = 500m;
                AddTaxAndInsurance(saved);
                saved.Save(path);
            }

            using var form = new MainForm();
            form.Open(path);
            Assert.Equal(AnalysisMode.Aggregate, form.ModeBox.SelectedItem);
            Assert.Equal("July", form.StartMonthBox.SelectedItem);
            Assert.Equal(500m, form.StartingBalanceBox.Value);
            var september = form.ReadInputs().ProjectedItems[1];
            Assert.Equal((9, 800m, "Insurance"), (september.Month, september.Amount, september.Description));
            // A balance is present only because Open runs Calculate after loading.
            Assert.Equal("$1,000.00", Cells(form.ProjectionGrid.Rows[0])[4]);

            File.WriteAllText(path, "null");
            form.Open(path);
            Assert.Equal(AnalysisMode.Annual, form.ModeBox.SelectedItem);
            // The history input holds no rows, yet the annual result still lists 12 months, each
            // filled from the prior escrow.
            Assert.Empty(form.HistoryInput.Rows);
            Assert.Equal(12, form.HistoryGrid.Rows.Count);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void NewBringsBackTheStarterData()
    {
        using var form = new MainForm();
        form.StartingBalanceBox.Value = 500m;
        AddTaxAndInsurance(form);
        form.Calculate();

        form.NewAnalysis();

        Assert.Equal(0m, form.StartingBalanceBox.Value);
        // The only row left is the grid's blank entry row; the starter data has no projected
        // items.
        Assert.Equal(1, form.ProjectedInput.Rows.Count);
        Assert.Empty(form.ProjectionGrid.Rows);
        Assert.Equal(string.Empty, form.StatusLabel.Text);
    }

    [Fact]
    public void ResetHistoryStartsTwelveMonthsAtTheStartMonthWithThePriorEscrow()
    {
        using var form = new MainForm();
        form.StartMonthBox.SelectedItem = "April";
        form.PriorEscrowBox.Value = 300m;

        form.ResetHistory();

        Assert.Equal(12, form.HistoryInput.Rows.Count);
        Assert.Equal("April", form.HistoryInput.Rows[0].Cells[0].Value);
        Assert.Equal("March", form.HistoryInput.Rows[11].Cells[0].Value);
        // Row 11 is March, the last of twelve months starting in April, and it carries the 300
        // prior escrow as its deposit.
        Assert.Equal(300m, form.ReadInputs().ActualHistory[11].Deposit);
    }
}
