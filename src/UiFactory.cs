/*
 * Builds Windows Forms controls that share one look: Segoe UI fonts, a small fixed palette, and
 * fill docking with right and bottom margins that space controls in table cells. ScrollStack puts
 * its sections on an inner host panel inside an auto-scrolling outer panel and lays them out again
 * when the window resizes, when its handle is created, and when a section is shown or hidden. The
 * footer and grid draw their lines and headers from the same palette.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RESPAEscrowAnalysisPro;

public static class UiFactory
{
    /// <summary>
    /// Accent fills primary buttons, Navy colours grid headers and secondary button text, Border
    /// draws grid lines, the footer rule and secondary button edges, and Canvas backs the scroll
    /// stack.
    /// </summary>
    public static readonly Color Navy=Color.FromArgb(25,55,92), Navy2=Color.FromArgb(19,43,74), Accent=Color.FromArgb(43,113,168), Canvas=Color.FromArgb(245,247,250), Border=Color.FromArgb(218,225,234), Muted=Color.FromArgb(94,107,124);
    public static Label Label(string text,bool bold=false,float size=9.5f)=>new(){Text=text,AutoSize=true,Font=new Font("Segoe UI",size,bold?FontStyle.Bold:FontStyle.Regular),ForeColor=Color.FromArgb(34,43,57),Margin=new Padding(0,3,0,4)};
    public static TextBox TextBox(string placeholder="")
    {
        TextBox box = new() { BorderStyle=BorderStyle.FixedSingle,Font=new Font("Segoe UI",10), Dock=DockStyle.Fill, Margin=new Padding(0,0,12,8)};
        box.PlaceholderText=placeholder;
        return box;
    }
    /// <summary>
    /// Minimum is the negated maximum, so negative amounts are accepted, by default between
    /// -100,000,000 and 100,000,000 with two decimals.
    /// </summary>
    public static NumericUpDown MoneyBox(decimal maximum=100000000m)=>new(){ DecimalPlaces=2,ThousandsSeparator=true,Maximum=maximum,Minimum=-maximum,Font=new Font("Segoe UI",10), Dock=DockStyle.Fill, Margin=new Padding(0,0,12,8)};
    /// <summary>
    /// DropDownList means the user can only choose one of the listed items, which appear in the
    /// order passed.
    /// </summary>
    public static ComboBox Picker(params object[] items){ComboBox box=new(){DropDownStyle=ComboBoxStyle.DropDownList,Font=new Font("Segoe UI",10),Dock=DockStyle.Fill,Margin=new Padding(0,0,12,8)};box.Items.AddRange(items);return box;}
    public static Button PrimaryButton(string text)=>new(){ Text=text,AutoSize=true,Height=38,Padding=new Padding(14,4,14,4),FlatStyle=FlatStyle.Flat,BackColor=Accent,ForeColor=Color.White,Font=new Font("Segoe UI",9.5F,FontStyle.Bold),Cursor=Cursors.Hand, Margin=new Padding(0,0,8,0),FlatAppearance={BorderSize=0}};
    public static Button SecondaryButton(string text)=>new(){ Text=text,AutoSize=true,Height=38,Padding=new Padding(14,4,14,4),FlatStyle=FlatStyle.Flat,BackColor=Color.White,ForeColor=Navy,Font=new Font("Segoe UI",9.5F,FontStyle.Bold),Cursor=Cursors.Hand, Margin=new Padding(0,0,8,0),FlatAppearance={BorderColor=Border}};
    public static Panel Card()=>new(){ BackColor=Color.White, Padding=new Padding(18),Margin=new Padding(0,0,0,14), Dock=DockStyle.Top, AutoSize=true};
    public static Panel FixedCard(int height)=>new(){ BackColor=Color.White, Padding=new Padding(18),Height=height, Margin=new Padding(0)};
    public static Control ScrollStack(params Control[] sections)
    {
        // The host is sized by Layout, and AutoScrollMinSize is set to match it, so scroll bars
        // appear only when the host outgrows the visible area.
        Panel scroll=new(){ Dock=DockStyle.Fill,AutoScroll=true,BackColor=Canvas}; Panel host=new(){BackColor=Canvas,Location=Point.Empty}; scroll.Controls.Add(host);
        // Docking is cleared because a docked section, such as a Card docked to the top, would
        // override the bounds that Layout sets.
        foreach(Control section in sections){section.Dock=DockStyle.None;host.Controls.Add(section);section.VisibleChanged+=(_,_)=>Layout();}
        // Sections are stacked top-down at their own heights with a 14 px gap, at least 760 px
        // wide. E.g. heights 200 and 300 give y = 0 and 214, and a host height of 528.
        // Hidden sections take no room, and showing or hiding one stacks them again.
        void Layout()
        {int width=Math.Max(760,scroll.ClientSize.Width-SystemInformation.VerticalScrollBarWidth-10);int y=0;foreach(Control section in sections.Where(x=>x.Visible)){section.SetBounds(0,y,width,section.Height);y+=section.Height+14;}host.Size=new Size(width,Math.Max(1,y));scroll.AutoScrollMinSize=host.Size;}
        // Layout runs at once, on every resize, and again through BeginInvoke after the handle
        // exists, which defers it until queued messages have run.
        scroll.Resize+=(_,_)=>Layout(); scroll.HandleCreated+=(_,_)=>scroll.BeginInvoke(Layout); Layout(); return scroll;
    }
    public static TableLayoutPanel ActionFooter()
    {
        TableLayoutPanel footer=new(){Dock=DockStyle.Fill,BackColor=Color.White,RowCount=1,Padding=new Padding(18,12,18,12),Margin=new Padding(0),CellBorderStyle=TableLayoutPanelCellBorderStyle.None};
        footer.RowStyles.Add(new(SizeType.Percent,100));
        // A one-pixel Border-coloured line across the top edge sets the footer apart from the
        // content above it; the pen is disposed after each paint.
        footer.Paint+=(_,e)=>{using Pen p=new(Border);e.Graphics.DrawLine(p,0,0,footer.ClientSize.Width,0);};
        return footer;
    }
    public static DataGridView Grid()
    {
        // Header styles are honoured only because EnableHeadersVisualStyles is false, and the fill
        // mode shares the grid width among all columns.
        return new(){ Dock=DockStyle.Fill,BackgroundColor=Color.White,BorderStyle=BorderStyle.FixedSingle,GridColor=Border,RowHeadersVisible=false,AllowUserToResizeRows=false,AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.Fill,SelectionMode=DataGridViewSelectionMode.FullRowSelect,MultiSelect=false,Font=new Font("Segoe UI",9.5F),ColumnHeadersHeight=36,RowTemplate={Height=31},EnableHeadersVisualStyles=false,ColumnHeadersDefaultCellStyle={BackColor=Navy,ForeColor=Color.White,Font=new Font("Segoe UI",9.5F,FontStyle.Bold)},AlternatingRowsDefaultCellStyle={BackColor=Color.FromArgb(248,250,252)}};
    }
}
