// Stand-in for NLog's RichTextBox target and its row colouring rule (they live in a separate NLog
// package, which is not served): writes each log line into the RichTextBox
// named ControlName on the open form named FormName, coloured by the first rule that matches.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NLog.Conditions;

namespace NLog.Targets
{
    [Target("RichTextBox")]
    public sealed class RichTextBoxTarget : TargetWithLayout
    {
        public string ControlName { get; set; }
        public string FormName { get; set; }
        public IList<RichTextBoxRowColoringRule> RowColoringRules { get; } = new List<RichTextBoxRowColoringRule>();

        protected override void Write(LogEventInfo logEvent)
        {
            var form = Application.OpenForms[FormName];
            var box = form == null ? null : form.Controls.Find(ControlName, true)[0] as RichTextBox;
            if (box == null || box.IsDisposed)
                return;
            string text = Layout.Render(logEvent) + "\n";
            RichTextBoxRowColoringRule rule = null;
            foreach (var r in RowColoringRules)
                if (true.Equals(r.Condition.Evaluate(logEvent))) { rule = r; break; }
            box.BeginInvoke(new MethodInvoker(() =>
            {
                box.SelectionStart = box.TextLength;
                box.SelectionColor = rule == null ? box.ForeColor : Color.FromName(rule.FontColor);
                box.SelectionBackColor = rule == null || rule.BackgroundColor == "Empty" ? box.BackColor : Color.FromName(rule.BackgroundColor);
                box.AppendText(text);
                box.ScrollToCaret();
            }));
        }
    }

    public class RichTextBoxRowColoringRule
    {
        public RichTextBoxRowColoringRule(string condition, string fontColor, string backgroundColor)
        {
            Condition = condition;
            FontColor = fontColor;
            BackgroundColor = backgroundColor;
        }

        public ConditionExpression Condition { get; set; }
        public string FontColor { get; set; }
        public string BackgroundColor { get; set; }
    }
}
