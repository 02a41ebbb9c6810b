/*
 * Builds the escrow analysis window and moves data between its grids and EscrowCalculator. Each
 * action rereads every input control through ReadInputs, so results always reflect what is on
 * screen, not the last load. Calculate fills the result grids and summary labels. ShowInputs
 * writes an AnnualDisclosureData back into the controls and clears old results; it is shared by
 * New and Open. Changing the mode picker runs ShowMode, which hides the annual-only inputs and the
 * history results in Aggregate mode. The grids exchange values only by column position, so column
 * order and the cell indexes in ReadInputs must stay in step.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RESPAEscrowAnalysisPro;

public sealed class MainForm : Form
{
    /// <summary>
    /// Index i holds the name of month i+1, so MonthOf, StartMonthBox.SelectedIndex + 1 and the
    /// Month combo column all share one month numbering.
    /// </summary>
    private static readonly string[] MonthNames = Enumerable.Range(1, 12).Select(EscrowCalculator.MonthName).ToArray();

    /// <summary>
    /// Internal rather than private so tests can set inputs and read results directly.
    /// </summary>
    internal readonly ComboBox ModeBox = UiFactory.Picker(AnalysisMode.Annual, AnalysisMode.Aggregate);
    internal readonly ComboBox StartMonthBox = UiFactory.Picker(MonthNames);
    internal readonly NumericUpDown StartingBalanceBox = UiFactory.MoneyBox(), PriorEscrowBox = UiFactory.MoneyBox(), CushionBox = UiFactory.MoneyBox();
    internal readonly DataGridView HistoryInput = UiFactory.Grid(), ProjectedInput = UiFactory.Grid(), HistoryGrid = ResultGrid(), ProjectionGrid = ResultGrid();
    internal readonly Label AnnualFigures = UiFactory.Label(string.Empty), AggregateFigures = UiFactory.Label(string.Empty), StatusLabel = UiFactory.Label(string.Empty, true);
    /// <summary>
    /// Set in the constructor and toggled by ShowMode; it holds the Starting balance and Prior
    /// monthly escrow captions and inputs plus both history cards.
    /// </summary>
    private readonly Control[] annualOnly;

    public MainForm()
    {
        Text = "Escrow Analysis";
        BackColor = UiFactory.Canvas;
        ClientSize = new Size(1000, 760);

        // The history has a fixed set of month rows, filled only by ShowHistory, so users edit
        // amounts but cannot add rows or retype month names.
        HistoryInput.AllowUserToAddRows = false;
        AddColumns(HistoryInput, "Month", "Deposit", "Disbursement", "Description");
        HistoryInput.Columns[0].ReadOnly = true;
        // The combo column must be added before AddColumns so cells come out as Month, Amount,
        // Description, the order ReadInputs indexes.
        ProjectedInput.Columns.Add(new DataGridViewComboBoxColumn { HeaderText = "Month", DataSource = MonthNames });
        AddColumns(ProjectedInput, "Amount", "Description");

        var settings = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 2, ColumnCount = 5 };
        var fields = new (string Caption, Control Input)[]
        {
            ("Mode", ModeBox), ("Start month", StartMonthBox), ("Cushion months", CushionBox),
            ("Starting balance", StartingBalanceBox), ("Prior monthly escrow", PriorEscrowBox)
        };
        // Each field gets a 20% column, with its caption in row 0 and its input in row 1.
        for (var column = 0; column < fields.Length; column++)
        {
            settings.ColumnStyles.Add(new(SizeType.Percent, 20));
            settings.Controls.Add(UiFactory.Label(fields[column].Caption), column, 0);
            settings.Controls.Add(fields[column].Input, column, 1);
        }

        var historyInputCard = Section("Account history", 480, HistoryInput);
        var historyCard = Section("History", 560, HistoryGrid, AnnualFigures, StatusLabel);
        // Positions (3, 0) and (4, 0) are the captions of the fourth and fifth fields, so
        // reordering the fields array would hide the wrong labels.
        annualOnly = new Control[] { settings.GetControlFromPosition(3, 0), StartingBalanceBox, settings.GetControlFromPosition(4, 0), PriorEscrowBox, historyInputCard, historyCard };

        var footer = UiFactory.ActionFooter();
        footer.Dock = DockStyle.Bottom;
        footer.Height = 64;
        footer.ColumnCount = 6;
        // Open and Save go through Pick, so they run only after the user confirms a file in the
        // dialog.
        foreach (var (button, action) in new (Button, Action)[]
        {
            (UiFactory.PrimaryButton("Calculate"), Calculate),
            (UiFactory.SecondaryButton("Remove disbursement"), RemoveDisbursement),
            (UiFactory.SecondaryButton("New"), NewAnalysis),
            (UiFactory.SecondaryButton("Reset history"), ResetHistory),
            (UiFactory.SecondaryButton("Open"), () => Pick(new OpenFileDialog(), Open)),
            (UiFactory.SecondaryButton("Save"), () => Pick(new SaveFileDialog(), Save))
        })
        {
            button.Click += (_, _) => action();
            footer.Controls.Add(button);
        }

        Controls.Add(UiFactory.ScrollStack(
            Section("Analysis", 110, settings),
            historyInputCard,
            Section("Projected disbursements", 260, ProjectedInput),
            historyCard,
            Section("Projection", 500, ProjectionGrid, AggregateFigures)));
        Controls.Add(footer);

        // Subscribed before NewAnalysis, so the mode that ShowInputs selects already runs ShowMode
        // and sets visibility at startup.
        ModeBox.SelectedIndexChanged += (_, _) => ShowMode();
        NewAnalysis();
    }

    /// <summary>
    /// Unboxing needs a selected item; ShowInputs always selects one.
    /// </summary>
    private AnalysisMode Mode => (AnalysisMode)ModeBox.SelectedItem;

    internal void Calculate()
    {
        var data = ReadInputs();
        // Aggregate mode uses only the start month, projected items and cushion months. It returns
        // before touching the history grid or the annual labels, which are hidden in this mode.
        if (Mode == AnalysisMode.Aggregate)
        {
            var projection = EscrowCalculator.CalculateProjection(data.HistoryStartMonth, data.ProjectedItems, data.CushionMonths);
            Fill(ProjectionGrid, projection.Rows);
            AggregateFigures.Text = $"Total annual disbursements {Money(projection.TotalAnnualDisbursements)}    Monthly escrow payment {Money(projection.MonthlyEscrowPayment)}    Cushion {Money(projection.Cushion)}\n"
                + $"Required starting balance {Money(projection.RequiredStartingBalance)}    Trial low balance before adjustment {Money(projection.TrialLowBalanceBeforeAdjustment)}";
            return;
        }

        var result = EscrowCalculator.CalculateAnnual(data);
        Fill(HistoryGrid, result.HistoryRows);
        Fill(ProjectionGrid, result.ProjectionRows);
        AnnualFigures.Text = $"Total paid in {Money(result.TotalPaidIn)}    Total paid out {Money(result.TotalPaidOut)}    Ending balance {Money(result.EndingBalance)}\n"
            + $"Required starting balance {Money(result.RequiredStartingBalance)}    New monthly escrow {Money(result.NewMonthlyEscrow)}    Cushion {Money(result.Cushion)}\n"
            + $"Deficiency {Money(result.Deficiency)}    Shortage {Money(result.Shortage)}    Surplus {Money(result.Surplus)}";
        // Deficiency wins over shortage, and surplus is reported when both are zero; for example,
        // deficiency 100 with shortage 2750 shows Deficiency.
        var status = result.Deficiency > 0m ? SummaryStatus.Deficiency : result.Shortage > 0m ? SummaryStatus.Shortage : SummaryStatus.Surplus;
        StatusLabel.Text = $"Status: {status}";
    }

    internal void RemoveDisbursement()
    {
        // Skips the case with no current row and the grid's blank entry row, which cannot be
        // removed.
        if (ProjectedInput.CurrentRow is { IsNewRow: false } row)
        {
            ProjectedInput.Rows.Remove(row);
        }
    }

    /// <summary>
    /// Restores the starter data and forces Annual mode.
    /// </summary>
    internal void NewAnalysis() => ShowInputs(AnalysisMode.Annual, AnnualDisclosureData.CreateStarter());

    /// <summary>
    /// Rebuilds the history from the picker's current month and prior escrow; index 3 gives month
    /// 4, so rows run April through March.
    /// </summary>
    internal void ResetHistory() => ShowHistory(EscrowCalculator.CreateDefaultHistory(StartMonthBox.SelectedIndex + 1, PriorEscrowBox.Value));

    /// <summary>
    /// Saves what is currently in the controls, whether or not Calculate has run.
    /// </summary>
    internal void Save(string path) => FileService.Save(path, new EscrowFile { Mode = Mode, Inputs = ReadInputs() });

    internal void Open(string path)
    {
        var file = FileService.Load(path);
        ShowInputs(file.Mode, file.Inputs);
        // Recalculates right after loading, so the opened file shows results and not the blank
        // grids that ShowInputs leaves.
        Calculate();
    }

    /// <summary>
    /// Cell indexes follow the column order set in the constructor. An unknown month name becomes 0
    /// and an unparsable amount becomes 0.
    /// </summary>
    internal AnnualDisclosureData ReadInputs() => new()
    {
        HistoryStartMonth = StartMonthBox.SelectedIndex + 1,
        StartingBalance = StartingBalanceBox.Value,
        PriorMonthlyEscrow = PriorEscrowBox.Value,
        CushionMonths = CushionBox.Value,
        ActualHistory = Rows(HistoryInput).Select(cells => new MonthActivity { Month = MonthOf(cells[0]), Deposit = Amount(cells[1]), Disbursement = Amount(cells[2]), Description = Convert.ToString(cells[3]) }).ToList(),
        ProjectedItems = Rows(ProjectedInput).Select(cells => new EscrowItem { Month = MonthOf(cells[0]), Amount = Amount(cells[1]), Description = Convert.ToString(cells[2]) }).ToList()
    };

    private void ShowInputs(AnalysisMode mode, AnnualDisclosureData data)
    {
        // Mode is set first so ShowMode adjusts visibility before the data appears. The
        // NumericUpDown assignments below throw if a value lies outside a box's range.
        ModeBox.SelectedItem = mode;
        StartMonthBox.SelectedItem = EscrowCalculator.MonthName(data.HistoryStartMonth);
        StartingBalanceBox.Value = data.StartingBalance;
        PriorEscrowBox.Value = data.PriorMonthlyEscrow;
        CushionBox.Value = data.CushionMonths;
        ShowHistory(data.ActualHistory);
        ProjectedInput.Rows.Clear();
        foreach (var item in data.ProjectedItems)
        {
            ProjectedInput.Rows.Add(EscrowCalculator.MonthName(item.Month), item.Amount, item.Description);
        }
        // Results are cleared so nothing left over from an earlier analysis stays beside the new
        // inputs.
        HistoryGrid.Rows.Clear();
        ProjectionGrid.Rows.Clear();
        AnnualFigures.Text = AggregateFigures.Text = StatusLabel.Text = string.Empty;
    }

    private void ShowHistory(IEnumerable<MonthActivity> history)
    {
        HistoryInput.Rows.Clear();
        foreach (var month in history)
        {
            // Rows appear in the order the history lists them; month numbers are shown as names so
            // MonthOf can read them back.
            HistoryInput.Rows.Add(EscrowCalculator.MonthName(month.Month), month.Deposit, month.Disbursement, month.Description);
        }
    }

    private void ShowMode()
    {
        var annual = Mode == AnalysisMode.Annual;
        foreach (var control in annualOnly)
        {
            control.Visible = annual;
        }
        // ProjectionGrid stays visible in both modes; only the aggregate summary line is toggled.
        AggregateFigures.Visible = !annual;
    }

    private void Pick(FileDialog dialog, Action<string> action)
    {
        // The using block disposes each dialog after one use, whether or not the user confirms.
        using (dialog)
        {
            dialog.Filter = "JSON files (*.json)|*.json";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                action(dialog.FileName);
            }
        }
    }

    private static Panel Section(string title, int height, Control body, params Label[] notes)
    {
        var card = UiFactory.FixedCard(height);
        card.Controls.Add(body);
        foreach (var note in notes)
        {
            // Notes are docked at the bottom in argument order; the caption is added last and
            // docked at the top.
            note.Dock = DockStyle.Bottom;
            card.Controls.Add(note);
        }
        var caption = UiFactory.Label(title, true, 11f);
        caption.Dock = DockStyle.Top;
        card.Controls.Add(caption);
        return card;
    }

    private static DataGridView ResultGrid()
    {
        var grid = UiFactory.Grid();
        grid.ReadOnly = true;
        grid.AllowUserToAddRows = false;
        // These five columns match the cell order of ProjectionRow.ToGridCells: month, in, out,
        // description, balance.
        AddColumns(grid, "Month", "Payments in", "Payments out", "Description", "Balance");
        return grid;
    }

    private static void AddColumns(DataGridView grid, params string[] headers)
    {
        foreach (var header in headers)
        {
            // The column name is the header without spaces, e.g. "Payments in" becomes
            // "Paymentsin".
            grid.Columns.Add(header.Replace(" ", string.Empty), header);
        }
    }

    private static void Fill(DataGridView grid, IEnumerable<ProjectionRow> rows)
    {
        grid.Rows.Clear();
        foreach (var row in rows)
        {
            grid.Rows.Add(row.ToGridCells());
        }
    }

    /// <summary>
    /// Skips the blank entry row and returns raw cell values, which may be null, strings typed by a
    /// user, or numbers put there by ShowInputs.
    /// </summary>
    private static IEnumerable<object?[]> Rows(DataGridView grid) =>
        grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value).ToArray());

    /// <summary>
    /// "March" is at index 2 and gives 3. A name not in the list gives -1 + 1 = 0.
    /// </summary>
    private static int MonthOf(object? name) => Array.IndexOf(MonthNames, name) + 1;

    /// <summary>
    /// Parses with the current culture; "1200" gives 1200, while null or "abc" gives 0 rather than
    /// an error.
    /// </summary>
    private static decimal Amount(object? value) => decimal.TryParse(Convert.ToString(value), out var amount) ? amount : 0m;

    /// <summary>
    /// Delegates so the summary labels format money the same way as the grid rows, e.g. -500
    /// appears as ($500.00).
    /// </summary>
    private static string Money(decimal value) => ProjectionRow.Money(value);
}
