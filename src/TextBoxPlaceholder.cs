using System.Windows.Forms;

namespace RESPAEscrowAnalysisPro;

/// <summary>
/// TextBox.PlaceholderText is missing from .NET Framework and Mono WinForms: a muted child label
/// shows the cue while the box is empty.
/// </summary>
public static class TextBoxPlaceholder
{
    extension(TextBox box)
    {
        public string PlaceholderText
        {
            get => box.Controls.OfType<Label>().FirstOrDefault()?.Text ?? string.Empty;
            set
            {
                var cue = box.Controls.OfType<Label>().FirstOrDefault();
                if (cue is null)
                {
                    cue = new() { AutoSize = true, ForeColor = UiFactory.Muted, BackColor = box.BackColor, Font = box.Font, Cursor = Cursors.IBeam };
                    cue.Click += (_, _) => box.Focus();
                    box.TextChanged += (_, _) => cue.Visible = box.TextLength == 0;
                    box.Controls.Add(cue);
                }
                cue.Text = value;
                cue.Visible = box.TextLength == 0;
            }
        }
    }
}
